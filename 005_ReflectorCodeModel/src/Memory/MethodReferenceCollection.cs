/*
 * Stores method references in a plain array that is replaced by a resized copy on every Add,
 * Insert, AddRange, Remove and RemoveAt. Each change therefore costs time in proportion to the
 * count. Enumerators and readers of the old array keep seeing the old contents after a change, and
 * the indexer setter writes in place. Lookups go through Array.IndexOf, which matches by the
 * elements' Equals.
 */
using System;
using System.Collections;

namespace Reflector.CodeModel.Memory
{
	public class MethodReferenceCollection : IMethodReferenceCollection, ICollection, IEnumerable
	{
		/// <summary>
		/// Starts as an empty array rather than null, so Count and enumeration work before anything
		/// is added.
		/// </summary>
		private IMethodReference[] array = new IMethodReference[0];
		
		#region ICollection members
		public IEnumerator GetEnumerator()
		{
			return array.GetEnumerator();
		}
		
		public int Count
		{
			get { return array.Length; }
		}
		
		public void CopyTo(Array array, int index)
		{
			// Copies every element starting at index of the target, which must have room for Count
			// elements from that point.
			Array.Copy(this.array, 0, array, index, this.array.Length);
		}
		
		public void CopyTo(IMethodReference[] array, int index)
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
		#endregion

		public void RemoveAt(int index)
		{
			// Index must lie in 0..Count-1: on an empty collection the new length is -1, and an
			// index out of range makes Array.Copy throw.
			IMethodReference[] newArray = new IMethodReference[array.Length - 1];
			Array.Copy(array, 0, newArray, 0, index);
			Array.Copy(array, index + 1, newArray, index, array.Length - index - 1);
			array = newArray;
		}

		public void Clear()
		{
			array = new IMethodReference[0];
		}

		public void Add(IMethodReference value)
		{
			int n = array.Length;
			IMethodReference[] newArray = new IMethodReference[n + 1];
			Array.Copy(array, 0, newArray, 0, n);
			newArray[n] = value;
			array = newArray;
		}

		/// <summary>
		/// The source's own CopyTo fills the new slots after the existing elements; elements that
		/// are not method references make that copy fail.
		/// </summary>
		public void AddRange(ICollection value)
		{
			int n = array.Length;
			IMethodReference[] newArray = new IMethodReference[n + value.Count];
			Array.Copy(array, 0, newArray, 0, n);
			value.CopyTo(newArray, n);
			array = newArray;
		}

		public void Remove(IMethodReference value)
		{
			// Removes only the first match, found through Equals, so of two equal references the
			// earlier one goes and the other stays.
			int index = Array.IndexOf(array, value, 0, array.Length);
			if (index >= 0)
			{
				RemoveAt(index);
			}
		}

		/// <summary>
		/// Index may be 0 through Count. Example: [a, b, c] with Insert(1, x) copies a, places x at
		/// 1, then moves b and c to 2 and 3.
		/// </summary>
		public void Insert(int index, IMethodReference value)
		{
			IMethodReference[] newArray = new IMethodReference[array.Length + 1];
			if (index > 0)
			{
				Array.Copy(array, 0, newArray, 0, index);
			}
			newArray[index] = value;
			if (array.Length - index > 0)
			{
				Array.Copy(array, index, newArray, index + 1, array.Length - index);
			}
			array = newArray;
		}

		public bool Contains(IMethodReference value)
		{
			// Matches by Equals rather than by identity, so a different reference object with an
			// equal signature counts as contained.
			return Array.IndexOf(array, value, 0, array.Length) != -1;
		}
		
		public int IndexOf(IMethodReference value)
		{
			return Array.IndexOf(array, value, 0, array.Length);
		}
		
		public IMethodReference this[int index]
		{
			get { return array[index]; }
			set { array[index] = value; }
		}
	}
}
