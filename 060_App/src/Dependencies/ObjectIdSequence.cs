/*
 * Process-wide id counter guarded by one static lock. Next increments first, so the first id it
 * returns is 1.
 */
namespace Dependencies
{
	internal class ObjectIdSequence
	{
		private static readonly object syncRoot = new object();

		private static long current;

		private ObjectIdSequence()
		{
		}

		internal static long GetCurrent()
		{
			long result;
			lock (ObjectIdSequence.syncRoot)
			{
				result = ObjectIdSequence.current;
			}
			return result;
		}
		internal static long Next()
		{
			long result;
			lock (ObjectIdSequence.syncRoot)
			{
				result = ObjectIdSequence.current += 1L;
			}
			return result;
		}
		internal static void EnsureAtLeast(long id)
		{
			lock (ObjectIdSequence.syncRoot)
			{
				// This moves the counter past an id that came from elsewhere, so the next Next
				// skips it. From 5, EnsureAtLeast(9) sets 10 and Next then returns 11;
				// EnsureAtLeast(3) changes nothing.
				if (ObjectIdSequence.current <= id)
				{
					ObjectIdSequence.current = id + 1L;
				}
			}
		}
	}
}
