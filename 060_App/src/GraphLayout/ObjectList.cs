using System.Collections.Generic;
using Collections;

namespace GraphLayout
{
	/// <summary>
	/// The array-backed list of the collections: indexed access in constant time, growing as needed.
	/// </summary>
	internal class ObjectList : ListBase, System.ICloneable
	{
		private readonly List<object> items;

		public ObjectList()
		{
			items = new List<object>();
		}

		public ObjectList(int capacity)
		{
			items = new List<object>(capacity);
		}

		public ObjectList(IObjectCollection collection) : this(collection.Count)
		{
			AddAll(collection);
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override object GetElementAt(int index)
		{
			return items[index];
		}

		public override object SetAt(int index, object item)
		{
			object previous = items[index];
			items[index] = item;
			return previous;
		}

		public override void Add(int index, object item)
		{
			modCount++;
			items.Insert(index, item);
		}

		public override object Remove(int index)
		{
			modCount++;
			object removed = items[index];
			items.RemoveAt(index);
			return removed;
		}

		public virtual object Clone()
		{
			ObjectList copy = new ObjectList(items.Count);
			copy.items.AddRange(items);
			return copy;
		}

		public override void Clear()
		{
			modCount++;
			items.Clear();
		}
	}
}
