/*
 * Holds property declarations in a plain array. Every structural change (Add, AddRange, Insert,
 * Remove, RemoveAt, Clear) allocates a new array of the new size and replaces the field, while the
 * indexer setter overwrites in place. Contains, IndexOf and Remove locate items with
 * Array.IndexOf, which calls Equals, so declarations that Equals treats as equal are
 * interchangeable for lookup. The type does no synchronization, and SyncRoot returns the instance.
 */
namespace Reflector.CodeModel.Memory
{
    using System;
    using System.Collections;

    public class PropertyDeclarationCollection : IPropertyDeclarationCollection, ICollection, IEnumerable
    {
        /// <summary>
        /// Starts as an empty array, never null, so Count and enumeration work before the first
        /// Add.
        /// </summary>
        private IPropertyDeclaration[] array = new IPropertyDeclaration[0];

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

        public void CopyTo(IPropertyDeclaration[] array, int index)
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

        /// <summary>
        /// Swaps in a fresh empty array instead of clearing the old one, so an enumerator already
        /// in progress finishes over the previous items.
        /// </summary>
        public void Clear()
        {
            this.array = new IPropertyDeclaration[0];
        }

        public void Add(IPropertyDeclaration value)
        {
            int length = this.array.Length;
            IPropertyDeclaration[] array = new IPropertyDeclaration[length + 1];
            Array.Copy(this.array, 0, array, 0, length);
            array[length] = value;
            this.array = array;
        }

        /// <summary>
        /// One allocation covers old and new items, with the source copied in after the existing
        /// ones. The field changes only after that copy returns.
        /// </summary>
        public void AddRange(ICollection value)
        {
            int length = this.array.Length;
            IPropertyDeclaration[] array = new IPropertyDeclaration[length + value.Count];
            Array.Copy(this.array, 0, array, 0, length);
            value.CopyTo(array, length);
            this.array = array;
        }

        /// <summary>
        /// Only the first match is removed. An absent value is ignored.
        /// </summary>
        public void Remove(IPropertyDeclaration value)
        {
            int index = Array.IndexOf<IPropertyDeclaration>(this.array, value, 0, this.array.Length);
            if (index >= 0)
            {
                this.RemoveAt(index);
            }
        }

        /// <summary>
        /// index must lie in 0..Count-1. Example: with Count 3 and index 2, two head items are
        /// copied and the tail copy moves zero items.
        /// </summary>
        public void RemoveAt(int index)
        {
            IPropertyDeclaration[] array = new IPropertyDeclaration[this.array.Length - 1];
            Array.Copy(this.array, 0, array, 0, index);
            Array.Copy(this.array, index + 1, array, index, (this.array.Length - index) - 1);
            this.array = array;
        }

        /// <summary>
        /// Accepts 0 &lt;= index &lt;= Count. Example: [a, b, c] with index 0 copies no head,
        /// places value in slot 0 and shifts a, b and c to slots 1-3.
        /// </summary>
        public void Insert(int index, IPropertyDeclaration value)
        {
            IPropertyDeclaration[] array = new IPropertyDeclaration[this.array.Length + 1];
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

        public bool Contains(IPropertyDeclaration value)
        {
            return (Array.IndexOf<IPropertyDeclaration>(this.array, value, 0, this.array.Length) != -1);
        }

        public int IndexOf(IPropertyDeclaration value)
        {
            return Array.IndexOf<IPropertyDeclaration>(this.array, value, 0, this.array.Length);
        }

        public IPropertyDeclaration this[int index]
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
