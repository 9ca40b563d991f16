/*
 * Stores catch clauses in an array that Add, AddRange, Insert, Remove, RemoveAt and Clear replace
 * instead of resizing, so each change costs a full copy. Because GetEnumerator walks the array
 * present when it is called, an enumeration in progress keeps seeing the old elements after such a
 * change, though the indexer setter writes into the current array in place. Lookups go through
 * Array.IndexOf, which matches by Equals, so a structurally equal clause counts as present.
 */
using System;
using System.Collections;
namespace Reflector.CodeModel.Memory {
	public class CatchClauseCollection : ICatchClauseCollection {
		private ICatchClause[] array = new ICatchClause[0];

		public IEnumerator GetEnumerator() {
			return array.GetEnumerator();
		}

		public int Count {
			get { return this.array.Length; }
		}

		public void CopyTo(Array array, int index) {
			Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public void CopyTo(ICatchClause[] array, int index) {
			Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		/// <summary>
		/// No locking is done; callers that lock share SyncRoot, which is the collection itself.
		/// </summary>
		public bool IsSynchronized {
			get { return false; }
		}

		public object SyncRoot {
			get { return this; }
		}

		public void Clear() {
			this.array = new ICatchClause[0];
		}

		public void Add(ICatchClause value) {
			int num = this.array.Length;
			ICatchClause[] destinationArray = new ICatchClause[num + 1];
			Array.Copy(this.array, 0, destinationArray, 0, num);
			destinationArray[num] = value;
			this.array = destinationArray;
		}

		public void AddRange(ICollection value) {
			int num = this.array.Length;
			// Every element of value must be assignable to ICatchClause; if CopyTo throws, the
			// field still holds the old array and the collection is unchanged.
			ICatchClause[] destinationArray = new ICatchClause[num + value.Count];
			Array.Copy(this.array, 0, destinationArray, 0, num);
			value.CopyTo(destinationArray, num);
			this.array = destinationArray;
		}

		public void Remove(ICatchClause value) {
			// Only the first equal element is removed; a missing value is ignored.
			int index = Array.IndexOf(this.array, value, 0, this.array.Length);
			if (index >= 0) {
				this.RemoveAt(index);
			}
		}

		public void RemoveAt(int index) {
			// index must lie between 0 and Count - 1.
			ICatchClause[] destinationArray = new ICatchClause[this.array.Length - 1];
			Array.Copy(this.array, 0, destinationArray, 0, index);
			Array.Copy(this.array, index + 1, destinationArray, index, (this.array.Length - index) - 1);
			this.array = destinationArray;
		}

		public void Insert(int index, ICatchClause value) {
			// index may range from 0 to Count. Example: inserting x at 1 into [a, b] copies a,
			// places x, then shifts b to give [a, x, b].
			ICatchClause[] destinationArray = new ICatchClause[this.array.Length + 1];
			if (index > 0) {
				Array.Copy(this.array, 0, destinationArray, 0, index);
			}
			destinationArray[index] = value;
			if ((this.array.Length - index) > 0) {
				Array.Copy(this.array, index, destinationArray, index + 1, this.array.Length - index);
			}
			this.array = destinationArray;
		}

		public bool Contains(ICatchClause value) {
			return (Array.IndexOf(this.array, value, 0, this.array.Length) != -1);
		}

		public int IndexOf(ICatchClause value) {
			return Array.IndexOf(this.array, value, 0, this.array.Length);
		}

		public ICatchClause this[int index] {
			get { return this.array[index]; }
			set { this.array[index] = value; }
		}
	}
}
