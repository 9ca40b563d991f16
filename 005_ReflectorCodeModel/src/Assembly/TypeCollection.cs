/*
 * Presents an array of types as a read-only collection in which a null array behaves as empty:
 * Count is 0, Contains is false, IndexOf is -1 and enumeration yields nothing.
 */
using System;
using System.Collections;

namespace Reflector.CodeModel.Assembly
{
	internal class TypeCollection : ITypeCollection
	{
		/// <summary>
		/// Shared instance over a null array, so every caller asking for an empty list gets this
		/// same object.
		/// </summary>
		static readonly ITypeCollection empty = new TypeCollection(null);
        public static ITypeCollection Empty { get { return empty; } }
		private IType[] array;
		public TypeCollection(IType[] array)
		{
			this.array = array;
		}

		public IEnumerator GetEnumerator()
		{
			if (array == null) return EmptyEnumerator.Empty;
			return array.GetEnumerator();
		}

		/// <summary>
		/// Every add, insert, remove and clear throws NotSupportedException, so the contents stay
		/// those of the array given at construction.
		/// </summary>
		public void Clear()
		{
			throw new NotSupportedException();
		}

		public void Add(IType value)
		{
			throw new NotSupportedException();
		}

		public void AddRange(ICollection value)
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
			if (array == null) return false;
			// Array.IndexOf matches by Equals, so a type that compares equal counts as present.
			return Array.IndexOf(array, value, 0, array.Length) != -1;
		}

		public int IndexOf(IType value)
		{
			if (array == null) return -1;
			return Array.IndexOf(array, value, 0, array.Length);
		}

		public int Count
		{
			get
			{
				return array == null ? 0 : array.Length;
			}
		}

		public IType this[int index]
		{
			get
			{
				return array[index];
			}
			set
			{
				array[index] = value;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return array != null && array.IsSynchronized;
			}
		}

		public object SyncRoot
		{
			get
			{
				return array == null ? null : array.SyncRoot;
			}
		}

		public void CopyTo(Array array, int index)
		{
			if (this.array != null)
			{
				this.array.CopyTo(array, index);
			}
		}
	}
}
