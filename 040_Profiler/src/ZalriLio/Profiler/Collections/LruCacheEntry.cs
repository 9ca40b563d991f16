using System;

namespace ZalriLio.Profiler.Collections
{
	/// <summary>
	/// Base type for the entries held by an <see cref="LruCacheProvider"/>. Derived
	/// types know how to persist and retrieve their value.
	/// </summary>
	[Serializable]
	public abstract class LruCacheEntry
	{
		#region CacheEntryFlags enum

		[Flags]
		protected enum CacheEntryFlags : byte
		{
			None = 0,
			IsNull = 1
		}

		#endregion

		/// <summary>
		/// The value held by this entry, or <c>null</c> when it is not in memory.
		/// </summary>
		protected Object m_Value;

		private CacheEntryFlags flags;

		private int referenceCount;

		/// <summary>
		/// Stores the value of this entry persistently.
		/// </summary>
		protected abstract void Persist();

		/// <summary>
		/// Brings the value of this entry back into memory.
		/// </summary>
		protected abstract void Retrieve();

		internal LruCacheEntry(Object value)
		{
			// A stored null and a released value both leave m_Value null. The flag is recorded now
			// so the two can still be told apart later.
			m_Value = value;

			// Early binding for the null state
			if (m_Value == null)
				flags |= CacheEntryFlags.IsNull;
		}

		/// <summary>
		/// Persists the value after construction and, optionally, releases it from memory.
		/// </summary>
		/// <param name="hibernate">Whether the value should be released from memory.</param>
		protected void PostConstructorInit(bool hibernate)
		{
			// Null values are never persisted. With hibernate set, the value is released right
			// after Persist, so the first read goes through Retrieve.
			if (!IsNull)
			{
				Persist();
				if (hibernate)
					ReleaseValue();
			}
		}

		protected bool IsNull
		{
			get
			{
				return (flags & CacheEntryFlags.IsNull) == CacheEntryFlags.IsNull;
			}
		}

		protected bool IsInMemory
		{
			get
			{
				// A stored null counts as in memory because there is nothing to retrieve.
				return m_Value != null || IsNull;
			}
		}

		internal int AddReference()
		{
			referenceCount++;
			return referenceCount;
		}

		/// <summary>
		/// Tracks occurrences in the provider's in-memory list. The provider treats a result of 0
		/// or less as "no longer in memory".
		/// </summary>
		internal int ReleaseReference()
		{
			referenceCount--;
			return referenceCount;
		}

		internal int ReferenceCount
		{
			get
			{
				return referenceCount;
			}
		}

		internal void ReleaseValue()
		{
			m_Value = null;
		}

		internal Object RetrieveValue
		{
			get
			{
				// Retrieve runs on every read, even when m_Value is still set. Derived types
				// decide whether anything needs reloading.
				Retrieve();
				return m_Value;
			}
		}
	}
}
