/*
 * Represents an array type as a read-only pair of an element type and a list of dimensions. Both
 * constructors store a missing or empty dimension array as a null field, and the Dimensions getter
 * replaces that null with one shared empty collection, so callers get a collection with Count 0
 * instead of null. The nested collection keeps a reference to the given array without copying it,
 * and every mutating member throws NotSupportedException. Equality, ordering and text are handed
 * to the Equality helper, while hashing uses only the element type.
 */
namespace Reflector.CodeModel.Assembly {
    using Reflector.CodeModel;
    using System;
    using System.Collections;

    internal class ArrayType : IArrayType {
        private class ArrayDimensionCollection : IArrayDimensionCollection {
            /// <summary>
            /// Shared instance over a null array. Every member below treats null as zero
            /// dimensions, so this one instance serves every dimensionless array type.
            /// </summary>
            private static readonly IArrayDimensionCollection empty = new ArrayDimensionCollection(null);
            public static IArrayDimensionCollection Empty {
                get {
                    return ArrayDimensionCollection.empty;
                }
            }
            /// <summary>
            /// May be null. When it is, enumeration, Count and SyncRoot act as for an empty array,
            /// and CopyTo copies nothing.
            /// </summary>
            private IArrayDimension[] array;

            public ArrayDimensionCollection(IArrayDimension[] array) {
                this.array = array;
            }
            public IEnumerator GetEnumerator() {
                if (this.array != null) {
                    return this.array.GetEnumerator();
                }
                return EmptyEnumerator.Empty;
            }
            public void Clear() {
                throw new NotSupportedException();
            }
            public void Add(IArrayDimension value) {
                throw new NotSupportedException();
            }
            public void AddRange(ICollection value) {
                throw new NotSupportedException();
            }
            public void Remove(IArrayDimension value) {
                throw new NotSupportedException();
            }
            public void Insert(int index, IArrayDimension value) {
                throw new NotSupportedException();
            }
            public void RemoveAt(int index) {
                throw new NotSupportedException();
            }
            /// <summary>
            /// Lookups are not supported either, so a caller has to enumerate or index to search.
            /// </summary>
            public bool Contains(IArrayDimension value) {
                throw new NotSupportedException();
            }
            public int IndexOf(IArrayDimension value) {
                throw new NotSupportedException();
            }
            public IArrayDimension this[int index] {
                get {
                    // Indexes the wrapped array directly. On the Empty instance the array is null,
                    // so any index raises NullReferenceException.
                    return this.array[index];
                }
                set {
                    throw new NotSupportedException();
                }
            }
            public int Count {
                get {
                    if (this.array != null) {
                        return this.array.Length;
                    }
                    return 0;
                }
            }
            public bool IsSynchronized {
                get {
                    // Reports false for the empty instance instead of touching the null array.
                    return this.array != null && this.array.IsSynchronized;
                }
            }
            public object SyncRoot {
                get {
                    if (this.array != null) {
                        return this.array.SyncRoot;
                    }
                    return null;
                }
            }
            public void CopyTo(Array array, int index) {
                if (this.array != null) {
                    this.array.CopyTo(array, index);
                }
            }
        }
        private IType elementType;
        private IArrayDimensionCollection dimensions;

        /// <summary>
        /// The single-argument form leaves dimensions null, so Dimensions reports the shared empty
        /// collection.
        /// </summary>
        public ArrayType(IType elementType) {
            this.elementType = elementType;
            this.dimensions = null;
        }

        public ArrayType(IType elementType, IArrayDimension[] dimensions) {
            this.elementType = elementType;
            // An empty array is stored as null too, so zero dimensions look the same whichever
            // constructor was used. For example, new IArrayDimension[0] gives Dimensions.Count of
            // 0 through Empty.
            if (dimensions == null || dimensions.Length == 0) {
                this.dimensions = null;
                return;
            }
            this.dimensions = new ArrayDimensionCollection(dimensions);
        }

        public IType ElementType {
            get {
                return this.elementType;
            }
            set {
                throw new NotSupportedException();
            }
        }

        public IArrayDimensionCollection Dimensions {
            get {
                if (this.dimensions != null) {
                    return this.dimensions;
                }
                return ArrayDimensionCollection.Empty;
            }
        }

        /// <summary>
        /// Hashes only the element type, so arrays of the same element type but different
        /// dimensions get the same hash code.
        /// </summary>
        public override int GetHashCode() {
            return this.ElementType.GetHashCode();
        }

        /// <summary>
        /// Reference identity returns early. Otherwise any IType, not only an IArrayType, is passed
        /// to Equality.TypeEquals.
        /// </summary>
        public override bool Equals(object obj) {
            if (this == obj) {
                return true;
            }
            IType type = obj as IType;
            return type != null && Equality.TypeEquals(this, type);
        }

        /// <summary>
        /// Anything that is not an IArrayType, including null, gives -1, which places this before
        /// obj.
        /// </summary>
        public int CompareTo(object obj) {
            IArrayType type = obj as IArrayType;
            if (type != null) {
                return Equality.ArrayTypeCompareTo(this, type);
            }
            return -1;
        }

        public override string ToString() {
            return Equality.ArrayTypeToString(this);
        }
    }
}
