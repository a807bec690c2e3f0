using System;
using Android.Runtime;
using MikePhil.Charting.Data;

namespace MikePhil.Charting.Util
{
	/// <summary>
	/// In the signature, the trailing "FF" carries chartMaxY before chartMinY. Both are floats, so
	/// swapping the parameters would silently swap the bounds.
	/// </summary>
	[Register ("com/github/mikephil/charting/utils/FillFormatter", "", "MikePhil.Charting.Util.IFillFormatterInvoker")]
	public interface IFillFormatter : IJavaObject, IDisposable
	{
		/**
* Returns the vertical (y-axis) position where the filled-line of the
* LineDataSet should end.
* 
* @param dataSet the LineDataSet that is currently drawn
* @param data the LineData of the chart
* @param chartMaxY the maximum y-value the chart can have
* @param chartMinY the minimum y-value the chart can have
* @return
*/
		[Register ("getFillLinePosition", "(Lcom/github/mikephil/charting/data/LineDataSet;Lcom/github/mikephil/charting/data/LineData;FF)F", "GetGetFillLinePosition_Lcom_github_mikephil_charting_data_LineDataSet_Lcom_github_mikephil_charting_data_LineData_FFHandler:MikePhil.Charting.Util.IFillFormatterInvoker, MPAndroidChart")]
		float GetFillLinePosition (LineDataSet dataSet, LineData data, float chartMaxY, float chartMinY);
	}
}
