/*
 * Read-only view over an array of custom attributes, where a null array acts as an empty
 * collection for counting, searching, enumeration and copying. Add, AddRange, Insert, Remove and
 * RemoveAt throw NotSupportedException. Only Clear and the indexer setter change state.
 */
using System;
using System.Reflection;
using System.Collections;
using Reflector.CodeModel;
namespace Reflector.CodeModel.Assembly
{
	internal class CustomAttributeCollection : ICustomAttributeCollection
	{
		/// <summary>
		/// Shared instance holding null, so every query on it reports no items.
		/// </summary>
		private static readonly ICustomAttributeCollection empty = new CustomAttributeCollection(null);

		private ICustomAttribute[] array;

		public CustomAttributeCollection(ICustomAttribute[] array)
		{
			this.array = array;
		}

		public IEnumerator GetEnumerator()
		{
			if (array == null)
				return EmptyEnumerator.Empty;

			return array.GetEnumerator();
		}

		public void Clear()
		{
			// Drops the array rather than emptying it, so Count becomes 0.
			this.array = null;
		}

		public void Add(ICustomAttribute value)
		{
			throw new NotSupportedException();
		}

		public void AddRange(ICollection value)
		{
			throw new NotSupportedException();
		}

		public void Remove(ICustomAttribute value)
		{
			throw new NotSupportedException();
		}

		public void Insert(int index, ICustomAttribute value)
		{
			throw new NotSupportedException();
		}

		public void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		public bool Contains(ICustomAttribute value)
		{
			if (this.array == null)
				return false;

			// Array.IndexOf compares with Equals, so a match follows the attribute type's
			// equality.
			return Array.IndexOf(this.array, value, 0, this.array.Length) != -1;
		}

		public int IndexOf(ICustomAttribute value)
		{
			if (this.array == null)
				return -1;

			return Array.IndexOf(this.array, value, 0, this.array.Length);
		}

		public int Count
		{
			get { return (this.array == null) ? 0 : this.array.Length; }
		}

		public ICustomAttribute this[int index]
		{
			get { return this.array[index]; }
			// Writes into the array given to the constructor, so holders of that array see the
			// change.
			set { this.array[index] = (ICustomAttribute)value; }
		}

		public bool IsSynchronized
		{
			get { return (this.array == null) ? false : this.array.IsSynchronized; }
		}

		public object SyncRoot
		{
			get { return (this.array == null) ? null : this.array.SyncRoot; }
		}

		public void CopyTo(Array array, int index)
		{
			if (this.array != null)
				this.array.CopyTo(array, index);
		}

		public static ICustomAttributeCollection Empty
		{
			get { return empty; }
		}
	}
}
