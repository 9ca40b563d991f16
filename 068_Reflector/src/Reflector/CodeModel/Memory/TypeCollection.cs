/*
 * An ordered list of IType values backed by an array that is replaced on every add, insert, remove
 * or clear. Each change allocates a new array one element larger or smaller, or empty, and copies
 * the kept items across. Count is therefore always the array length, with no spare capacity.
 */
using System;
using System.Collections;

namespace Reflector.CodeModel.Memory
{
	public class TypeCollection : ITypeCollection
    {
        private IType[] array = new IType[0];

        public IEnumerator GetEnumerator()
        {
            // The enumerator holds the array current at the call, so adds, inserts and removes
            // made during enumeration are not seen by it.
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

		public void CopyTo(IType[] array, int index)
		{
			Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            // The collection itself is the lock object, and IsSynchronized reports false.
            get { return this; }
        }

        public void Clear()
        {
            this.array = new IType[0];
        }

        public void Add(IType value)
        {
            int arrayLength = this.array.Length;
            IType[] copyArray = new IType[arrayLength + 1];
			Array.Copy(this.array, 0, copyArray, 0, arrayLength);
            copyArray[arrayLength] = value;
            this.array = copyArray;
        }

        public void AddRange(ICollection value)
        {
            int arrayLength = this.array.Length;
            // The new items are written into the tail through ICollection.CopyTo, so value must be
            // non-null and its items must fit in an IType array.
            IType[] copyArray = new IType[arrayLength + value.Count];
			Array.Copy(this.array, 0, copyArray, 0, arrayLength);
            value.CopyTo(copyArray, arrayLength);
            this.array = copyArray;
        }

        public void Remove(IType value)
        {
            // Only the first match is removed; Array.IndexOf compares with Equals, so an equal but
            // distinct instance also matches.
            int index = Array.IndexOf(this.array, value, 0, this.array.Length);
            if (index >= 0)
                this.RemoveAt(index);
        }
        
        public void RemoveAt(int index)
        {
            // index must be in range; for example, removing index 1 from three items copies item
            // 0, then copies item 2 into position 1.
            IType[] copyArray = new IType[this.array.Length - 1];
            Array.Copy(this.array, 0, copyArray, 0, index);
            Array.Copy(this.array, index + 1, copyArray, index, this.array.Length - index - 1);
            this.array = copyArray;
        }

        public void Insert(int index, IType value)
        {
            IType[] copyArray = new IType[this.array.Length + 1];
            // index may be 0 through Count, and index equal to Count appends; the guards skip
            // copies of zero length.
            if (index > 0) 
				Array.Copy(this.array, 0, copyArray, 0, index);
            copyArray[index] = value;
            if (this.array.Length - index > 0)
				Array.Copy(this.array, index, copyArray, index + 1, this.array.Length - index);
            this.array = copyArray;
        }

        public bool Contains(IType value)
        {
			return (Array.IndexOf(this.array, value, 0, this.array.Length) != -1);
        }

        public int IndexOf(IType value)
        {
            return Array.IndexOf(this.array, value, 0, this.array.Length);
        }

        public IType this[int index]
        {
            get { return this.array[index]; }
            set { this.array[index] = value; }
        }
    }
}
