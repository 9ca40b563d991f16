using System.Collections.Generic;

namespace ZalriLio.SQLDataCompare.Engine
{
	/// <summary>
	/// This is a 'Sparse Matrix' in the same way that a sparse array is, 
	/// see http://en.wikipedia.org/wiki/Sparse_array for a description
	/// In this case, our sparse matrix stores dependencies
	/// given a key (e.g. Table ID) we can leverage a hashtable to keep a map of
	/// all the objects that it depends on (children)
	/// It is also necessary to maintain a list of keys, so that we can 
	/// iterate through the hashtable
	/// </summary>
	internal sealed class SparseMatrix
	{
		private readonly Dictionary<int, HashSet<int>> m_Matrix = new Dictionary<int, HashSet<int>>();
		private readonly List<ulong> m_List = new List<ulong>();

		/// <summary>
		/// Returns an ICollection of objects that depend on item parent
		/// </summary>
		/// <param name="parent"></param>
		/// <returns></returns>
		internal HashSet<int> GetDependents(int parent)
		{
			// Returns null, not an empty set, when parent has no entry, so callers must check for
			// null.
			m_Matrix.TryGetValue(parent, out var dependencySet);
			return dependencySet;
		}

		/// <summary>
		/// Packs parent into the high 32 bits and child into the low 32 bits, so parent 1 and child
		/// 2 give 0x0000000100000002. The (uint) cast stops a negative child from sign-extending
		/// over the parent bits.
		/// </summary>
		private static ulong MakeKey(int parent, int child)
		{
			// hash function is very simplistic, but it relies on using ints,
			// which is fine in our case
			return ((ulong)parent << 32) | (uint)child;
		}

		/// <summary>
		/// Adds a 'parent-dependecy' to our matrix
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="child"></param>
		internal void AddDependency(int parent, int child)
		{
			var dependencySet = GetDependents(parent);
			if (dependencySet == null)
			{
				dependencySet = new HashSet<int>();
				// Only reached when no set exists yet, because Dictionary.Add throws on a
				// duplicate key.
				m_Matrix.Add(parent, dependencySet);
			}

			var key = MakeKey(parent, child);
			dependencySet.Add(child);
			// Every call is recorded, duplicates included, while the set keeps each child only
			// once. Count can therefore exceed the number of distinct pairs.
			m_List.Add(key);
		}

		/// <summary>
		/// Returns the number of 'parent-child' dependencies stored
		/// </summary>
		internal int Count => m_List.Count;

		/// <summary>
		/// Returns the 'parent' and 'child' at the specified index
		/// </summary>
		/// <param name="index"></param>
		/// <param name="parent"></param>
		/// <param name="child"></param>
		internal void GetAt(int index, ref int parent, ref int child)
		{
			// An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
			var key = m_List[index];
			// Casting back to int restores negative values exactly, undoing MakeKey.
			parent = (int)((key & 0xFFFFFFFF00000000UL) >> 32);
			child = (int)(key & 0xFFFFFFFFUL);
		}

		/// <summary>
		/// Checks whether parent depends on child
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="child"></param>
		/// <returns>true if 'parent' is dependant on 'child', false otherwise</returns>
		internal bool IsDependant(int parent, int child)
		{
			var dependents = GetDependents(parent);
			return dependents != null && dependents.Contains(child);
		}
	}
}
