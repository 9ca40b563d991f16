/*
 * A growable list of query clauses kept in a plain array that is reallocated to the exact size on
 * each add, insert, remove or clear. Because these replace the array rather than change it, an
 * enumerator taken earlier keeps walking the old contents; only the indexer setter writes in
 * place. Lookups go through Array.IndexOf, which matches elements by Equals, so clauses that
 * compare by content are found by content.
 */
using System.Collections;

namespace Reflector.CodeModel.Memory
{
	public class QueryClauseCollection : IQueryClauseCollection
	{
		#region ICollection Members

		/// <summary>
		/// Starts empty rather than null, so Count and enumeration work before any add.
		/// </summary>
		private IQueryClause[] array = new IQueryClause[0];

		public IEnumerator GetEnumerator()
		{
			return this.array.GetEnumerator();
		}

		#endregion

		#region IList Members

		public int Count
		{
			get { return this.array.Length; }
		}

		public void CopyTo(System.Array array, int index)
		{
			System.Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public void CopyTo(IQueryClause[] array, int index)
		{
			System.Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			// The collection itself serves as the lock object; nothing in this class takes the
			// lock.
			get { return this; }
		}

		public void Clear()
		{
			this.array = new IQueryClause[0];
		}

		/// <summary>
		/// Every add copies all existing elements, so n adds cost O(n squared) in total.
		/// </summary>
		public void Add(IQueryClause value)
		{
			int length = this.array.Length;
			IQueryClause[] array = new IQueryClause[length + 1];
			System.Array.Copy(this.array, 0, array, 0, length);

			array[length] = value;
			this.array = array;
		}

		public void AddRange(ICollection value)
		{
			int length = this.array.Length;
			IQueryClause[] array = new IQueryClause[length + value.Count];
			System.Array.Copy(this.array, 0, array, 0, length);
			// The source's elements must fit the clause array type, or CopyTo throws.
			value.CopyTo(array, length);

			this.array = array;
		}

		public void Remove(IQueryClause value)
		{
			// Only the first element that compares equal is removed; a value that is not found
			// leaves the list unchanged.
			int index = System.Array.IndexOf(this.array, value, 0, this.array.Length);
			if (index >= 0)
				this.RemoveAt(index);
		}

		/// <summary>
		/// Requires 0 &lt;= index &lt; Count. For example, removing index 1 from [a, b, c] copies
		/// a, then c, giving [a, c].
		/// </summary>
		public void RemoveAt(int index)
		{
			IQueryClause[] array = new IQueryClause[this.array.Length - 1];
			System.Array.Copy(this.array, 0, array, 0, index);
			System.Array.Copy(this.array, index + 1, array, index, this.array.Length - index - 1);
			this.array = array;
		}

		public void Insert(int index, IQueryClause value)
		{
			// Index may equal Count to append. For example, inserting x at 1 into [a, b, c] copies
			// a, places x, then shifts b and c up, giving [a, x, b, c].
			IQueryClause[] array = new IQueryClause[this.array.Length + 1];
			if (index > 0)
				System.Array.Copy(this.array, 0, array, 0, index);
			
			array[index] = value;
			
			if (this.array.Length - index > 0)
				System.Array.Copy(this.array, index, array, index + 1, this.array.Length - index);

			this.array = array;
		}

		public bool Contains(IQueryClause value)
		{
			return System.Array.IndexOf(this.array, value, 0, this.array.Length) != -1;
		}

		public int IndexOf(IQueryClause value)
		{
			return System.Array.IndexOf(this.array, value, 0, this.array.Length);
		}

		public IQueryClause this[int index]
		{
			get { return this.array[index]; }
			set { this.array[index] = value; }
		}

		#endregion
	}
}
