/*
 * A list of statements backed by an ArrayList, with each member passed straight to it. Changes are
 * made in place, so changing the list during an enumeration makes the ArrayList enumerator throw
 * on its next step. Contains, IndexOf and Remove match elements by Equals.
 */
using System.Collections;

namespace Reflector.CodeModel.Memory
{
	public class StatementCollection : IStatementCollection
	{
		#region ICollection Members

		/// <summary>
		/// Starts with zero capacity and grows as the ArrayList decides, not one slot per add.
		/// </summary>
		private ArrayList		list = new ArrayList(0);

		public IEnumerator GetEnumerator()
		{
			return this.list.GetEnumerator();
		}

		#endregion

		#region IList Members

		public int Count
		{
			get { return this.list.Count; }
		}

		public void CopyTo(System.Array array, int index)
		{
			this.list.CopyTo(array, index);
		}

		public void CopyTo(IStatement[] array, int index)
		{
			this.list.CopyTo(array, index);
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return this; }
		}

		public void Clear()
		{
			this.list.Clear();
		}

		public void Add(IStatement value)
		{
			this.list.Add(value);
		}

		public void AddRange(ICollection value)
		{
			this.list.AddRange(value);
		}

		public void Remove(IStatement value)
		{
			// Removes only the first equal statement; a missing value is ignored.
			this.list.Remove(value);
		}

		public void RemoveAt(int index)
		{
			this.list.RemoveAt(index);
		}

		public void Insert(int index, IStatement value)
		{
			this.list.Insert(index, value);
		}

		public bool Contains(IStatement value)
		{
			return this.list.Contains(value);
		}

		public int IndexOf(IStatement value)
		{
			return this.list.IndexOf(value);
		}

		public IStatement this[int index]
		{
			// The cast holds because every public way in accepts IStatement, although AddRange
			// accepts any ICollection without checking its elements.
			get { return (IStatement) this.list[index]; }
			set { this.list[index] = value; }
		}

		#endregion
	}
}
