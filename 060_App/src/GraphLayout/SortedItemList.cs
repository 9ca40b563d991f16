/*
 * Keeps items in the order of a comparer, or of IComparable when none is given, and finds
 * positions by binary search; an item comparing equal to one already present is not inserted.
 */
using System;
using System.Collections;

namespace GraphLayout
{
	internal class SortedItemList : ObjectList
	{
		private const int InitialCapacity = 1;

		private IComparer comparer;

		public SortedItemList() : base(1)
		{
			this.comparer = null;
		}

		public SortedItemList(IComparer comparer) : base(1)
		{
			this.comparer = comparer;
		}

		public virtual bool TryInsert(object item)
		{
			int index = this.BinarySearch(item);
			bool result;
			if (index < 0)
			{
				index = -(index + 1);
				this.Add(index, item);
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Removes the entry the comparer calls equal, which need not be the same object.
		/// </summary>
		public override bool Remove(object @object)
		{
			int index = this.BinarySearch(@object);
			bool result;
			if (index > -1)
			{
				this.Remove(index);
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns the matching index or -(insertion point + 1). Example: searching [1, 3, 5] for 4
		/// ends with low at 2 and returns -3; TryInsert turns that back into index 2, giving [1, 3,
		/// 4, 5].
		/// </summary>
		public virtual int BinarySearch(object item)
		{
			int low = 0;
			int high = this.Count - 1;
			while (low <= high)
			{
				int middle = (low + high) / 2;
				object current = this.GetElementAt(middle);
				int comparison;
				if (this.comparer != null)
				{
					comparison = this.comparer.Compare(current, item);
				}
				else
				{
					comparison = ((IComparable)current).CompareTo(item);
				}
				if (comparison < 0)
				{
					low = middle + 1;
				}
				else if (comparison > 0)
				{
					high = middle - 1;
				}
				else
				{
					return middle;
				}
			}
			return -(low + 1);
		}
	}
}
