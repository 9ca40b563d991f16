/*
 * Array-backed list of variable declarations in which each Add, AddRange, Insert, RemoveAt or
 * Clear replaces the array with a new one sized exactly to the result. Count is the array length,
 * and appending n items one by one copies on the order of n² elements in total. Contains, IndexOf
 * and Remove find items by Equals through Array.IndexOf. Because VariableDeclaration.Equals
 * compares identifier, name, type and pinned flag, a different instance with the same values
 * counts as a match. An enumerator keeps walking the array that was current when it was made.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class VariableDeclarationCollection : IVariableDeclarationCollection
	{
		[NonSerialized()]
		private IVariableDeclaration[] array = new IVariableDeclaration[0];

		#region IVariableDeclarationCollection Members

		public System.Collections.IEnumerator GetEnumerator()
		{
			return this.array.GetEnumerator();
		}

		public int Count
		{
			get { return this.array.Length; }
		}

		public void CopyTo(Array array, int index)
		{
			Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public void CopyTo(IVariableDeclaration[] array, int index)
		{
			Array.Copy(this.array, 0, array, index, this.array.Length);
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
			this.array = new IVariableDeclaration[0];
		}

		public void Add(IVariableDeclaration value)
		{
			int length = this.array.Length;
			IVariableDeclaration[] tmp = new IVariableDeclaration[length + 1];
			Array.Copy(this.array, 0, tmp, 0, length);
			tmp[length] = value;
			this.array = tmp;
		}

		public void AddRange(System.Collections.ICollection value)
		{
			int length = this.array.Length;
			IVariableDeclaration[] tmp = new IVariableDeclaration[length + value.Count];
			Array.Copy(this.array, 0, tmp, 0, length);
			// The source items fill the tail of the new array. A failing CopyTo throws before the
			// field is reassigned, so the collection keeps its old contents.
			value.CopyTo(tmp, length);
			this.array = tmp;
		}

		public void Remove(IVariableDeclaration value)
		{
			// Only the first element equal to the value is removed; no match means no change.
			int index = Array.IndexOf(this.array, value, 0, this.array.Length);
			if (index >= 0)
			{
				this.RemoveAt(index);
			}
		}

		public void RemoveAt(int index)
		{
			// The index must be within 0 to Count-1, or the copy throws and nothing changes. On an
			// empty collection the negative-length allocation throws.
			IVariableDeclaration[] tmp = new IVariableDeclaration[this.array.Length - 1];
			Array.Copy(this.array, 0, tmp, 0, index);
			Array.Copy(this.array, index + 1, tmp, index, this.array.Length - index - 1);
			this.array = tmp;
		}

		public void Insert(int index, IVariableDeclaration value)
		{
			// The index runs from 0 to Count. Example: Count 4 and index 0 put the value first and
			// shift all four old items up by one.
			IVariableDeclaration[] tmp = new IVariableDeclaration[this.array.Length + 1];
			if (index > 0)
			{
				Array.Copy(this.array, 0, tmp, 0, index);
			}
			tmp[index] = value;
			if (this.array.Length - index > 0)
			{
				Array.Copy(this.array, index, tmp, index + 1, this.array.Length - index);
			}
			this.array = tmp;
		}

		public bool Contains(IVariableDeclaration value)
		{
			return (Array.IndexOf(this.array, value, 0, this.array.Length) != -1);
		}

		public int IndexOf(IVariableDeclaration value)
		{
			return Array.IndexOf(this.array, value, 0, this.array.Length);
		}

		/// <summary>
		/// The setter overwrites one slot in the current array, with no reallocation.
		/// </summary>
		public IVariableDeclaration this[int index]
		{
			get { return this.array[index];  }
			set { this.array[index] = value;  }
		}
		
		#endregion
	}
}
