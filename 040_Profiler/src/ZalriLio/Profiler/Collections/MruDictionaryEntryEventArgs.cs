using System;

namespace ZalriLio.Profiler.Collections
{
	/// <summary>
	/// Information about a value of an <see cref="MruDictionary{TKey,TValue}"/> entry that has been Flushed from memory.
	/// </summary>
	public class MruDictionaryEntryEventArgs<TKey,TValue> : EventArgs
	{
		private TKey m_Key;
		private TValue m_Value;

		/// <summary>
		/// Only created inside this assembly, when the dictionary flushes an entry.
		/// </summary>
		internal MruDictionaryEntryEventArgs(TKey key, TValue value)
		{
			this.m_Key = key;
			m_Value = value;
		}

		/// <summary>
		/// The key of the dictionary entry in the inner list during the <see cref="MruDictionary{TKey,TValue}.EntryFlushed"/> event
		/// </summary>
		public TKey Key
		{
			get { return this.m_Key; }
		}

		/// <summary>
		/// The value of the dictionary entry that was flushed out during the <see cref="MruDictionary{TKey,TValue}.EntryFlushed"/> event
		/// </summary>
		public TValue Value
		{
			// By the time this is raised, the dictionary no longer maps Key.
			get { return m_Value; }
		}
	}
}
