/*
 * Array-backed list of unmanaged resources in which every structural change allocates a new array
 * of exactly the new length and replaces the old one. Count equals the array length, and each Add
 * copies all existing items. Contains, IndexOf and Remove match through Array.IndexOf, which uses
 * the elements' Equals. An enumerator keeps reading the array current when it was created, even if
 * the collection is changed afterwards.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class UnmanagedResourceCollection : IUnmanagedResourceCollection
	{
		[NonSerialized()]
		private IUnmanagedResource[] array = new IUnmanagedResource[0];

		#region IUnmanagedResourceCollection Members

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

		public void CopyTo(IUnmanagedResource[] array, int index)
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
			this.array = new IUnmanagedResource[0];
		}

		public void Add(IUnmanagedResource value)
		{
			int length = this.array.Length;
			IUnmanagedResource[] tmp = new IUnmanagedResource[length + 1];
			Array.Copy(this.array, 0, tmp, 0, length);
			tmp[length] = value;
			this.array = tmp;
		}

		public void AddRange(System.Collections.ICollection value)
		{
			int length = this.array.Length;
			IUnmanagedResource[] tmp = new IUnmanagedResource[length + value.Count];
			Array.Copy(this.array, 0, tmp, 0, length);
			// Items from the source fill the new slots after the existing ones. If CopyTo throws,
			// for example on an element of the wrong type, the field is not yet reassigned, so the
			// collection is unchanged.
			value.CopyTo(tmp, length);
			this.array = tmp;
		}

		public void Remove(IUnmanagedResource value)
		{
			// Removes only the first match; a value that is not found leaves the collection as it
			// is.
			int index = Array.IndexOf(this.array, value, 0, this.array.Length);
			if (index >= 0)
			{
				this.RemoveAt(index);
			}
		}

		public void RemoveAt(int index)
		{
			// The index must lie from 0 to Count-1, or Array.Copy throws before the swap. An empty
			// collection throws at the allocation of length -1.
			IUnmanagedResource[] tmp = new IUnmanagedResource[this.array.Length - 1];
			Array.Copy(this.array, 0, tmp, 0, index);
			Array.Copy(this.array, index + 1, tmp, index, this.array.Length - index - 1);
			this.array = tmp;
		}

		public void Insert(int index, IUnmanagedResource value)
		{
			// Valid positions run from 0 to Count, where Count appends. Example: Count 2 and index
			// 2 copy both old items to the front and put the value last.
			IUnmanagedResource[] tmp = new IUnmanagedResource[this.array.Length + 1];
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

		public bool Contains(IUnmanagedResource value)
		{
			return (Array.IndexOf(this.array, value, 0, this.array.Length) != -1);
		}

		public int IndexOf(IUnmanagedResource value)
		{
			return Array.IndexOf(this.array, value, 0, this.array.Length);
		}

		/// <summary>
		/// Assigning through the indexer writes into the current array without reallocating.
		/// </summary>
		public IUnmanagedResource this[int index]
		{
			get { return this.array[index];  }
			set { this.array[index] = value;  }
		}
		
		#endregion
	}
}
