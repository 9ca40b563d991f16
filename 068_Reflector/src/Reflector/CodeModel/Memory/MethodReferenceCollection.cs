/*
 * A list of method references backed by a plain array that is replaced, not grown, on every add,
 * insert, remove or clear. Each such change costs a full copy. An enumerator taken earlier keeps
 * walking the old array, while writes through the indexer change the current array in place.
 */
namespace Reflector.CodeModel.Memory
{
	using System;
    using System.Collections;

    public class MethodReferenceCollection : IMethodReferenceCollection
	{
		private IMethodReference[] array = new IMethodReference[0];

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
			// Copies every element; the target must have room from index onward.
			Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public void CopyTo(IMethodReference[] array, int index)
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
			this.array = new IMethodReference[0];
		}

		public void Add(IMethodReference value)
		{
			int length = this.array.Length;
			IMethodReference[] newArray = new IMethodReference[length + 1];
			Array.Copy(this.array, 0, newArray, 0, length);
			newArray[length] = value;
			this.array = newArray;
		}

		/// <summary>
		/// Appends the items in the collection's own order; value.CopyTo must be able to place its
		/// items into an IMethodReference array.
		/// </summary>
		public void AddRange(ICollection value)
		{
			int origLength = this.array.Length;
			IMethodReference[] newArray = new IMethodReference[origLength + value.Count];
			Array.Copy(this.array, 0, newArray, 0, origLength);
			value.CopyTo(newArray, origLength);
			this.array = newArray;
		}

		public void Remove(IMethodReference value)
		{
			// Array.IndexOf matches by Equals, so the first equal reference is removed, which is
			// not necessarily the same instance; nothing happens when none matches.
			int index = Array.IndexOf(this.array, value, 0, this.array.Length);
			if (index >= 0)
			{
				this.RemoveAt(index);
			}
		}

		public void RemoveAt(int index)
		{
			IMethodReference[] newArray = new IMethodReference[this.array.Length - 1];

			Array.Copy(this.array, 0, newArray, 0, index);
			Array.Copy(this.array, index + 1, newArray, index, this.array.Length - index - 1);

			this.array = newArray;
		}

		/// <summary>
		/// Valid positions run from 0 to Count, and inserting at Count appends. For example,
		/// inserting x at 1 into [a, b] copies a, places x, then copies b, giving [a, x, b].
		/// </summary>
		public void Insert(int index, IMethodReference value)
		{
			IMethodReference[] newArray = new IMethodReference[this.array.Length + 1];
			if (index > 0)
			{
				Array.Copy(this.array, 0, newArray, 0, index);
			}

			newArray[index] = value;

			if (this.array.Length - index > 0)
			{
				Array.Copy(this.array, index, newArray, index + 1, this.array.Length - index);
			}

			this.array = newArray;
		}

		public bool Contains(IMethodReference value)
		{
			return Array.IndexOf(this.array, value, 0, this.array.Length) != -1;
		}

		public int IndexOf(IMethodReference value)
		{
			return Array.IndexOf(this.array, value, 0, this.array.Length);
		}

        public IMethodReference this[int index]
		{
			get { return this.array[index]; }
			set { this.array[index] = value; }
		}
	}
}
