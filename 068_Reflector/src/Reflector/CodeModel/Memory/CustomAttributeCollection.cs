/*
 * Keeps custom attributes in a plain array that is replaced, not resized, on every insertion or
 * removal: Add, AddRange, Insert, RemoveAt and Clear each build a new array of the exact new
 * length and swap it in, while the indexer setter writes in place. Lookups go through
 * Array.IndexOf, so membership uses each element's Equals. Because the array is swapped, an
 * enumerator taken before an Add or Remove keeps walking the old contents.
 */
using System;
using System.Collections;

namespace Reflector.CodeModel.Memory
{
	public class CustomAttributeCollection : ICustomAttributeCollection
	{
		/// <summary>
		/// Starts as an empty array, never null, so Count, CopyTo and enumeration work before
		/// anything is added.
		/// </summary>
		private ICustomAttribute[] array = new ICustomAttribute[0];

		#region ICollection Members

		public IEnumerator GetEnumerator()
		{
			return this.array.GetEnumerator();
		}

		public int Count
		{
			get { return this.array.Length; }
		}

		public void CopyTo(Array array, int index)
		{
			System.Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public void CopyTo(ICustomAttribute[] array, int index)
		{
			System.Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return this; }
		}

		#endregion

		#region IList Members

		public void Clear()
		{
			this.array = new ICustomAttribute[0];
		}

		public void Add(ICustomAttribute value)
		{
			int length = this.array.Length;
			ICustomAttribute[] newArray = new ICustomAttribute[length + 1];
			Array.Copy(this.array, 0, newArray, 0, length);
			newArray[length] = value;
			this.array = newArray;
		}

		public void AddRange(ICollection value)
		{
			int length = this.array.Length;
			ICustomAttribute[] newArray = new ICustomAttribute[length + value.Count];
			Array.Copy(this.array, 0, newArray, 0, length);
			value.CopyTo(newArray, length);
			this.array = newArray;
		}

		/// <summary>
		/// Removes only the first element that equals value; an absent value leaves the collection
		/// unchanged.
		/// </summary>
		public void Remove(ICustomAttribute value)
		{
			int index = Array.IndexOf(this.array, value, 0, this.array.Length);
			if (index >= 0)
			{
				this.RemoveAt(index);
			}
		}

		/// <summary>
		/// Index must be in 0..Count-1; on an empty collection the new length is -1 and the
		/// allocation throws. Removing index 1 from [a,b,c] copies a, then c, giving [a,c].
		/// </summary>
		public void RemoveAt(int index)
		{
			ICustomAttribute[] newArray = new ICustomAttribute[this.array.Length - 1];
			Array.Copy(this.array, 0, newArray, 0, index);
			Array.Copy(this.array, index + 1, newArray, index, this.array.Length - index - 1);
			this.array = newArray;
		}

		/// <summary>
		/// Index may range from 0 to Count, where Count appends. Inserting x at 1 into [a,b,c]
		/// copies a, places x, then shifts b and c up, giving [a,x,b,c].
		/// </summary>
		public void Insert(int index, ICustomAttribute value)
		{
			ICustomAttribute[] newArray = new ICustomAttribute[this.array.Length + 1];
			if (index > 0)
			{
				Array.Copy(this.array, 0, newArray, 0, index);
			}
			newArray[index] = value;
			if (this.array.Length - index > 0)
			{
				Array.Copy(this.array, index, newArray, index + 1, this.array.Length - index);
			}
			this.array = newArray;
		}

		public bool Contains(ICustomAttribute value)
		{
			return (Array.IndexOf(this.array, value, 0, this.array.Length) != -1);
		}

		public int IndexOf(ICustomAttribute value)
		{
			return Array.IndexOf(this.array, value, 0, this.array.Length);
		}

		public ICustomAttribute this[int index]
		{
			get { return this.array[index]; }
			set { this.array[index] = value; }
		}

		#endregion
	}
}
