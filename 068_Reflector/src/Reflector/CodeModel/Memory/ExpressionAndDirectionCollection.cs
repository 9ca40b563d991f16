/*
 * Array-backed list of ordering keys. Add, AddRange, Remove, RemoveAt and Insert each allocate an
 * exact-size new array and swap it in, so the backing array's Length always equals Count. Clear
 * replaces it with an empty array. Lookups use Array.IndexOf and therefore the items' Equals. An
 * enumerator taken before a resizing change keeps walking the old array; the indexer setter writes
 * in place.
 */
using System;
using System.Collections;
using Reflector.CodeModel;

namespace Reflector.CodeModel.Memory
{
	public class ExpressionAndDirectionCollection : IExpressionAndDirectionCollection
	{
		/// <summary>
		/// Starts empty rather than null, so Count and enumeration work immediately.
		/// </summary>
		private IExpressionAndDirection[] array = new IExpressionAndDirection[0];

        public IEnumerator GetEnumerator()
        {
            return this.array.GetEnumerator();
        }

        public int Count
        {
            get { return this.array.Length; }
        }

        public void CopyTo(Array array, int index)
        {
            Array.Copy(this.array, 0, array, index, this.array.Length);
        }

        public void CopyTo(IExpressionAndDirection[] array, int index)
        {
            Array.Copy(this.array, 0, array, index, this.array.Length);
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            // The collection itself is the lock object, and no internal locking is done.
            get { return this; }
        }

		public void Clear()
		{
			this.array = new IExpressionAndDirection[0];
		}

		public void Add(IExpressionAndDirection value)
		{
			int count = this.array.Length;
			IExpressionAndDirection[] array = new IExpressionAndDirection[count + 1];
			Array.Copy(this.array, 0, array, 0, count);
			array[count] = value;
			this.array = array;
		}

        public void AddRange(ICollection value)
        {
            int count = this.array.Length;
            // E.g. with 2 items and value.Count 3, a 5-slot array is built and value.CopyTo fills
            // slots 2 to 4; the elements must be IExpressionAndDirection for that typed copy.
            IExpressionAndDirection[] array = new IExpressionAndDirection[count + value.Count];
            Array.Copy(this.array, 0, array, 0, count);
            value.CopyTo(array, count);
            this.array = array;
        }
		
		public void Remove(IExpressionAndDirection value)
		{		
			// Only the first match is removed, and a missing value is ignored.
			int index = Array.IndexOf(this.array, value, 0, this.array.Length);
			if (index >= 0) this.RemoveAt(index);
		}
		
		public void RemoveAt(int index)
		{
			// Index must lie in 0..Count-1; e.g. with length 4 and index 1, slot 0 is copied, then
			// items 2 and 3 move into slots 1 and 2.
			IExpressionAndDirection[] array = new IExpressionAndDirection[this.array.Length - 1];
			Array.Copy(this.array, 0, array, 0, index);
			Array.Copy(this.array, index + 1, array, index, this.array.Length - index - 1);
			this.array = array;
		}
		
		public void Insert(int index, IExpressionAndDirection value)
		{
			IExpressionAndDirection[] array = new IExpressionAndDirection[this.array.Length + 1];
			// Index may equal Count to append; the guards skip zero-length copies.
			if (index > 0) Array.Copy(this.array, 0, array, 0, index);
			array[index] = value;
			if (this.array.Length - index > 0) Array.Copy(this.array, index, array, index + 1, this.array.Length - index);
			this.array = array;
		}

		public bool Contains(IExpressionAndDirection value)
		{
			return Array.IndexOf(this.array, value, 0, this.array.Length) != -1;
		}

		public int IndexOf(IExpressionAndDirection value)
		{
			return Array.IndexOf(this.array, value, 0, this.array.Length);
		}
		
		public IExpressionAndDirection this[int index]
		{
			get { return this.array[index]; }
			set { this.array[index] = value; }
		}
	}
}
