/*
 * Holds one key-value pair for LruDictionary, plus a reference count that the dictionary raises
 * when it puts the entry on its in-memory list and lowers when it takes it off; once the count
 * reaches zero, the dictionary drops the key.
 */
using System;

namespace ZalriLio.Profiler.Collections
{
	/// <summary>
	/// Data type used for storing entries in the <see cref="LruDictionary" />.
	/// </summary>
	[Serializable]
	public class LruEntry
	{
		#region CacheEntryFlags enum

		[Flags]
		protected enum CacheEntryFlags : byte
		{
			None = 0,
			IsNull = 1
		}

		#endregion

		private Object key;
		private Object value;

		private CacheEntryFlags flags;

		/// <summary>
		/// Counts the entry's places in LruDictionary's in-memory list: 1 after AddEntry, 0 once
		/// trimmed or removed.
		/// </summary>
		private int recurseLevel;

		internal LruEntry(Object key, Object value)
		{
			this.key = key;
			this.value = value;

			// Early binding for the null state
			if (this.value == null)
				flags |= CacheEntryFlags.IsNull;
		}

		protected bool IsNull
		{
			get
			{
				return (flags & CacheEntryFlags.IsNull) == CacheEntryFlags.IsNull;
			}
		}

		internal int AddReference()
		{
			recurseLevel++;
			return recurseLevel;
		}

		internal int ReleaseReference()
		{
			recurseLevel--;
			return recurseLevel;
		}

		internal int ReferenceCount
		{
			get
			{
				return recurseLevel;
			}
		}

		internal Object Key
		{
			get
			{
				return key;
			}
		}

		internal Object Value
		{
			get
			{
				return this.value;
			}
		}
	}
}
