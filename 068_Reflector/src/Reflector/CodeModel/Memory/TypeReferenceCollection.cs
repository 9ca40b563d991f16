/*
 * Array-backed list of type references in which each Add, AddRange, Insert, RemoveAt or Clear
 * builds a new array of exactly the needed length and swaps it in. Count is therefore always the
 * array length, with no spare capacity, and adding n items one at a time copies on the order of n²
 * elements. Contains, IndexOf and Remove use Array.IndexOf, which matches by the elements' Equals
 * rather than by reference. An enumerator walks the array current when it was made, so structural
 * changes during enumeration are not seen by it.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class TypeReferenceCollection : ITypeReferenceCollection
	{
		[NonSerialized()]
		private ITypeReference[] array = new ITypeReference[0];

		#region ITypeReferenceCollection Members

		public System.Collections.IEnumerator GetEnumerator()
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

		public void CopyTo(ITypeReference[] array, int index)
		{
			Array.Copy(this.array, 0, array, index, this.array.Length);
		}	
        
		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return this; }
		}

		public void Clear()
		{
			this.array = new ITypeReference[0];
		}

		public void Add(ITypeReference value)
		{
			int length = this.array.Length;
			ITypeReference[] tmp = new ITypeReference[length + 1];
			Array.Copy(this.array, 0, tmp, 0, length);
			tmp[length] = value;
			this.array = tmp;
		}

		public void AddRange(System.Collections.ICollection value)
		{
			int length = this.array.Length;
			ITypeReference[] tmp = new ITypeReference[length + value.Count];
			Array.Copy(this.array, 0, tmp, 0, length);
			// The incoming collection fills the tail. An element that does not fit the array makes
			// CopyTo throw, and the collection stays unchanged because the swap happens only
			// afterwards.
			value.CopyTo(tmp, length);
			this.array = tmp;
		}

		public void Remove(ITypeReference value)
		{
			// Only the first matching element is removed; a value not present is ignored.
			int index = Array.IndexOf(this.array, value, 0, this.array.Length);
			if (index >= 0)
			{
				this.RemoveAt(index);
			}
		}

		public void RemoveAt(int index)
		{
			// The index must be within 0 to Count-1, or the copy throws before the swap and the
			// collection is unchanged. On an empty collection the allocation of length -1 throws.
			ITypeReference[] tmp = new ITypeReference[this.array.Length - 1];
			Array.Copy(this.array, 0, tmp, 0, index);
			Array.Copy(this.array, index + 1, tmp, index, this.array.Length - index - 1);
			this.array = tmp;
		}

		public void Insert(int index, ITypeReference value)
		{
			ITypeReference[] tmp = new ITypeReference[this.array.Length + 1];
			// The index may range from 0 to Count. Example: Count 3 and index 1 keep element 0,
			// put the value in slot 1, and move old elements 1 and 2 to slots 2 and 3.
			if (index > 0)
			{
				Array.Copy(this.array, 0, tmp, 0, index);
			}
			tmp[index] = value;
			if (this.array.Length - index > 0)
			{
				Array.Copy(this.array, index, tmp, index + 1, this.array.Length - index);
			}
			this.array = tmp;
		}

		public bool Contains(ITypeReference value)
		{
			return (Array.IndexOf(this.array, value, 0, this.array.Length) != -1);
		}

		public int IndexOf(ITypeReference value)
		{
			return Array.IndexOf(this.array, value, 0, this.array.Length);
		}

		/// <summary>
		/// The setter replaces in place without building a new array.
		/// </summary>
		public ITypeReference this[int index]
		{
			get { return this.array[index];  }
			set { this.array[index] = value;  }
		}
		
		#endregion
	}
}
