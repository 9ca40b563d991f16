/*
 * Presents a subset of combined log entries as an array of entry indexes. The indexer and the
 * enumerator both resolve positions through CombinedLogEntries. Up to six sort criteria collect in
 * SortCriteriaContainer, which counts the name-based ones marked by an attribute. Sort picks a
 * comparer with or without the engine and heapsorts the index array in place, sending status
 * events asynchronously. The comparer applies the criteria in order, returns the first nonzero
 * result and breaks ties by record LSN.
 */
using System;
using System.Collections;
using ZalriLio.SQL.Shared;
using System.Diagnostics;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// An enumerator, enumerable and index based container for set of LogEntryExtracts.
	/// </summary>
	public class FilteredLogEntryExtracts : IEnumerable, ICancellable
	{
		/// <summary>
		/// Adding a name-based value needs both the attribute, which IsNameBased reads, and a case
		/// in CompareEntries, whose default case throws.
		/// </summary>
		public enum SortBy
		{
			TableID = 0x00,
			UserID = 0x01,
			OperationID= 0x02,
			DateTime = 0x03,
			TransactionID = 0x04,
			[NameBasedSortAttribute()]
			TableName = 0x05,
			[NameBasedSortAttribute()]
			UserName = 0x06,
			[NameBasedSortAttribute()]
			OperationName = 0x07
		}

		[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
		private class NameBasedSortAttribute : Attribute {}

		public class SortCriteriaContainer
		{
			private SortCriterionItem[] sortCriteria;
			private byte numberOfSortCriteria = 0;
			/// <summary>
			/// Counts the name-based criteria, so that Sort can choose a comparer without the
			/// engine when the count is zero.
			/// </summary>
			private byte nonPrimitiveCriteriaCount = 0;
			private IEngine engine = null;

			internal SortCriteriaContainer(IEngine engine)
			{
				this.engine = engine;
				sortCriteria = new SortCriterionItem[MaxSortCriteria];
			}

			private SortCriteriaContainer() {}

			internal byte GetCount()
			{
				return numberOfSortCriteria;
			}

			internal byte GetNameBasedCount()
			{
				return nonPrimitiveCriteriaCount;
			}

			/// <summary>
			/// Adds a new sort container. The search criteria added first has the
			/// highest priority, among others.
			/// </summary>
			public void Add(SortCriterion sortCriterion)
			{
				// Adding a seventh criterion throws.
				if(numberOfSortCriteria == MaxSortCriteria)
				{
					throw new EngineException(String.Format("The level of nested sorts is limited to {0}.", MaxSortCriteria));
				}
				if(FilteredLogEntryExtracts.IsNameBased(sortCriterion.SortBy))
				{
					if(engine == null)
					{
						throw new EngineException(String.Format("Name based sorting requires Engine to be set!"));
					}
					++nonPrimitiveCriteriaCount;
				}
				sortCriteria[numberOfSortCriteria++] = new SortCriterionItem(sortCriterion.SortBy, sortCriterion.IsReverseSort);
			}

			/// <summary>
			/// Only the counters are reset. Old items stay in the array but are unreachable,
			/// because GetCriteria copies only the first numberOfSortCriteria.
			/// </summary>
			public void Clear()
			{
				numberOfSortCriteria = 0;
				nonPrimitiveCriteriaCount = 0;
			}

			/// <summary>
			/// The name-based count stays in step with the criteria. Replacing UserID with
			/// TableName adds one, replacing TableName with UserName leaves it unchanged, and
			/// replacing TableName with UserID removes one.
			/// </summary>
			public void ReplaceAt(int index, SortBy sortby, bool reverse)
			{
				if(numberOfSortCriteria <= index || index < 0)
				{
					throw new ArgumentException("Index out of range!");
				}
				if(FilteredLogEntryExtracts.IsNameBased(sortby))
				{
					if(engine == null)
					{
						throw new EngineException(String.Format("Name based sorting requires Engine to be set!"));
					}
					if(FilteredLogEntryExtracts.IsNameBased(sortCriteria[index].GetSortBy()) == false)
					{
						++nonPrimitiveCriteriaCount;
					}
				}
				else
				{
					if(FilteredLogEntryExtracts.IsNameBased(sortCriteria[index].GetSortBy()))
					{
						--nonPrimitiveCriteriaCount;
					}
				}
				sortCriteria[index] = new SortCriterionItem(sortby, reverse);
			}

			internal SortCriterionItem[] GetCriteria()
			{
				// A new array of exactly the current count, so later Add or Clear calls do not
				// change an array already given to a comparer. The items themselves are still
				// shared.
				SortCriterionItem[] sortBy = new SortCriterionItem[numberOfSortCriteria];
				Array.Copy(sortCriteria, 0, sortBy, 0, numberOfSortCriteria);
				return sortBy;
			}
		}

		internal class SortCriterionItem
		{
			private SortBy sortBy;
			private bool isReverse;

			internal SortCriterionItem(SortBy sortBy, bool reverse)
			{
				this.sortBy = sortBy;
				this.isReverse = reverse;
			}

			internal SortBy GetSortBy()
			{
				return sortBy;
			}

			internal bool IsReverse()
			{
				return isReverse;
			}

			internal void SetReverse(bool isReverse)
			{
				this.isReverse = isReverse;
			}
		}

		/// <summary>
		/// Sorted in place. Both the indexer and every enumerator read this same array.
		/// </summary>
		private CombinedLogEntries.EntryIndex[] indexArray;

		private CombinedLogEntries combinedLogEntries;
		private SortCriteriaContainer sortCriteria;

		private IEngine engine;
		private StatusEventHandler statusEventHandler;
		private bool cancelling = false;
		private const int MaxSortCriteria = 6;
		private readonly string sortMessage;

		internal FilteredLogEntryExtracts(CombinedLogEntries.EntryIndex[] entryIndexArray, CombinedLogEntries combinedLogEntries, LogEngine engine)
		{
			statusEventHandler = null;
			indexArray = entryIndexArray;
			this.combinedLogEntries = combinedLogEntries;
			this.engine = engine;
			sortCriteria = new SortCriteriaContainer(engine);
			// The engine is dereferenced here, so a null engine fails at construction.
			sortMessage = engine.Resources.GetString("ProgressSort");
		}

		public LogEntryExtract this[int index]
		{
			get
			{
				// The index is a position in the filtered array, not in the combined entries.
				return combinedLogEntries[indexArray[index]];
			}
		}

		public IEnumerator GetEnumerator()
		{
			// The enumerator holds the same array reference, so sorting during an enumeration
			// reorders what it yields.
			return new LogEntryEnumerator(indexArray, combinedLogEntries);
		}

		public int Count
		{
			get
			{
				return indexArray.Length;
			}
		}

		public SortCriteriaContainer SortCriteria
		{
			get
			{
				return sortCriteria;
			}
		}

		public void Sort()
		{
			// With no criteria, the existing order is kept.
			if(sortCriteria.GetCount() == 0)
			{
				return;
			}
			SortCriterionItem[] inputSortCriteria = sortCriteria.GetCriteria();
			if(sortCriteria.GetNameBasedCount() == 0)
			{
				SortPrimitive(new EntryComparer(combinedLogEntries, inputSortCriteria));
				return;
			}
			if(engine == null)
			{
				throw new EngineException("For name based searches database connectivity is required!");
			}
			SortPrimitive(new EntryComparer(combinedLogEntries, inputSortCriteria, engine));
		}

		/// <summary>
		/// The Conditional attribute removes calls to this method unless SORTTEST is defined.
		/// </summary>
		[Conditional("SORTTEST")]
		private void TestSorting(EntryComparer comparer)
		{
			if(combinedLogEntries.Count <= 1)
			{
				return;
			}
			CombinedLogEntries.EntryIndex first = indexArray[0];
			for(int i = 1; i < combinedLogEntries.Count; ++i)
			{
				comparer.CompareEntries(ref first, ref indexArray[i]);
			}
		}

		/// <summary>
		/// Uses 1-based heap positions: node n has children at 2n and 2n+1, stored in slots n-1,
		/// 2n-1 and 2n. The larger child moves up until d is not smaller, and d is then written
		/// once. This builds a max-heap, so the result is ascending.
		/// </summary>
		private void SiftDown(int n, int right, EntryComparer comparer)
		{
			CombinedLogEntries.EntryIndex d = indexArray[n - 1];
			for(int child; n <= right / 2; n = child)
			{
				child = 2 * n;
				if(child < right && comparer.CompareEntries(ref indexArray[child - 1], ref indexArray[child]) < 0)
				{
					child++;
				}
				if(comparer.CompareEntries(ref d, ref indexArray[child - 1]) >= 0) 
				{
					break;
				}
				indexArray[n - 1] = indexArray[child - 1];
			}
			indexArray[n - 1] = d;
		}

		/// <summary>
		/// Heapsort is not stable, but the comparer's final LSN tie-break gives equal keys a fixed
		/// order.
		/// </summary>
		private void SortPrimitive(EntryComparer comparer)
		{
			cancelling = false;
			int n = indexArray.Length;
			// With 250 entries this is 3, so status is sent whenever right is divisible by 3.
			int onePercentOfOperation = indexArray.Length / 100 + 1;
			OnStatus(new StatusEventArgs(sortMessage, 0));

			// The build phase reports roughly 0 to 50 percent: (n/2 - right) × 100 / n is near 50
			// when right reaches 1.
			for(int right = n / 2; right >= 1 && !cancelling; right--)
			{
				this.SiftDown(right, n, comparer);
				if(right % onePercentOfOperation == 0)
				{
					OnStatus(new StatusEventArgs(sortMessage, (n/2 - right) * 100 / n));
				}
			}

			// Each step moves the current maximum to the end, and the heap shrinks to right. This
			// phase reports 50 + (n - right) × 50 / n.
			for(int right = n - 1; right > 0 && !cancelling; right--)
			{
				CombinedLogEntries.EntryIndex b = indexArray[right];
				indexArray[right] = indexArray[0];
				indexArray[0] = b;
				this.SiftDown(1, right, comparer);
				if(right % onePercentOfOperation == 0)
				{
					OnStatus(new StatusEventArgs(sortMessage, 50 + (n - right) * 50 / n));
				}
			}
			// When cancelled, the array is left partly heap-ordered.
			if(cancelling)
			{
				throw new OperationCancelledException();
			}
		}

		public StatusEventHandler Status
		{
			get
			{
				return statusEventHandler;
			}
			set
			{
				statusEventHandler = value;
			}
		}

		public void CancelOperation()
		{
		}

		protected void OnStatus(StatusEventArgs e)
		{
			if(statusEventHandler != null)
			{
				try 
				{
					// BeginInvoke runs the handler asynchronously, so it can still run after Sort
					// returns. InvalidOperationException from the call is swallowed.
					statusEventHandler.BeginInvoke(this, e, null, null);
				}
				catch(InvalidOperationException) {}
			}
		}

		public void ClearUserSelections()
		{
			// Clears the flag on every combined entry, not just the filtered ones.
			foreach(LogEntryExtract le in combinedLogEntries)
			{
				le.UserSelected = false;
			}
		}

		private class LogEntryEnumerator : IEnumerator
		{
			CombinedLogEntries.EntryIndex[] entryIndexes;
			CombinedLogEntries combinedLogEntryExtracts;
			int position = -1;

			public LogEntryEnumerator(CombinedLogEntries.EntryIndex[] entryIndexArray, CombinedLogEntries combinedLogEntryExtracts)
			{
				this.entryIndexes = entryIndexArray;
				this.combinedLogEntryExtracts = combinedLogEntryExtracts;
			}

			public bool MoveNext()
			{
				if(position < entryIndexes.Length - 1)
				{
					position++;
					return true;
				}
				else
				{
					// The position is pinned at the end, so repeated calls keep returning false
					// and Current keeps throwing.
					position = entryIndexes.Length;
					return false;
				}
			}

			public object Current
			{
				get
				{
					if(position == -1)
					{
						throw new InvalidOperationException("Enumeration has not yet started!");
					}
					if(position >= entryIndexes.Length)
					{
						throw new InvalidOperationException("Enumeration has ended!");
					}
					return combinedLogEntryExtracts[entryIndexes[position]];
				}
			}

			public void Reset()
			{
				position = -1;
			}
		}

		private static bool IsNameBased(SortBy sortBy)
		{
			// Reflection runs on every call. A value not defined in SortBy has no matching field,
			// so fi is null and the next line throws.
			System.Reflection.FieldInfo fi = sortBy.GetType().GetField(sortBy.ToString());
			NameBasedSortAttribute[] attext = (NameBasedSortAttribute[])fi.GetCustomAttributes(typeof(NameBasedSortAttribute), false);

			if(attext.Length > 0)
			{
				return true;
			}
			return false;
		}

		internal class EntryComparer : IComparer
		{
			private CombinedLogEntries _combinedLogEntryExtracts;
			private SortCriterionItem[] sortBy;
			private IEngine engine;

			/// <summary>
			/// Per-call state lives in these fields, so one comparer instance must not be used by
			/// several threads at once.
			/// </summary>
			private LogEntryExtract le1;
			private LogEntryExtract le2;

			internal EntryComparer(CombinedLogEntries combinedLogEntryExtracts, SortCriterionItem[] sortBy)
			{
				_combinedLogEntryExtracts = combinedLogEntryExtracts;
				this.sortBy = sortBy;
			}
			internal EntryComparer(CombinedLogEntries combinedLogEntryExtracts, SortCriterionItem[] sortBy, IEngine engine)
				: this(combinedLogEntryExtracts, sortBy)
			{
				this.engine = engine;
			}

			internal void SetEngine(LogEngine engine)
			{
				this.engine = engine;
			}

			public int Compare(object x, object y)
			{
				CombinedLogEntries.EntryIndex i1 = ((CombinedLogEntries.EntryIndex)x);
				CombinedLogEntries.EntryIndex i2 = ((CombinedLogEntries.EntryIndex)y);
				return CompareEntries(ref i1, ref i2);
			}

			public int CompareEntries(ref CombinedLogEntries.EntryIndex i1, ref CombinedLogEntries.EntryIndex i2)
			{
				le1 = _combinedLogEntryExtracts[i1];
				le2 = _combinedLogEntryExtracts[i2];

				for(int i = 0; i < sortBy.Length; ++i)
				{
					SortCriterionItem sortCriterion = sortBy[i];
					int result;
					switch(sortCriterion.GetSortBy())
					{
						case(SortBy.OperationID):
							result = le1.Operation.CompareTo(le2.Operation);
							break;
						case(SortBy.TableID):
							result = le1.TableIdValue - le2.TableIdValue;
							break;
						case(SortBy.UserID):
							result = le1.CoreInfo.userId - le2.CoreInfo.userId;
							break;
						case(SortBy.DateTime):
							result = le1.RecordLsn.TypedCompareTo(le2.RecordLsn);
							break;
						case(SortBy.TransactionID):
							result = le1.CoreInfo.Transaction.CompareTo(le2.CoreInfo.Transaction);
							break;
						case(SortBy.TableName):
							// Equal ids return 0 without any name lookup. Different ids are
							// ordered by String.Compare on their names, and two ids sharing a name
							// fall through to the next criterion.
							result = le1.TableIdValue - le2.TableIdValue;
							if(result != 0)
							{
								result = String.Compare(this.engine.TableIDToName(le1.TableIdValue), this.engine.TableIDToName(le2.TableIdValue));
							}
							break;
						case(SortBy.UserName):
							result = le1.CoreInfo.userId - le2.CoreInfo.userId;
							if(result != 0)
							{
								result = String.Compare(this.engine.UserIDToName(le1.CoreInfo.userId), this.engine.UserIDToName(le2.CoreInfo.userId));
							}
							break;
						case(SortBy.OperationName):
							// Orders by the byte value of Operation; no name lookup happens.
							result = (byte)le1.Operation - (byte)le2.Operation;
							break;
						default :
							throw new EngineException("Unknown search criteria!");
					}
					if(result != 0)
					{
						// Reversal flips only this criterion's sign. For example, -3 becomes 3.
						return result * (sortCriterion.IsReverse() ? -1 : 1);
					}
				}
				// The LSN tie-break always ascends, whatever reversal the criteria set.
				return le1.RecordLsn.TypedCompareTo(le2.RecordLsn);
			}
		}
	}
}
