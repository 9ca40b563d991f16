/*
 * Untyped list of label formats that forwards every IList and ICollection member to an inner
 * ArrayList. Items are held as objects, so any type can be added. The label's lookup enumerates
 * the list and casts each item to LabelFormat, so a non-LabelFormat item makes that lookup throw.
 */
using System;
using System.Collections;

namespace Reflector.Application.Licensing {
	internal class LabelFormatCollection : IList, ICollection, IEnumerable {
		private ArrayList innerList;

		public bool IsSynchronized => innerList.IsSynchronized;

		public int Count => innerList.Count;

		public object SyncRoot => innerList.SyncRoot;

		public bool IsReadOnly => innerList.IsReadOnly;

		public bool IsFixedSize => innerList.IsFixedSize;

		public object this[int index] {
			get => innerList[index];
			set => innerList[index] = value;
		}

		internal LabelFormatCollection() {
			innerList = new ArrayList();
		}

		public void CopyTo(Array array, int index) {
			innerList.CopyTo(array, index);
		}

		public IEnumerator GetEnumerator() {
			return innerList.GetEnumerator();
		}

		public void RemoveAt(int index) {
			innerList.RemoveAt(index);
		}

		public void Insert(int index, object value) {
			innerList.Insert(index, value);
		}

		public void Remove(object value) {
			innerList.Remove(value);
		}

		public bool Contains(object value) {
			return innerList.Contains(value);
		}

		public void Clear() {
			innerList.Clear();
		}

		public int IndexOf(object value) {
			return innerList.IndexOf(value);
		}

		/// <summary>
		/// Returns the index at which the item was appended.
		/// </summary>
		public int Add(object value) {
			return innerList.Add(value);
		}
	}
}
