/*
 * Keeps attributes in an array that Add, AddRange, Insert, Remove, RemoveAt and Clear replace with
 * a new copy instead of resizing, so each change costs time proportional to Count. GetEnumerator
 * walks the array present at the call, so later structural changes do not affect a running
 * enumeration, while the indexer setter writes into the current array directly. Contains, IndexOf
 * and Remove find elements with Array.IndexOf, which compares by Equals.
 */
using System;
using System.Collections;
namespace Reflector.CodeModel.Memory {
	public class CustomAttributeCollection : ICustomAttributeCollection {
		private ICustomAttribute[] array = new ICustomAttribute[0];

		public IEnumerator GetEnumerator() {
			return array.GetEnumerator();
		}

		public int Count {
			get { return this.array.Length; }
		}

		public void CopyTo(Array array, int index) {
			Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public void CopyTo(ICustomAttribute[] array, int index) {
			Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		/// <summary>
		/// No locking is done here; SyncRoot is the collection itself for callers that lock.
		/// </summary>
		public bool IsSynchronized {
			get { return false; }
		}

		public object SyncRoot {
			get { return this; }
		}

		public void Clear() {
			this.array = new ICustomAttribute[0];
		}

		public void Add(ICustomAttribute value) {
			int num = this.array.Length;
			ICustomAttribute[] destinationArray = new ICustomAttribute[num + 1];
			Array.Copy(this.array, 0, destinationArray, 0, num);
			destinationArray[num] = value;
			this.array = destinationArray;
		}

		public void AddRange(ICollection value) {
			int num = this.array.Length;
			// Elements of value must be assignable to ICustomAttribute; if CopyTo throws, the
			// field still points at the old array.
			ICustomAttribute[] destinationArray = new ICustomAttribute[num + value.Count];
			Array.Copy(this.array, 0, destinationArray, 0, num);
			value.CopyTo(destinationArray, num);
			this.array = destinationArray;
		}

		public void Remove(ICustomAttribute value) {
			// Removes only the first equal element; an absent value leaves the collection
			// unchanged.
			int index = Array.IndexOf(this.array, value, 0, this.array.Length);
			if (index >= 0) {
				this.RemoveAt(index);
			}
		}

		public void RemoveAt(int index) {
			// Valid indexes run from 0 to Count - 1.
			ICustomAttribute[] destinationArray = new ICustomAttribute[this.array.Length - 1];
			Array.Copy(this.array, 0, destinationArray, 0, index);
			Array.Copy(this.array, index + 1, destinationArray, index, (this.array.Length - index) - 1);
			this.array = destinationArray;
		}

		public void Insert(int index, ICustomAttribute value) {
			// index may equal Count to append. Example: inserting x at 2 into [a, b] copies both,
			// places x last and skips the second copy because nothing remains after the index.
			ICustomAttribute[] destinationArray = new ICustomAttribute[this.array.Length + 1];
			if (index > 0) {
				Array.Copy(this.array, 0, destinationArray, 0, index);
			}
			destinationArray[index] = value;
			if ((this.array.Length - index) > 0) {
				Array.Copy(this.array, index, destinationArray, index + 1, this.array.Length - index);
			}
			this.array = destinationArray;
		}

		public bool Contains(ICustomAttribute value) {
			return (Array.IndexOf(this.array, value, 0, this.array.Length) != -1);
		}

		public int IndexOf(ICustomAttribute value) {
			return Array.IndexOf(this.array, value, 0, this.array.Length);
		}

		public ICustomAttribute this[int index] {
			get { return this.array[index]; }
			set { this.array[index] = value; }
		}
	}
}
