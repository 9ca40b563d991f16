/*
 * Limits number to the range min..max, so 12 clamped to 0..10 gives 10.
 */
using System;

namespace Format.Engine.Formatting.Helpers
{
	internal static class IntegerExtensionMethods
	{
		public static int Clamp(this int number, int min, int max)
		{
			return Math.Max(min, Math.Min(max, number));
		}
	}
}
