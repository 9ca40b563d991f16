/*
 * Holds parameter declarations in order, as used for PropertyDeclaration.Parameters, in an array
 * that is never resized in place. Add, AddRange, Insert, Remove, RemoveAt and Clear each build a
 * new array and swap it in. Searches use Array.IndexOf and so depend on each element's Equals.
 * Nothing is locked, and SyncRoot is this object.
 */
namespace Reflector.CodeModel.Memory
{
    using System;
    using System.Collections;

    public class ParameterDeclarationCollection : IParameterDeclarationCollection, ICollection, IEnumerable
    {
        private IParameterDeclaration[] array = new IParameterDeclaration[0];

        /// <summary>
        /// The enumerator is bound to the array held when it is requested. A later Add or Remove is
        /// not seen and does not invalidate it.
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

        /// <summary>
        /// Copies every element starting at index. The target must have room for Count items from
        /// that position.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            Array.Copy(this.array, 0, array, index, this.array.Length);
        }

        public void CopyTo(IParameterDeclaration[] array, int index)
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
            this.array = new IParameterDeclaration[0];
        }

        /// <summary>
        /// Each call allocates Count + 1 slots and copies everything, so adding n items one at a
        /// time copies about n*n/2 elements.
        /// </summary>
        public void Add(IParameterDeclaration value)
        {
            int length = this.array.Length;
            IParameterDeclaration[] array = new IParameterDeclaration[length + 1];
            Array.Copy(this.array, 0, array, 0, length);
            array[length] = value;
            this.array = array;
        }

        /// <summary>
        /// The new array is sized to hold both sets before the source copies itself in. If that
        /// copy fails, the field still holds the old array.
        /// </summary>
        public void AddRange(ICollection value)
        {
            int length = this.array.Length;
            IParameterDeclaration[] array = new IParameterDeclaration[length + value.Count];
            Array.Copy(this.array, 0, array, 0, length);
            value.CopyTo(array, length);
            this.array = array;
        }

        /// <summary>
        /// Removes only the first element equal to value. Nothing happens when none matches.
        /// </summary>
        public void Remove(IParameterDeclaration value)
        {
            int index = Array.IndexOf<IParameterDeclaration>(this.array, value, 0, this.array.Length);
            if (index >= 0)
            {
                this.RemoveAt(index);
            }
        }

        /// <summary>
        /// Example: items [a, b, c] with index 0 copy nothing from the head, then copy b and c into
        /// slots 0 and 1. An index outside 0..Count-1 throws.
        /// </summary>
        public void RemoveAt(int index)
        {
            IParameterDeclaration[] array = new IParameterDeclaration[this.array.Length - 1];
            Array.Copy(this.array, 0, array, 0, index);
            Array.Copy(this.array, index + 1, array, index, (this.array.Length - index) - 1);
            this.array = array;
        }

        /// <summary>
        /// Example: [a, b] with index 1 gives [a, value, b]. index may equal Count, which appends.
        /// </summary>
        public void Insert(int index, IParameterDeclaration value)
        {
            IParameterDeclaration[] array = new IParameterDeclaration[this.array.Length + 1];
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

        public bool Contains(IParameterDeclaration value)
        {
            return (Array.IndexOf<IParameterDeclaration>(this.array, value, 0, this.array.Length) != -1);
        }

        public int IndexOf(IParameterDeclaration value)
        {
            return Array.IndexOf<IParameterDeclaration>(this.array, value, 0, this.array.Length);
        }

        public IParameterDeclaration this[int index]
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
