/*
 * Non-generic IList that passes every member straight to a private ArrayList, so it accepts any
 * object, including duplicates and null. FormattedLabel enumerates it with a LabelFormat2 loop
 * variable, so an item of any other type throws InvalidCastException during a name lookup.
 */
using System;
using System.Collections;

namespace RichTextFormatting
{
	internal class LabelFormatList : IList, ICollection, IEnumerable
	{
		private ArrayList items;

		internal LabelFormatList()
		{
			items = new ArrayList();
		}

		public bool IsSynchronized
		{
			get { return items.IsSynchronized; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public void CopyTo(Array array, int index)
		{
			items.CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return items.SyncRoot; }
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		public bool IsReadOnly
		{
			get { return items.IsReadOnly; }
		}

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public void Insert(int index, object value)
		{
			items.Insert(index, value);
		}

		public void Remove(object value)
		{
			items.Remove(value);
		}

		public bool Contains(object value)
		{
			return items.Contains(value);
		}

		public void Clear()
		{
			items.Clear();
		}

		public int IndexOf(object value)
		{
			return items.IndexOf(value);
		}

		/// <summary>
		/// Returns the index at which the item was appended, as ArrayList.Add does.
		/// </summary>
		public int Add(object value)
		{
			return items.Add(value);
		}

		public bool IsFixedSize
		{
			get { return items.IsFixedSize; }
		}
	}
}
