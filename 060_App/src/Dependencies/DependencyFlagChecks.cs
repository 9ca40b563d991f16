/*
 * Tests single bits of a DependencyFlags value by converting it to int and masking with one power
 * of two per method, from 1 up to 64. Each returns true when its bit is set, whatever the other
 * bits are; for example, flags 5 passes only the 1 and 4 checks.
 */
using ZalriLio.DependencyViewer.Engine;
namespace Dependencies
{
	internal class DependencyFlagChecks
	{
		/// <summary>
		/// The private constructor leaves only the static methods usable.
		/// </summary>
		private DependencyFlagChecks() {}
		public static bool HasFlagOne(DependencyFlags flags)
		{
			return 1 == (1 & (int)flags);
		}
		public static bool HasFlagTwo(DependencyFlags flags)
		{
			return 2 == (2 & (int)flags);
		}
		public static bool HasFlagFour(DependencyFlags flags)
		{
			return 4 == (4 & (int)flags);
		}
		public static bool HasFlagEight(DependencyFlags flags)
		{
			return 8 == (8 & (int)flags);
		}
		public static bool HasFlagSixteen(DependencyFlags flags)
		{
			return 16 == (16 & (int)flags);
		}
		public static bool HasFlagThirtyTwo(DependencyFlags flags)
		{
			return 32 == (32 & (int)flags);
		}
		public static bool HasFlagSixtyFour(DependencyFlags flags)
		{
			return 64 == (64 & (int)flags);
		}
	}
}
