using System;
using Android.Runtime;
using MikePhil.Charting.Util;
using MikePhil.Charting.Components;


namespace MikePhil.Charting.Interfaces
{
	/// <summary>
	/// Binds this interface to the Java interface at that path. A Java object of that type passed
	/// to managed code is wrapped by the named invoker class, so both names must match exactly.
	/// </summary>
	[Register ("com/github/mikephil/charting/interfaces/BarLineScatterCandleDataProvider", "", "MikePhil.Charting.Interfaces.IBarLineScatterCandleDataProviderInvoker")]
	public interface IBarLineScatterCandleDataProvider : IChartInterface, IJavaObject, IDisposable
	{
		/** Returns the Transformer class that contains all matrices and is
	* responsible for transforming values into pixels on the screen and
	* backwards.
	* @return
	*/
		[Register ("getTransformer", "(Lcom/github/mikephil/charting/components/YAxis$AxisDependency;)Lcom/github/mikephil/charting/utils/Transformer;", "GetGetTransformer_Lcom_github_mikephil_charting_components_YAxis_AxisDependency_Handler:MikePhil.Charting.Interfaces.IBarLineScatterCandleDataProviderInvoker, MPAndroidChart")]
		Transformer GetTransformer (YAxis.AxisDependency axis);

		/** Returns true if either the left or the right or both axes are inverted.
 	* @return
 	*/
		[Register ("isInverted", "(Lcom/github/mikephil/charting/components/YAxis$AxisDependency;)Z", "GetIsInverted_Lcom_github_mikephil_charting_components_YAxis_AxisDependency_Handler:MikePhil.Charting.Interfaces.IBarLineScatterCandleDataProviderInvoker, MPAndroidChart")]
		bool IsInverted (YAxis.AxisDependency axis);

		/**
 * Returns the lowest x-index (value on the x-axis) that is still visible on
 * the chart.
 *
 * @return
 */
		int LowestVisibleXIndex {
			// Only the getter carries the Java binding. "()I" is a Java method with no arguments
			// that returns an int.
			[Register ("getLowestVisibleXIndex", "()I", "GetGetLowestVisibleXIndexHandler:MikePhil.Charting.Interfaces.IBarLineScatterCandleDataProviderInvoker, MPAndroidChart")]
			get;
		}
	
		/// <summary>
		/// Returns the highest x-index (value on the x-axis) that is still visible on the chart.
		/// </summary>
		/// <value>The index of the highest visible x.</value>
		int HighestVisibleXIndex {
			// Each handler string names a method on the invoker and the MPAndroidChart assembly,
			// so renaming either breaks the lookup.
			[Register ("getHighestVisibleXIndex", "()I", "GetGetHighestVisibleXIndexHandler:MikePhil.Charting.Interfaces.IBarLineScatterCandleDataProviderInvoker, MPAndroidChart")]
			get;
		}
		
		/**
 * Returns the maximum number of visible values.
 *
 * @return
 */
		int MaxVisibleCount {
			[Register ("getMaxVisibleCount", "()I", "GetGetMaxVisibleCountHandler:MikePhil.Charting.Interfaces.IBarLineScatterCandleDataProviderInvoker, MPAndroidChart")]
			get;
		}
	}
}
