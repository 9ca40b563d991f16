/*
 * Static bit tests over ItemFlags. Each HasFlagN masks the enum's integer value with N and
 * compares the result to N, so it is true when that one bit is set, whatever other bits are set.
 * IsDefaultFlags checks for None, and the private constructor prevents instances.
 */
#region Using directives


#endregion

// ReSharper disable once CheckNamespace
namespace App.Graph
{
	internal class FlagTests
	{
		#region Constructors and Destructors

		private FlagTests()
		{
		}

		#endregion

		#region Public Methods

		public static bool IsDefaultFlags(ItemFlags flags)
		{
			return flags == ItemFlags.None;
		}

		public static bool HasFlag1(ItemFlags flags)
		{
			// For example, flags value 3 masked with 1 gives 1, so this returns true; value 2
			// gives 0, so it returns false.
			return 1 == ((int)flags & 1);
		}

		public static bool HasFlag2(ItemFlags flags)
		{
			return 2 == ((int)flags & 2);
		}

		public static bool HasFlag4(ItemFlags flags)
		{
			return 4 == ((int)flags & 4);
		}

		public static bool HasFlag8(ItemFlags flags)
		{
			return 8 == ((int)flags & 8);
		}

		public static bool HasFlag16(ItemFlags flags)
		{
			return 16 == ((int)flags & 16);
		}

		public static bool HasFlag32(ItemFlags flags)
		{
			return 32 == ((int)flags & 32);
		}

		public static bool HasFlag64(ItemFlags flags)
		{
			return 64 == ((int)flags & 64);
		}

		#endregion
	}
}
