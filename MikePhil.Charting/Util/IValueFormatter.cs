using System;
using Android.Runtime;
using MikePhil.Charting.Components;

namespace MikePhil.Charting.Util
{
	/// <summary>
	/// The signature "(F)Ljava/lang/String;" takes one Java float, so the value arrives as a 32-bit
	/// float.
	/// </summary>
	[Register ("com/github/mikephil/charting/utils/ValueFormatter", "", "MikePhil.Charting.Util.IValueFormatterInvoker")]
	public interface IValueFormatter : IJavaObject, IDisposable
	{

		/**
 * Called when drawing any label, used to change numbers into formatted strings.
 * 
 * @param value
 * @return
 */
		[Register ("getFormattedValue", "(F)Ljava/lang/String;", "GetGetFormattedValue_FHandler:MikePhil.Charting.Util.IValueFormatterInvoker, MPAndroidChart")]
		string GetFormattedValue (float value);
	}
}
