/*
 * Presents an asynchronously fetched row set as a read-only IList whose items are filled in later.
 * Subclasses issue queries through RequestRowCount and RequestRows, and results come back through
 * the protected ProcessRowCountCallBack and InsertCacheItem. Rows are grouped into 100-row pages
 * and held in a 700-slot cache indexed by row number modulo 700, with m_validityMap recording
 * which rows are present. SetHint requests missing pages around a row; each issued request
 * increments the outstanding-request counter and FireRequestRemoved decrements it. A row count or
 * sort order change resets the cache, requests pages from row 0 and raises ListChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
namespace ZalriLio.SQLBackup.Engine
{
	public abstract class DataManagerBasedIList<T> : IDataManagerBasedIList, IList<T> where T : class
	{
		private static readonly int IListPageSize = 100;

		private static readonly int IListCacheSize = 7 * DataManagerBasedIList<T>.IListPageSize;

		/// <summary>
		/// SetHint loads nothing once more than this many requests are outstanding. The check is
		/// made once per call, so one call may issue several loads and pass the limit.
		/// </summary>
		private static readonly int MAXDATAREQUESTS = 4;

		protected readonly BaseHierarchyItem m_item;

		/// <summary>
		/// Maps each request Guid to {first page, page count}, filled by LoadPages; this class
		/// never removes entries, and subclasses read them through RequestIDs.
		/// </summary>
		private readonly Dictionary<Guid, long[]> m_requestIDs = new Dictionary<Guid, long[]>();

		private readonly ValidityMap m_validityMap = new ValidityMap();

		private DataManagerBasedIList<T>.CacheItem<T>[] m_cache;

		private int m_outstandingRequestCount;

		private string[] m_sortOrderCols;

		private bool m_ascSortOrder = true;

		private long m_rowCount;

		public string[] SortOrderCols
		{
			get
			{
				return this.m_sortOrderCols;
			}
			set
			{
				this.m_sortOrderCols = value;
				this.OnSortOrderColChanged();
			}
		}

		public bool SortOrderAsc
		{
			get
			{
				return this.m_ascSortOrder;
			}
			set
			{
				this.m_ascSortOrder = value;
				this.OnSortOrderColChanged();
			}
		}

		public void SetSortOrder(string colName, bool ascending)
		{
			this.SetSortOrder(new string[]
			{
				colName
			}, ascending);
		}

		public void SetSortOrder(string[] colNames, bool ascending)
		{
			this.m_sortOrderCols = colNames;
			this.m_ascSortOrder = ascending;
			this.OnSortOrderColChanged();
		}

		public int OutstandingRequestCount
		{
			get
			{
				return this.m_outstandingRequestCount;
			}
		}

		public bool Initialised
		{
			get;
			private set;
		}

		public event EventHandler DataUpdated;

		public event EventHandler ListChanged;

		public event EventHandler OutstandingRequestCountChanged;

		protected abstract Guid RequestRowCount();

		protected abstract Guid RequestRows(long firstRowNumber, long rowsToLoad);

		public DataManagerBasedIList(BaseHierarchyItem item)
		{
			this.m_item = item;
		}

		/// <summary>
		/// Example: index 1234 maps to slot 1234 % 700 = 534, and the stored item is returned only
		/// if that slot holds row 1234 rather than 534 or 1934. Any miss returns null, so null
		/// means the row is not loaded yet.
		/// </summary>
		public T this[int index]
		{
			get
			{
				lock (this)
				{
					T result;
					if (this.m_cache == null)
					{
						result = null;
					}
					else
					{
						long cacheOffset = this.GetCacheOffset((long)index);
						if (cacheOffset < 0L || cacheOffset >= (long)this.m_cache.Length)
						{
							result = null;
						}
						else
						{
							DataManagerBasedIList<T>.CacheItem<T> cacheItem = this.m_cache[(int)cacheOffset];
							if (cacheItem.RowNumber == (long)index)
							{
								result = cacheItem.Data;
							}
							else
							{
								result = null;
							}
						}
					}
					return result;
				}
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public int Count
		{
			get
			{
				int result;
				if (this.RowCount > 2147483647L)
				{
					result = 2147483647;
				}
				else
				{
					result = (int)this.RowCount;
				}
				return result;
			}
		}

		public long LongCount
		{
			get
			{
				return this.RowCount;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return true;
			}
		}

		public int IndexOf(T item)
		{
			throw new NotSupportedException();
		}

		public void Insert(int index, T item)
		{
			throw new NotSupportedException();
		}

		public void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		public void Add(T item)
		{
			throw new NotSupportedException();
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}

		public bool Contains(T item)
		{
			throw new NotSupportedException();
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			throw new NotSupportedException();
		}

		public bool Remove(T item)
		{
			throw new NotSupportedException();
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			throw new NotSupportedException();
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Reads the first column of the first result row as Int64, or 0 if there is no row.
		/// ListChanged is raised even when the count is unchanged, so the cache is always reset.
		/// The final decrement pairs with the increment made in InitializeList.
		/// </summary>
		protected void ProcessRowCountCallBack(ProcessDataEventArgs args)
		{
			if (!this.Disposed)
			{
				lock (this)
				{
					if (args.DataReader.Read())
					{
						long count = args.DataReader.GetInt64(0);
						if (this.RowCount != count)
						{
							this.RowCount = count;
						}
					}
					else
					{
						this.RowCount = 0L;
					}
				}
				this.Initialised = true;
				this.OnRowCountChanged();
				this.FireRequestRemoved();
			}
		}

		protected void OnRowCountChanged()
		{
			this.OnListChanged();
		}

		protected virtual void OnSortOrderColChanged()
		{
			this.OnListChanged();
		}

		protected virtual void OnListChanged()
		{
			// The cache is reset before handlers run, so they never read rows cached under the old
			// count or sort order.
			this.ResetCache();
			if (this.ListChanged != null)
			{
				this.ListChanged(this, EventArgs.Empty);
			}
		}

		public void InitializeList()
		{
			Guid empty = Guid.Empty;
			lock (this)
			{
				if (this.m_item != null)
				{
					empty = this.RequestRowCount();
				}
			}
			// The counter rises only for a non-empty Guid; with a null m_item no request is made
			// and nothing is counted.
			if (empty != Guid.Empty)
			{
				Interlocked.Increment(ref this.m_outstandingRequestCount);
				this.FireOutstandingRequestCountChanged();
			}
		}

		object IDataManagerBasedIList.this[int inx]
		{
			get
			{
				return this[inx];
			}
		}

		protected long RowCount
		{
			get
			{
				return this.m_rowCount;
			}
			set
			{
				this.m_rowCount = value;
			}
		}

		protected Dictionary<Guid, long[]> RequestIDs
		{
			get
			{
				return this.m_requestIDs;
			}
		}

		/// <summary>
		/// offset must be a slot in 0..699 on a non-null cache. Replacing a slot invalidates the
		/// evicted row and validates the new one, keeping m_validityMap in step with what the
		/// indexer can return.
		/// </summary>
		protected void InsertCacheItem(long offset, DataManagerBasedIList<T>.CacheItem<T> cacheItem)
		{
			lock (this)
			{
				DataManagerBasedIList<T>.CacheItem<T> previousItem = this.m_cache[(int)offset];
				if (previousItem.Data != null)
				{
					this.m_validityMap.InvalidateRange(previousItem.RowNumber, previousItem.RowNumber);
				}
				this.m_cache[(int)offset] = cacheItem;
				if (cacheItem.Data != null)
				{
					this.m_validityMap.ValidateRange(cacheItem.RowNumber, cacheItem.RowNumber);
				}
				else if (cacheItem.RowNumber == 0L)
				{
					Logging.LogVerbose("DMBL: Data was null with a non zero row number");
				}
			}
		}

		/// <summary>
		/// Example with Count 5000 and rowNumber 950: the current page is 9 and the window runs
		/// from page 6 to row 1399, clamped to Count - 1. Invalid ranges are loaded only if they
		/// start before page 12, that is, fewer than three pages past the current one. A range
		/// within one page would give a page count of 0 and is bumped to 1.
		/// </summary>
		public void SetHint(long rowNumber)
		{
			lock (this)
			{
				if (this.OutstandingRequestCount <= DataManagerBasedIList<T>.MAXDATAREQUESTS)
				{
					if (this.Count != 0)
					{
						long currentPage = this.RowNumberToPage(rowNumber);
						long firstPage = Math.Max(currentPage - 3L, 0L);
						long pagesInCache = 7L;
						long lastRow = this.PageToRowNumber(firstPage + pagesInCache + 1L) - 1L;
						if (lastRow >= (long)this.Count)
						{
							lastRow = (long)(this.Count - 1);
						}
						foreach (ValidityRange validityRange in this.m_validityMap.GetRanges(this.PageToRowNumber(firstPage), lastRow))
						{
							if (validityRange.Type == ValidityRangeType.Invalid)
							{
								long rangeStartPage = this.RowNumberToPage(validityRange.StartTime);
								long rangeEndPage = this.RowNumberToPage(Math.Min(validityRange.EndTime, lastRow));
								if (currentPage > rangeStartPage - 3L)
								{
									if (rangeEndPage == rangeStartPage)
									{
										rangeEndPage += 1L;
									}
									this.LoadPages(rangeStartPage, rangeEndPage - rangeStartPage);
								}
							}
						}
					}
				}
			}
		}

		protected void ResetCache()
		{
			lock (this)
			{
				this.m_validityMap.InvalidateRange(0L, this.RowCount);
				this.m_cache = new DataManagerBasedIList<T>.CacheItem<T>[DataManagerBasedIList<T>.IListCacheSize];
				this.SetHint(0L);
			}
		}

		protected void FireOutstandingRequestCountChanged()
		{
			if (this.OutstandingRequestCountChanged != null)
			{
				this.OutstandingRequestCountChanged(this, EventArgs.Empty);
			}
		}

		protected virtual bool Disposed
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// A negative first page is replaced by pages 0 to 6. Page arguments are turned into rows,
		/// so pages (10, 1) request 100 rows from row 1000. With Count 1050, the rows passed to
		/// BaffleRange are 1000 to 1049.
		/// </summary>
		private void LoadPages(long firstPageToLoad, long numPagesToLoad)
		{
			if (firstPageToLoad < 0L)
			{
				this.LoadPages(0L, 7L);
			}
			else
			{
				Guid empty = Guid.Empty;
				lock (this)
				{
					if (this.m_item != null)
					{
						empty = this.RequestRows(this.PageToRowNumber(firstPageToLoad), this.PageToRowNumber(numPagesToLoad));
					}
					else
					{
						// Thrown when m_item is null; it also propagates out of SetHint and
						// ResetCache.
						throw new InvalidOperationException();
					}
					this.m_requestIDs[empty] = new long[]
					{
						firstPageToLoad,
						numPagesToLoad
					};
					long firstRow = Math.Min((long)(this.Count - 1), this.PageToRowNumber(firstPageToLoad));
					long lastRow = Math.Min((long)(this.Count - 1), this.PageToRowNumber(firstPageToLoad) + this.PageToRowNumber(numPagesToLoad) - 1L);
					if (lastRow < firstRow)
					{
						System.Diagnostics.Trace.WriteLine("About to error out");
					}
					this.m_validityMap.BaffleRange(firstRow, lastRow);
				}
				if (empty != Guid.Empty)
				{
					Interlocked.Increment(ref this.m_outstandingRequestCount);
					this.FireOutstandingRequestCountChanged();
				}
			}
		}

		protected long PageSize
		{
			get
			{
				return DataManagerBasedIList<T>.IListPageSize;
			}
		}

		protected long GetCacheOffset(long i)
		{
			// The 7 here must match the 7 pages in IListCacheSize so offsets stay inside m_cache.
			// A negative i gives a negative offset, which the indexer treats as a miss.
			return i % (this.PageSize * 7L);
		}

		protected long RowNumberToPage(long number)
		{
			return number / this.PageSize;
		}

		protected long PageToRowNumber(long number)
		{
			return number * this.PageSize;
		}

		protected void FireDataUpdated(string msg)
		{
			if (this.DataUpdated != null)
			{
				this.DataUpdated(this, EventArgs.Empty);
			}
		}

		protected void FireRequestRemoved()
		{
			Interlocked.Decrement(ref this.m_outstandingRequestCount);
			this.FireOutstandingRequestCountChanged();
		}

		public static int PendingUpdateRequests
		{
			get
			{
				return DataManager.DataUpdateQueueCount;
			}
		}

		public static int PendingDataRequests
		{
			get
			{
				return DataManager.DataRequestQueueCount;
			}
		}

		/// <summary>
		/// A default CacheItem has RowNumber 0 and null Data, so empty slots report row 0 and yield
		/// null from the indexer.
		/// </summary>
		protected struct CacheItem<U> where U : class
		{
			private readonly long m_rowNumber;

			private readonly U m_data;

			internal CacheItem(long rowNumber, U data)
			{
				this.m_rowNumber = rowNumber;
				this.m_data = data;
			}

			internal long RowNumber
			{
				get
				{
					return this.m_rowNumber;
				}
			}

			internal U Data
			{
				get
				{
					return this.m_data;
				}
			}
		}
	}
}
