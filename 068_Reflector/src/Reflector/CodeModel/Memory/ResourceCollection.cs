/*
 * A growable list of resources kept in a plain array that is reallocated to the exact size on each
 * add, insert, remove or clear. These calls replace the array rather than change it, so an
 * enumerator taken earlier still walks the old contents; only the indexer setter writes in place.
 * Contains, IndexOf and Remove find elements by Equals through Array.IndexOf.
 */
using System.Collections;

namespace Reflector.CodeModel.Memory
{
	public class ResourceCollection : IResourceCollection
	{
		#region ICollection Members

		/// <summary>
		/// Starts empty rather than null, so Count and enumeration work before any add.
		/// </summary>
		private IResource[] array = new IResource[0];

		public IEnumerator GetEnumerator()
		{
			return this.array.GetEnumerator();
		}

		#endregion

		#region IList Members

		public int Count
		{
			get { return this.array.Length; }
		}

		public void CopyTo(System.Array array, int index)
		{
			System.Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public void CopyTo(IResource[] array, int index)
		{
			System.Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			// The collection itself is the lock object; this class never takes the lock.
			get { return this; }
		}

		public void Clear()
		{
			this.array = new IResource[0];
		}

		public void Add(IResource value)
		{
			int length = this.array.Length;
			// The whole array is copied on every add, so n adds cost O(n squared).
			IResource[] array = new IResource[length + 1];
			System.Array.Copy(this.array, 0, array, 0, length);

			array[length] = value;
			this.array = array;
		}

		public void AddRange(ICollection value)
		{
			int length = this.array.Length;
			IResource[] array = new IResource[length + value.Count];
			System.Array.Copy(this.array, 0, array, 0, length);
			// The source's elements must fit the resource array type, or CopyTo throws.
			value.CopyTo(array, length);

			this.array = array;
		}

		public void Remove(IResource value)
		{
			// Only the first equal element is removed; a value not found leaves the list
			// unchanged.
			int index = System.Array.IndexOf(this.array, value, 0, this.array.Length);
			if (index >= 0)
				this.RemoveAt(index);
		}

		public void RemoveAt(int index)
		{
			// Requires 0 <= index < Count; for example, removing index 0 from [a, b] copies
			// nothing, then b, giving [b].
			IResource[] array = new IResource[this.array.Length - 1];
			System.Array.Copy(this.array, 0, array, 0, index);
			System.Array.Copy(this.array, index + 1, array, index, this.array.Length - index - 1);
			this.array = array;
		}

		public void Insert(int index, IResource value)
		{
			IResource[] array = new IResource[this.array.Length + 1];
			// Index may equal Count to append; for example, inserting x at 2 into [a, b] copies a
			// and b, places x, and skips the second copy because nothing is left to shift.
			if (index > 0)
				System.Array.Copy(this.array, 0, array, 0, index);
			
			array[index] = value;

			if (this.array.Length - index > 0)
				System.Array.Copy(this.array, index, array, index + 1, this.array.Length - index);

			this.array = array;
		}

		public bool Contains(IResource value)
		{
			return System.Array.IndexOf(this.array, value, 0, this.array.Length) != -1;
		}

		public int IndexOf(IResource value)
		{
			return System.Array.IndexOf(this.array, value, 0, this.array.Length);
		}

		public IResource this[int index]
		{
			get { return this.array[index]; }
			set { this.array[index] = value; }
		}

		#endregion
	}
}
