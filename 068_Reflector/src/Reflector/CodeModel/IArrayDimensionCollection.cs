/*
 * Mutable indexed list of array dimensions with insert, removal, search and indexed replacement.
 */
using System.Collections;

namespace Reflector.CodeModel
{
	public interface IArrayDimensionCollection : ICollection, IEnumerable
	{
		void Clear();

		void Add(IArrayDimension value);
		/// <summary>
		/// Untyped ICollection argument, so element types are not checked at compile time.
		/// </summary>
		void AddRange(ICollection value);
		void Remove(IArrayDimension value);
		void Insert(int index, IArrayDimension value);
		void RemoveAt(int index);

		bool Contains(IArrayDimension value);
		int IndexOf(IArrayDimension value);

        IArrayDimension this[int index] { get; set; }
	}
}
