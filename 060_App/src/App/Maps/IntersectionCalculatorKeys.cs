/*
 * Holds string keys naming the source-side and target-side intersection calculator data providers,
 * set once by the static constructor.
 */
namespace App.Maps
{
	internal static class IntersectionCalculatorKeys
	{
		public static readonly object SourceIntersectionCalculatorKey;

		public static readonly object TargetIntersectionCalculatorKey;

		static IntersectionCalculatorKeys()
		{
			SourceIntersectionCalculatorKey = "y.layout.IntersectionCalculator.SOURCE_INTERSECTION_CALCULATOR_DPKEY";
			TargetIntersectionCalculatorKey = "y.layout.IntersectionCalculator.TARGET_INTERSECTION_CALCULATOR_DPKEY";
		}
	}
}
