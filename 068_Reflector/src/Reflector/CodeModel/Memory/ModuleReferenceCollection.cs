/*
 * Keeps module references in a fixed-size array. Each add, insert, remove or clear swaps it for a
 * freshly allocated array one slot longer or shorter, and only the indexer setter writes into the
 * existing array. Membership tests and removal find elements with Array.IndexOf, so they rely on
 * the elements' Equals. No locking is done here: IsSynchronized reports false and SyncRoot hands
 * back the collection itself.
 */
namespace Reflector.CodeModel.Memory
{
    using System;
    using System.Collections;

    public class ModuleReferenceCollection : IModuleReferenceCollection, ICollection, IEnumerable
    {
        /// <summary>
        /// An empty array, never null, so Count is 0 and enumeration yields nothing before the
        /// first Add.
        /// </summary>
        private IModuleReference[] array = new IModuleReference[0];

        /// <summary>
        /// The enumerator is tied to the array held at the time of the call. A later structural
        /// change replaces the field, so that enumerator keeps its old snapshot and never sees the
        /// change.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.array.GetEnumerator();
        }

        public int Count
        {
            get
            {
                return this.array.Length;
            }
        }

        public void CopyTo(Array array, int index)
        {
            Array.Copy(this.array, 0, array, index, this.array.Length);
        }

        public void CopyTo(IModuleReference[] array, int index)
        {
            Array.Copy(this.array, 0, array, index, this.array.Length);
        }

        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public object SyncRoot
        {
            get
            {
                return this;
            }
        }

        public void Clear()
        {
            this.array = new IModuleReference[0];
        }

        /// <summary>
        /// Each call copies every existing element into a new array one slot longer. Building n
        /// items one Add at a time therefore copies about n*n/2 elements in total.
        /// </summary>
        public void Add(IModuleReference value)
        {
            int length = this.array.Length;
            IModuleReference[] array = new IModuleReference[length + 1];
            Array.Copy(this.array, 0, array, 0, length);
            array[length] = value;
            this.array = array;
        }

        /// <summary>
        /// Grows by value.Count in one allocation. Example: 2 existing items and 3 incoming give a
        /// 5-slot array, with the old items at 0-1 and the source copied into 2-4. The field is
        /// replaced only after the copy succeeds.
        /// </summary>
        public void AddRange(ICollection value)
        {
            int length = this.array.Length;
            IModuleReference[] array = new IModuleReference[length + value.Count];
            Array.Copy(this.array, 0, array, 0, length);
            value.CopyTo(array, length);
            this.array = array;
        }

        /// <summary>
        /// Only the first equal element is removed. A missing value leaves the array untouched.
        /// </summary>
        public void Remove(IModuleReference value)
        {
            int index = Array.IndexOf<IModuleReference>(this.array, value, 0, this.array.Length);
            if (index >= 0)
            {
                this.RemoveAt(index);
            }
        }

        /// <summary>
        /// Valid for 0 &lt;= index &lt; Count. The second copy moves the tail left by one. Example:
        /// with Count 4 and index 3, the head copy moves three items and the tail copy moves none.
        /// </summary>
        public void RemoveAt(int index)
        {
            IModuleReference[] array = new IModuleReference[this.array.Length - 1];
            Array.Copy(this.array, 0, array, 0, index);
            Array.Copy(this.array, index + 1, array, index, (this.array.Length - index) - 1);
            this.array = array;
        }

        /// <summary>
        /// Accepts 0 &lt;= index &lt;= Count. The two guarded copies skip an empty head or tail
        /// range. For example, index 0 copies no head and shifts every old item up one slot.
        /// </summary>
        public void Insert(int index, IModuleReference value)
        {
            IModuleReference[] array = new IModuleReference[this.array.Length + 1];
            if (index > 0)
            {
                Array.Copy(this.array, 0, array, 0, index);
            }
            array[index] = value;
            if ((this.array.Length - index) > 0)
            {
                Array.Copy(this.array, index, array, index + 1, this.array.Length - index);
            }
            this.array = array;
        }

        public bool Contains(IModuleReference value)
        {
            return (Array.IndexOf<IModuleReference>(this.array, value, 0, this.array.Length) != -1);
        }

        public int IndexOf(IModuleReference value)
        {
            return Array.IndexOf<IModuleReference>(this.array, value, 0, this.array.Length);
        }

        public IModuleReference this[int index]
        {
            get
            {
                return this.array[index];
            }
            set
            {
                this.array[index] = value;
            }
        }
    }
}
