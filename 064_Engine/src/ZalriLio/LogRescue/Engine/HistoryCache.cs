using System;

using ZalriLio.SQL.Shared;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

using page_t = System.Int64;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// Caches row histories, found by key text or by row id together with a log position
	/// that the history covers. Recently found histories move towards the front of the cache.
	/// </summary>
	[System.Reflection.DefaultMemberAttribute("Item")]
	public class HistoryCache
	{
		/// <summary>
		/// Slots 0..49 hold three parallel arrays. A slot is keyed either by text or by row ID, and
		/// the other key is cleared on overwrite once the cache is full.
		/// </summary>
		private const int CacheSize = 50;

		string[] keys;
		RowId[] rowIds;
		HistoryRow[][] histories;
		int cacheUsed;

		internal HistoryCache()
		{
			cacheUsed = 0;
			keys = new string[CacheSize];
			rowIds = new RowId[CacheSize];
			histories = new HistoryRow[CacheSize][];
		}

		internal void AddByName(string key, HistoryRow[] history)
		{
			lock(this)
			{
				if(cacheUsed < CacheSize)
				{
					keys[cacheUsed] = key;
					histories[cacheUsed++] = history;
				}
				else
				{
					// When the cache is full, the entry in slot 48 moves to slot 49, dropping what
					// was there. The new history takes slot 48, so front entries survive and the
					// tail is reused.
					this.SwapEntries(CacheSize - 2, CacheSize - 1);
					keys[CacheSize - 2] = key;
					rowIds[CacheSize - 2] = RowId.NULL;
					histories[CacheSize - 2] = history;
				}
			}
		}

		internal void AddByKey(RowId textKey, HistoryRow[] history)
		{
			lock(this)
			{
				if(cacheUsed < CacheSize)
				{
					rowIds[cacheUsed] = textKey;
					histories[cacheUsed++] = history;
				}
				else
				{
					this.SwapEntries(CacheSize - 2, CacheSize - 1);
					keys[CacheSize - 2] = null;
					rowIds[CacheSize - 2] = textKey;
					histories[CacheSize - 2] = history;
				}
			}
		}

		/// <summary>
		/// A hit requires the history's newest entry (element 0, or else element 1) to be at or
		/// before indexItem and its last element to be at or after it. A hit moves one slot toward
		/// the front; only slot 0 stays where it is.
		/// </summary>
		internal HistoryRow[] FindByName(string textKey, LogSequenceNumber indexItem)
		{
			lock(this)
			{
				for(int i = 0; i < cacheUsed; ++i)
				{
					if(textKey == keys[i] && histories[i] != null && histories[i].Length > 0)
					{
						HistoryRow newest = null;
						if(histories[i][0] != null && histories[i][0].LogEntryExtract != null)
						{
							newest = histories[i][0];
						}
						else if(histories[i].Length > 1 && histories[i][1] != null && histories[i][1].LogEntryExtract != null)
						{
							newest = histories[i][1];
						}
						if(newest != null && newest.LogEntryExtract.RecordLsn.TypedCompareTo(indexItem) <= 0)
						{
							HistoryRow oldest = histories[i][histories[i].Length - 1];
							if(oldest != null && oldest.LogEntryExtract != null && oldest.LogEntryExtract.RecordLsn.TypedCompareTo(indexItem) >= 0)
							{
								return i == 0 ? histories[i] : this.SwapEntries(i, i - 1);
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Same range rule and promotion as FindByName, matched by row ID.
		/// </summary>
		internal HistoryRow[] FindByKey(RowId textKey, LogSequenceNumber indexItem)
		{
			lock(this)
			{
				for(int i = 0; i < cacheUsed; ++i)
				{
					if(RowId.IsEqual(textKey, rowIds[i]) && histories[i] != null && histories[i].Length > 0)
					{
						HistoryRow newest = null;
						if(histories[i][0] != null && histories[i][0].LogEntryExtract != null)
						{
							newest = histories[i][0];
						}
						else if(histories[i].Length > 1 && histories[i][1] != null && histories[i][1].LogEntryExtract != null)
						{
							newest = histories[i][1];
						}
						if(newest != null && newest.LogEntryExtract.RecordLsn.TypedCompareTo(indexItem) <= 0)
						{
							HistoryRow oldest = histories[i][histories[i].Length - 1];
							if(oldest != null && oldest.LogEntryExtract != null && oldest.LogEntryExtract.RecordLsn.TypedCompareTo(indexItem) >= 0)
							{
								return i == 0 ? histories[i] : this.SwapEntries(i, i - 1);
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Swaps the array element at the first index with the element at the second index. The element from the first index
		/// moves to the second index, nearer the front of the list, so that the most recently used item survives longest
		/// in the cache.
		/// </summary>
		/// <param name="firstIndex"></param>
		/// <param name="secondIndex"></param>
		/// <returns>The history that was at the first index.</returns>
		private HistoryRow[] SwapEntries(int firstIndex, int secondIndex)
		{
			string key = keys[firstIndex];
			RowId rowId = rowIds[firstIndex];
			HistoryRow[] row = histories[firstIndex];
			keys[firstIndex] = keys[secondIndex];
			rowIds[firstIndex] = rowIds[secondIndex];
			histories[firstIndex] = histories[secondIndex];
			keys[secondIndex] = key;
			rowIds[secondIndex] = rowId;
			histories[secondIndex] = row;
			return row;
		}
	}

	public class HistoryRow
	{
		private LogEntrySummary logEntrySummary;
		private LogEntryExtract logEntryExtract;
		internal HistoryRow(LogEntryExtract lex, LogEntrySummary les)
		{
			logEntryExtract = lex;
			this.logEntrySummary = les;
		}
		public LogEntrySummary LogEntrySummary
		{
			get
			{
				return logEntrySummary;
			}
		}
		public LogEntryExtract LogEntryExtract
		{
			get
			{
				return logEntryExtract;
			}
		}
	}
}
