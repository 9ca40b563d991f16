/*
 * Keeps an ordered list of exception handlers in an array that is never larger than needed. Each
 * mutation except the indexer setter builds a new array of the new size, copies the kept elements
 * across and swaps it in. Lookups, enumeration and CopyTo read the current array as it stands, so
 * a caller holding an old enumerator still sees the array from before the swap.
 */
namespace Reflector.CodeModel.Memory
{
	using System;
	using System.Collections;

	public class ExceptionHandlerCollection : IExceptionHandlerCollection
	{
		/// <summary>
		/// An empty array, not null, so every member can read Length from the start.
		/// </summary>
		private IExceptionHandler[] array = new IExceptionHandler[0];
		
		#region ICollection Members

		public IEnumerator GetEnumerator()
		{
			return this.array.GetEnumerator();
		}

		public int Count
		{
			get
			{
				return this.array.Length;
			}
		}

		public void CopyTo(Array array, int index)
		{
			// Writes all Count handlers into the target from index onward; the target must have
			// that much room.
			Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public void CopyTo(IExceptionHandler[] array, int index)
		{
			Array.Copy(this.array, 0, array, index, this.array.Length);
		}

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public object SyncRoot
		{
			get
			{
				return this;
			}
		}

		#endregion

		#region IList Members

		public void Clear()
		{
			this.array = new IExceptionHandler[0];
		}

		public void Add(IExceptionHandler value)
		{
			// Growing from 0 to 1 copies nothing and simply places the value in slot 0 of the new
			// one-slot array.
			int count = this.array.Length;
			IExceptionHandler[] newArray = new IExceptionHandler[count + 1];
			Array.Copy(this.array, 0, newArray, 0, count);
			newArray[count] = value;
			this.array = newArray;
		}

		public void AddRange(ICollection value)
		{
			int count = this.array.Length;
			// value.Count decides the new size before any copy, and value's own CopyTo writes the
			// added handlers after the existing ones, so their order follows value's enumeration
			// order.
			IExceptionHandler[] newArray = new IExceptionHandler[count + value.Count];
			Array.Copy(this.array, 0, newArray, 0, count);
			value.CopyTo(newArray, count);
			this.array = newArray;
		}

		public void Remove(IExceptionHandler value)
		{
			// Only the first handler equal to value is removed; if none matches, nothing changes.
			int index = Array.IndexOf(this.array, value, 0, this.array.Length);
			if (index >= 0)
			{
				this.RemoveAt(index);
			}
		}

		public void RemoveAt(int index)
		{
			// For [A, B, C, D] and index 2, A and B are copied as they are, then D moves from slot
			// 3 to slot 2, giving [A, B, D].
			IExceptionHandler[] newArray = new IExceptionHandler[this.array.Length - 1];
			Array.Copy(this.array, 0, newArray, 0, index);
			Array.Copy(this.array, index + 1, newArray, index, this.array.Length - index - 1);
			this.array = newArray;
		}

		public void Insert(int index, IExceptionHandler value)
		{
			IExceptionHandler[] newArray = new IExceptionHandler[this.array.Length + 1];
			// At index 0 the leading copy is skipped, and at index Count the trailing copy is
			// skipped. For example, inserting into an empty collection at 0 just stores the value.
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

		public bool Contains(IExceptionHandler value)
		{
			return Array.IndexOf(this.array, value, 0, this.array.Length) != -1;
		}

		public int IndexOf(IExceptionHandler value)
		{
			return Array.IndexOf(this.array, value, 0, this.array.Length);
		}

		/// <summary>
		/// Reads and writes go straight to the current array, with no reallocation on set.
		/// </summary>
		public IExceptionHandler this[int index]
		{
			get
			{
				return this.array[index];
			}
			set
			{
				this.array[index] = value;
			}
		}

		#endregion
	}
}
