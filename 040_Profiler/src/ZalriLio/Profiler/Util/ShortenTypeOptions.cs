/*
 * Combinable bit flags; None is zero and so means no option is set.
 */
using System;

namespace ZalriLio.Profiler.Util {
	[Flags]
	public enum ShortenTypeOptions {
		None = 0x0,
		UseCSharpTypeNames = 0x1,
		StripNesting = 0x2,
	}
}
