using System;
using System.Collections;
using System.Collections.Generic;
using Collections;

namespace GraphLayout
{
	/// <summary>
	/// Shared base of SetBase and ListBase: every operation is built on GetIterator and Count, so a
	/// subclass overrides those two and whatever it can do faster.
	/// </summary>
	internal abstract class CollectionHelper : IObjectCollection
	{
		public abstract IObjectIterator GetIterator();

		public abstract int Count { get; }

		public virtual bool Empty
		{
			get { return Count == 0; }
		}

		public virtual bool Add(object item)
		{
			throw new NotSupportedException();
		}

		public virtual bool AddAll(IObjectCollection items)
		{
			bool changed = false;
			for (IObjectIterator it = items.GetIterator(); it.HasNext; )
			{
				changed |= Add(it.Next());
			}
			return changed;
		}

		public virtual void Clear()
		{
			for (IObjectIterator it = GetIterator(); it.HasNext; )
			{
				it.Next();
				it.Remove();
			}
		}

		public virtual bool Contains(object item)
		{
			for (IObjectIterator it = GetIterator(); it.HasNext; )
			{
				if (object.Equals(item, it.Next()))
				{
					return true;
				}
			}
			return false;
		}

		public virtual bool ContainsAll(IObjectCollection items)
		{
			for (IObjectIterator it = items.GetIterator(); it.HasNext; )
			{
				if (!Contains(it.Next()))
				{
					return false;
				}
			}
			return true;
		}

		public virtual bool Remove(object item)
		{
			for (IObjectIterator it = GetIterator(); it.HasNext; )
			{
				if (object.Equals(item, it.Next()))
				{
					it.Remove();
					return true;
				}
			}
			return false;
		}

		public virtual bool RemoveAll(IObjectCollection items)
		{
			bool changed = false;
			for (IObjectIterator it = GetIterator(); it.HasNext; )
			{
				if (items.Contains(it.Next()))
				{
					it.Remove();
					changed = true;
				}
			}
			return changed;
		}

		public virtual bool RetainAll(IObjectCollection items)
		{
			bool changed = false;
			for (IObjectIterator it = GetIterator(); it.HasNext; )
			{
				if (!items.Contains(it.Next()))
				{
					it.Remove();
					changed = true;
				}
			}
			return changed;
		}

		public virtual object[] ToArray()
		{
			object[] array = new object[Count];
			CopyTo(array, 0);
			return array;
		}

		public virtual Array CopyToTypedArray(Array array)
		{
			if (array.Length < Count)
			{
				array = Array.CreateInstance(array.GetType().GetElementType(), Count);
			}
			CopyTo(array, 0);
			return array;
		}

		public virtual void CopyTo(Array array, int index)
		{
			CopyToArray(this, array, index);
		}

		public void CopyTo(object[] array, int index)
		{
			CopyTo((Array)array, index);
		}

		public override string ToString()
		{
			List<string> items = new List<string>();
			for (IObjectIterator it = GetIterator(); it.HasNext; )
			{
				items.Add(Convert.ToString(it.Next()));
			}
			return "[" + string.Join(", ", items.ToArray()) + "]";
		}

		void ICollection<object>.Add(object item)
		{
			Add(item);
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return this; }
		}

		public IEnumerator<object> GetEnumerator()
		{
			return new ObjectEnumerator<object>(GetIterator());
		}

		/// <summary>
		/// Copies the collection's elements into array from index on, in iteration order.
		/// </summary>
		public static void CopyToArray(IObjectCollection collection, Array array, int index)
		{
			for (IObjectIterator it = collection.GetIterator(); it.HasNext; )
			{
				array.SetValue(it.Next(), index++);
			}
		}

		/// <summary>
		/// Walks an IObjectIterator as an IEnumerator of T; Reset is not supported.
		/// </summary>
		internal class ObjectEnumerator<T> : IEnumerator<T>
		{
			private readonly IObjectIterator iterator;
			private T current;

			public ObjectEnumerator(IObjectIterator iterator)
			{
				this.iterator = iterator;
			}

			public T Current
			{
				get { return current; }
			}

			object IEnumerator.Current
			{
				get { return current; }
			}

			public bool MoveNext()
			{
				if (!iterator.HasNext)
				{
					return false;
				}
				current = (T)iterator.Next();
				return true;
			}

			public void Reset()
			{
				throw new NotSupportedException();
			}

			public void Dispose()
			{
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
