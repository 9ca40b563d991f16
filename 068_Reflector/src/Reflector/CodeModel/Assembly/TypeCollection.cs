/*
 * Wraps an array of types as a read-only ITypeCollection: count, lookups, enumeration and copying
 * go to the array, while every structural edit throws NotSupportedException. A null array behaves
 * as an empty collection, and the shared Empty instance is built that way.
 */
namespace Reflector.CodeModel.Assembly
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    internal class TypeCollection : ITypeCollection
    {
        /// <summary>
        /// Single shared instance over a null array; TypeDeclaration.GenericArguments hands it out
        /// instead of allocating when no generic parameters exist.
        /// </summary>
        private static readonly ITypeCollection empty = new TypeCollection(null);
        private IType[] array;

        public TypeCollection(IType[] array)
        {
            // Stores the caller's array without copying, so writes through the indexer land in
            // that same array.
            this.array = array;
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return array == null ? EmptyEnumerator.Empty : array.GetEnumerator();
        }

        public void Clear()
        {
			throw new NotSupportedException();
        }

        public void Add(IType value)
        {
			throw new NotSupportedException();
        }

        public void AddRange(System.Collections.ICollection value)
        {
			throw new NotSupportedException();
        }

        public void Remove(IType value)
        {
			throw new NotSupportedException();
        }

        public void Insert(int index, IType value)
        {
			throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
			throw new NotSupportedException();
        }

        public bool Contains(IType value)
        {
            // Array.IndexOf compares elements with Equals, so a match follows the overridden
            // Equals of the types rather than reference identity.
            return array == null ? false : Array.IndexOf(array, value, 0, array.Length) != -1;
        }

        public int IndexOf(IType value)
        {
            return array == null ? -1 : Array.IndexOf(array, value, 0, array.Length);
        }

        public int Count
        {
            get { return array == null ? 0 : array.Length; }
        }

        public IType this[int index]
        {
            get { return array[index]; }
            set { array[index] = value; }
        }

        public bool IsSynchronized
        {
            get { return array == null ? false : array.IsSynchronized; }
        }

        public object SyncRoot
        {
            get { return array == null ? null : array.SyncRoot; }
        }

        public void CopyTo(Array array, int index)
        {
            if (this.array != null) this.array.CopyTo(array, index);
        }

        public static ITypeCollection Empty
        {
            get { return empty; }
        }
    }
}
