using System;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;

namespace ZalriLio.SQLDataGenerator.Generators.DateTime
{
	// Handy helpers for the sql date/time types

	internal static class PrecisionHelper {

		public static long GetTicksPerTypeMinPrecision(int scale) {
			// Scale 7 gives 1 tick, scale 3 gives 10,000 ticks.
			return (long)Math.Pow(10, 7 - scale);
		}
	}
}
