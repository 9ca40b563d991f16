using System;
using System.Collections;
using System.Collections.Generic;
using Collections;

namespace GraphLayout
{
	/// <summary>
	/// Base of the index-based lists: a subclass gives GetElementAt and Count, and SetAt, Add(int,
	/// object) and Remove(int) when it can change. modCount counts structural changes, so an open
	/// iterator fails once the list changed under it.
	/// </summary>
	internal abstract class ListBase : CollectionHelper, IObjectList
	{
		protected internal int modCount;

		public abstract object GetElementAt(int index);

		public object GetAt(int index)
		{
			return GetElementAt(index);
		}

		public virtual object SetAt(int index, object item)
		{
			throw new NotSupportedException();
		}

		public virtual void Add(int index, object item)
		{
			throw new NotSupportedException();
		}

		public virtual object Remove(int index)
		{
			throw new NotSupportedException();
		}

		public override bool Add(object item)
		{
			Add(Count, item);
			return true;
		}

		public virtual bool InsertAllAt(int index, IObjectCollection collection)
		{
			bool changed = false;
			for (IObjectIterator it = collection.GetIterator(); it.HasNext; )
			{
				Add(index++, it.Next());
				changed = true;
			}
			return changed;
		}

		public override void Clear()
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				Remove(i);
			}
		}

		public virtual int IndexOf(object item)
		{
			for (int i = 0; i < Count; i++)
			{
				if (object.Equals(item, GetElementAt(i)))
				{
					return i;
				}
			}
			return -1;
		}

		public virtual int LastIndexOf(object item)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				if (object.Equals(item, GetElementAt(i)))
				{
					return i;
				}
			}
			return -1;
		}

		public override bool Contains(object item)
		{
			return IndexOf(item) >= 0;
		}

		public override IObjectIterator GetIterator()
		{
			return GetListIterator();
		}

		public virtual IListIterator GetListIterator()
		{
			return GetListIteratorAt(0);
		}

		public virtual IListIterator GetListIteratorAt(int index)
		{
			if (index < 0 || index > Count)
			{
				throw new IndexOutOfRangeException();
			}
			return new IndexIterator(this, index);
		}

		/// <summary>
		/// The elements from fromIndex up to, not including, toIndex, as a new list.
		/// </summary>
		public virtual IObjectList GetRange(int fromIndex, int toIndex)
		{
			ObjectList range = new ObjectList(toIndex - fromIndex);
			for (int i = fromIndex; i < toIndex; i++)
			{
				range.Add(GetElementAt(i));
			}
			return range;
		}

		public override bool Equals(object obj)
		{
			IObjectList other = obj as IObjectList;
			if (other == null || other.Count != Count)
			{
				return other == this;
			}
			for (int i = 0; i < Count; i++)
			{
				if (!object.Equals(GetElementAt(i), other.GetElementAt(i)))
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			int hash = 1;
			for (int i = 0; i < Count; i++)
			{
				object item = GetElementAt(i);
				hash = 31 * hash + (item == null ? 0 : item.GetHashCode());
			}
			return hash;
		}

		public object this[int index]
		{
			get { return GetElementAt(index); }
			set { SetAt(index, value); }
		}

		public void Insert(int index, object item)
		{
			Add(index, item);
		}

		public void RemoveAt(int index)
		{
			Remove(index);
		}

		public bool IsFixedSize
		{
			get { return false; }
		}

		int IList.Add(object item)
		{
			Add(item);
			return Count - 1;
		}

		void IList.Remove(object item)
		{
			Remove(item);
		}

		private sealed class IndexIterator : IListIterator
		{
			private readonly ListBase list;
			private int next;
			private int last = -1;
			private int expectedModCount;

			internal IndexIterator(ListBase list, int index)
			{
				this.list = list;
				next = index;
				expectedModCount = list.modCount;
			}

			private void CheckModCount()
			{
				if (expectedModCount != list.modCount)
				{
					throw new InvalidOperationException();
				}
			}

			public bool HasNext
			{
				get { return next < list.Count; }
			}

			public bool HasPrevious()
			{
				return next > 0;
			}

			public object Next()
			{
				CheckModCount();
				if (next >= list.Count)
				{
					throw new InvalidOperationException();
				}
				last = next++;
				return list.GetElementAt(last);
			}

			public object Previous()
			{
				CheckModCount();
				if (next <= 0)
				{
					throw new InvalidOperationException();
				}
				last = --next;
				return list.GetElementAt(last);
			}

			public int NextIndex()
			{
				return next;
			}

			public int PreviousIndex()
			{
				return next - 1;
			}

			public void Remove()
			{
				if (last < 0)
				{
					throw new InvalidOperationException();
				}
				CheckModCount();
				list.Remove(last);
				if (last < next)
				{
					next--;
				}
				last = -1;
				expectedModCount = list.modCount;
			}

			public void SetCurrent(object item)
			{
				if (last < 0)
				{
					throw new InvalidOperationException();
				}
				CheckModCount();
				list.SetAt(last, item);
			}

			public void Add(object item)
			{
				CheckModCount();
				list.Add(next++, item);
				last = -1;
				expectedModCount = list.modCount;
			}
		}
	}
}
