using System;
using System.Collections.Generic;

namespace ZalriLio.BackupReader
{
	// Merge sort
	// Take an IEnumerable of IEnumerators.
	// As each of the IEnumerators is already sorted, the minimum value of all IEnumerators will be the first value of one of them
	// As we should iterate through the enumerators to sort them, we may as well store them as a linked list.
	// As accesses will be more common than insertions, we can make this a binary insertion sort, which has
	// max of log2(n) comparisons to place a value.
	// Then when the MoveNext method is invoked, pop the head of the list, and move the moved off IEnumerator onwards.
	internal sealed class MergedEnumerator<T> : IEnumerator<T> where T : IComparable<T>
	{
		/// <summary>
		/// MoveNext must not advance on its first call because the constructor has already primed
		/// the list with each source's first item.
		/// </summary>
		private bool m_BeforeFirst;
		private LinkedList<T> m_CurrentItems;
		/// <summary>
		/// Kept in step with m_CurrentItems so each head item knows which source enumerator to
		/// advance.
		/// </summary>
		private LinkedList<int> m_CurrentIndexes;
		private List<IEnumerator<T>> m_Enumerators;

		public MergedEnumerator(IEnumerable<IEnumerator<T>> enumerators)
		{
			m_CurrentIndexes = new LinkedList<int>();
			m_CurrentItems = new LinkedList<T>();
			m_Enumerators = new List<IEnumerator<T>>();

			int index = 0;

			// Sources that are empty from the start never enter the list, but their index is still
			// counted so later indexes match m_Enumerators.
			foreach (IEnumerator<T> t in enumerators)
			{
				m_Enumerators.Add(t);
				if (t.MoveNext())
				{
					AddItemToList(t.Current, index);
				}
				index++;
			}

			m_BeforeFirst = true;
		}

		public T Current
		{
			get { return m_CurrentItems.First.Value; }
		}

		public void Dispose()
		{
		}

		object System.Collections.IEnumerator.Current
		{
			get { return Current; }
		}

		public bool MoveNext()
		{
			if (m_BeforeFirst)
			{
				m_BeforeFirst = false;
				return (m_CurrentItems.Count > 0);
			}

			if (m_CurrentItems.Count == 0)
			{
				return false;
			}

			// The head is the smallest current item; removing it and pulling that source's next
			// item keeps the list sorted.
			m_CurrentItems.RemoveFirst();

			int oldIndex = m_CurrentIndexes.First.Value;
			m_CurrentIndexes.RemoveFirst();
			if (m_Enumerators[oldIndex].MoveNext())
			{
				T newItem = m_Enumerators[oldIndex].Current;
				AddItemToList(newItem, oldIndex);
			}

			return m_CurrentItems.Count > 0;
		}

		private void AddItemToList(T newItem, int index)
		{
			if (m_CurrentItems.Count == 0)
			{
				m_CurrentItems.AddLast(newItem);
				m_CurrentIndexes.AddLast(index);
				return;
			}

			// Binary search over positions in a linked list; each probe walks from the head, so a
			// probe costs linear time.
			int compare = m_CurrentItems.Count / 2;
			int upper = m_CurrentItems.Count;
			int lower = 0;
			int comparison = newItem.CompareTo(GetNodeAtIndex(m_CurrentItems, 0).Value);

			if (comparison < 0)
			{
				m_CurrentItems.AddFirst(newItem);
				m_CurrentIndexes.AddFirst(index);
				return;
			}
			else if (comparison == 0)
			{
				m_CurrentIndexes.AddAfter(m_CurrentIndexes.First, index);
				m_CurrentItems.AddAfter(m_CurrentItems.First, newItem);
				return;
			}

			LinkedListNode<T> node = null;
			LinkedListNode<int> intNode = null;

			// Equal items are inserted after the matching node, so ties keep arrival order
			// relative to that node.
			while (comparison != 0 && compare < upper)
			{
				node = GetNodeAtIndex(m_CurrentItems, compare);
				intNode = GetNodeAtIndex(m_CurrentIndexes, compare);
				comparison = newItem.CompareTo(node.Value);
				if (comparison == 0)
				{
					m_CurrentIndexes.AddAfter(intNode, index);
					m_CurrentItems.AddAfter(node, newItem);
					return;
				}
				else if (comparison < 0)
				{
					upper = compare;
				}
				else
				{
					lower = compare;
				}
				// Rounds the midpoint up: with lower 0 and upper 3 the next probe is 2.
				compare = lower + ((upper - lower) + 1) / 2;
			}

			if (comparison != 0)
			{
				// node stays null only when the loop never ran, which happens with a single item
				// already present.
				if (node == null)
				{
					m_CurrentIndexes.AddLast(index);
					m_CurrentItems.AddLast(newItem);
				}
				else if (comparison < 0)
				{
					m_CurrentIndexes.AddBefore(intNode, index);
					m_CurrentItems.AddBefore(node, newItem);
				}
				else
				{
					m_CurrentIndexes.AddAfter(intNode, index);
					m_CurrentItems.AddAfter(node, newItem);
				}
			}
		}

		private static LinkedListNode<K> GetNodeAtIndex<K>(LinkedList<K> list, int index)
		{
			LinkedListNode<K> node = list.First;
			for (int i = 0; i < index; ++i)
			{
				if (node.Next != null)
				{
					node = node.Next;
				}
				else
				{
					throw new IndexOutOfRangeException();
				}
			}

			return node;
		}

		public void Reset()
		{
			throw new NotImplementedException("The method or operation is not implemented.");
		}
	}
}
