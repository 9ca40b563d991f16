/*
 * Stores modules in an array that is replaced rather than grown. Add, AddRange, Insert, Remove,
 * RemoveAt and Clear each allocate a new array and copy into it, so every change costs time
 * proportional to Count. Contains, IndexOf and Remove find elements with Array.IndexOf, which
 * compares using each element's Equals. The class does no locking: IsSynchronized is false and
 * SyncRoot is the collection itself.
 */
namespace Reflector.CodeModel.Memory
{
    using System;
    using System.Collections;

    public class ModuleCollection : IModuleCollection, ICollection, IEnumerable
    {
        /// <summary>
        /// Starts as an empty array rather than null, so Count, enumeration and CopyTo work before
        /// any Add.
        /// </summary>
        private IModule[] array = new IModule[0];

        /// <summary>
        /// Enumerates the array that is current at the time of the call. A later Add, Insert or
        /// Remove installs a new array, so an open enumerator keeps walking the old contents
        /// without failing. Writes through the indexer change the array in place and are seen.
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

        public void CopyTo(IModule[] array, int index)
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
            this.array = new IModule[0];
        }

        public void Add(IModule value)
        {
            int length = this.array.Length;
            IModule[] array = new IModule[length + 1];
            Array.Copy(this.array, 0, array, 0, length);
            array[length] = value;
            this.array = array;
        }

        /// <summary>
        /// Allocates the combined size once and lets the source copy itself in after the existing
        /// items. The field is assigned last, so if the source's CopyTo throws, this collection is
        /// left unchanged.
        /// </summary>
        public void AddRange(ICollection value)
        {
            int length = this.array.Length;
            IModule[] array = new IModule[length + value.Count];
            Array.Copy(this.array, 0, array, 0, length);
            value.CopyTo(array, length);
            this.array = array;
        }

        /// <summary>
        /// Removes only the first equal element. A value that is not present is ignored.
        /// </summary>
        public void Remove(IModule value)
        {
            int index = Array.IndexOf<IModule>(this.array, value, 0, this.array.Length);
            if (index >= 0)
            {
                this.RemoveAt(index);
            }
        }

        /// <summary>
        /// index must be in 0..Count-1. Example: with Count 3 and index 1, element 0 is copied
        /// first, then element 2 moves into slot 1, giving a 2-element array.
        /// </summary>
        public void RemoveAt(int index)
        {
            IModule[] array = new IModule[this.array.Length - 1];
            Array.Copy(this.array, 0, array, 0, index);
            Array.Copy(this.array, index + 1, array, index, (this.array.Length - index) - 1);
            this.array = array;
        }

        /// <summary>
        /// index may equal Count, which appends. Example: with Count 2 and index 2, both elements
        /// are copied, value goes to slot 2, and the tail copy is skipped because 2 - 2 is 0.
        /// </summary>
        public void Insert(int index, IModule value)
        {
            IModule[] array = new IModule[this.array.Length + 1];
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

        public bool Contains(IModule value)
        {
            return (Array.IndexOf<IModule>(this.array, value, 0, this.array.Length) != -1);
        }

        public int IndexOf(IModule value)
        {
            return Array.IndexOf<IModule>(this.array, value, 0, this.array.Length);
        }

        public IModule this[int index]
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
