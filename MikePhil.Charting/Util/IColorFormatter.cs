using System;
using Android.Runtime;
using MikePhil.Charting.Data;

namespace MikePhil.Charting.Util
{
	/// <summary>
	/// The signature "(...Entry;I)I" takes an Entry and an int position, and the returned int goes
	/// back to Java as the colour.
	/// </summary>
	[Register ("com/github/mikephil/charting/utils/ColorFormatter", "", "MikePhil.Charting.Util.IColorFormatterInvoker")]
	public interface IColorFormatter : IJavaObject, IDisposable
	{
		/**
		* Allows a custom Color to be choosen for a certain value.
		*
		* @param entry The Entry object to retrieve color for.
		* @param index The position in the entry the color should be calculated for.
		* @return The color to use for the specified value.
		*/
		[Register ("getColor", "(Lcom/github/mikephil/charting/data/Entry;I)I", "GetGetColor_Lcom_github_mikephil_charting_data_Entry_IHandler:MikePhil.Charting.Util.IColorFormatterInvoker, MPAndroidChart")]
		int GetColor (Entry e, int index);
	}
}
