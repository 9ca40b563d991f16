/*
 * Represents an array type as an element type plus an optional, read-only list of dimensions. Both
 * constructors store null when no dimensions are given, and the Dimensions property then hands out
 * a shared empty collection, so callers never receive null. Equality, ordering and text form are
 * handed to the Equality helpers, while the hash uses only the element type. The nested collection
 * supports count, indexing, enumeration and copying over the wrapped array, and throws
 * NotSupportedException for every change and for lookup by value.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Reflector.CodeModel.Assembly
{
	internal class ArrayType : IArrayType, IType, IComparable
	{
		private IType elementType;
		private IArrayDimensionCollection dimensions;

		public ArrayType(IType elementType)
		{
			this.elementType = elementType;
			this.dimensions = null;
		}

		public ArrayType(IType elementType, IArrayDimension[] dimensions)
		{
			this.elementType = elementType;
			// An empty array is normalized to null just like a missing one, so a type with no
			// dimensions looks the same through Dimensions whichever constructor built it.
			if (dimensions == null || dimensions.Length == 0)
			{
				this.dimensions = null;
			}
			else
			{
				this.dimensions = new ArrayDimensionCollection(dimensions);
			}
		}

		/// <summary>
		/// Only the element type feeds the hash, so two arrays of the same element type but
		/// different dimensions get the same hash code.
		/// </summary>
		public override int GetHashCode()
		{
			return this.ElementType.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// Reference identity short-circuits; any other IType goes to Equality.TypeEquals, so
			// the comparison is not limited to ArrayType instances.
			if (this == obj) 
				return true;

			IType type = obj as IType;
			if (type != null) 
				return Equality.TypeEquals(this, type);

			return false;
		}

		public int CompareTo(object obj)
		{
			IArrayType arrayType = obj as IArrayType;
			if (arrayType != null) 
				return Equality.ArrayTypeCompareTo(this, arrayType);

			// This instance sorts before anything that is not an IArrayType, including null.
			return -1;
		}

		public override string ToString()
		{
			return Equality.ArrayTypeToString(this);
		}

		#region IArrayType Members

		public IType ElementType
		{
			get	{ return this.elementType; }
			// The element type is fixed at construction; the setter always throws.
			set { throw new NotSupportedException(); }
		}

		public IArrayDimensionCollection Dimensions
		{
			get
			{
				if (this.dimensions != null)
					return this.dimensions;

				return ArrayDimensionCollection.Empty;
			}
		}

		private class ArrayDimensionCollection : IArrayDimensionCollection
		{
			/// <summary>
			/// Shared empty instance wraps a null array; Count, enumeration, copying and the sync
			/// members each check for null, so it reports zero items and enumerates nothing.
			/// </summary>
			private static readonly IArrayDimensionCollection empty = new ArrayDimensionCollection(null);
			private IArrayDimension[] array;
			public ArrayDimensionCollection(IArrayDimension[] array)
			{
				this.array = array;
			}

			public IEnumerator GetEnumerator()
			{
				if (this.array != null)
					return this.array.GetEnumerator();

				return EmptyEnumerator.Empty;
			}

			public void Clear()
			{
				throw new NotSupportedException();
			}

			public void Add(IArrayDimension value)
			{
				throw new NotSupportedException();
			}

			public void AddRange(ICollection value)
			{
				throw new NotSupportedException();
			}

			public void Remove(IArrayDimension value)
			{
				throw new NotSupportedException();
			}

			public void Insert(int index, IArrayDimension value)
			{
				throw new NotSupportedException();
			}

			public void RemoveAt(int index)
			{
				throw new NotSupportedException();
			}

			public bool Contains(IArrayDimension value)
			{
				throw new NotSupportedException();
			}

			public int IndexOf(IArrayDimension value)
			{
				throw new NotSupportedException();
			}

			public int Count
			{
				get	
				{ 
					if (this.array != null)
						return this.array.Length;

					return 0;
				}
			}

			public IArrayDimension this[int index]
			{
				// Reads straight from the wrapped array, so callers should check Count first,
				// since the empty collection holds no array.
				get { return this.array[index]; }
				set { throw new NotSupportedException(); }
			}

			public bool IsSynchronized
			{
				get
				{
					if (this.array != null)
						return this.array.IsSynchronized;

					return false;
				}
			}

			public object SyncRoot
			{
				get
				{
					if (this.array != null)
						return this.array.SyncRoot;

					// With no wrapped array there is no object to lock on, so null is returned.
					return null;
				}
			}

			public void CopyTo(Array array, int index)
			{
				// Copying from the empty collection leaves the target untouched.
				if (this.array != null)
					this.array.CopyTo(array, index);
			}

			public static IArrayDimensionCollection Empty
			{
				get { return empty; }
			}
		}
		#endregion
	}
}
