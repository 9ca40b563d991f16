using System;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
	/// <summary>
	/// A simple <see cref="IList{T}"/> that implements all read-only (as in get, generally not change) elements of 
	/// an underlying <see cref="IList{T}"/> but throws a <see cref="NotSupportedException"/> for modification methods.
	/// The purpose of this class is to provide a way to pass collections with the defensive guarantee they will not be modified.
	/// </summary>
	[Serializable]
	public class ReadOnlyListWrapper<T> : EnumerableBase<T>, IList<T>
	{
		/// <summary>
		/// Holds a reference, not a copy: the list's owner can still change it, and the change
		/// shows through this view.
		/// </summary>
		readonly IList<T> _item;

		/// <summary>
		/// Initializes a new instance of the <see cref="ReadOnlyListWrapper&lt;T&gt;"/> class.
		/// </summary>
		/// <param name="item">The target collection.</param>
		public ReadOnlyListWrapper(IList<T> item)
		{
			_item = item;
		}

		#region Implementation of IList<T>
		/// <summary>
		/// Determines the index of a specific item in this <see cref="IList{T}"/>.
		/// </summary>
		/// <param name="item">The object to locate in the <see cref="IList{T}"/>.</param>
		/// <returns>
		/// The index of item if found in the list; otherwise, -1.
		/// </returns>
		public int IndexOf(T item)
		{
			return _item.IndexOf(item);
		}

		/// <summary>
		/// Inserts an item to this <see cref="IList{T}"/> at the specified index. Throws a <see cref="NotSupportedException"/>.
		/// </summary>
		/// <exception cref="NotSupportedException" />
		public void Insert(int index, T item)
		{
			// Insert and RemoveAt throw like the other mutators, so the list's order and length
			// can change only through its owner.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Removes the <see cref="IList{T}"/> item at the specified index. Throws a <see cref="NotSupportedException"/>.
		/// </summary>
		/// <exception cref="NotSupportedException" />
		public void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets or sets the element at the specified index. <see langword="set"/> calls throw an exception (<see cref="NotSupportedException"/>).
		/// </summary>
		/// <exception cref="NotSupportedException" />
		public T this[int index]
		{
			get
			{
				// An out-of-range index throws whatever the wrapped list throws.
				return _item[index];
			}
			set
			{
				// The indexer can be read, but the setter throws, so the whole IList contract is
				// met without allowing writes.
				throw new NotSupportedException();
			}
		}
		#endregion

		#region Implementation of ICollection<T>
		/// <summary>
		/// Gets the number of elements contained in the <see cref="IList{T}"/>.
		/// </summary>
		public int Count
		{
			get { return _item.Count; }
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="IList{T}"/> is read-only. Always returns <see langword="true"/>
		/// </summary>
		public bool IsReadOnly
		{
			// Fixed true, independent of the wrapped list, because every mutator throws.
			get { return true; }
		}

		/// <summary>
		/// Determines whether the <see cref="IList{T}"/> contains a specific value.
		/// </summary>
		/// <param name="item">The object to locate in the <see cref="IList{T}"/>.</param>
		/// <returns>
		/// <see langword="true"/> if item is found in the <see cref="IList{T}"/>; otherwise, <see langword="false"/>.
		/// </returns>
		public bool Contains(T item)
		{
			return _item.Contains(item);
		}

		/// <summary>
		/// Copies the elements of the <see cref="IList{T}"/> to an <see cref="Array"/>, starting at a particular <see cref="Array"/> index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="IList{T}"/>. The <see cref="Array"/> must have zero-based indexing.</param>
		/// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param>
		public void CopyTo(T[] array, int arrayIndex)
		{
			_item.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Returns an enumerator wrapping the underlying <see cref="IList&lt;T&gt;"/> enumerator.
		/// </summary>
		/// <returns>An enumerator for the collection items.</returns>
		public override IEnumerator<T> GetEnumerator()
		{
			// Enumeration uses the wrapped list's enumerator directly.
			return _item.GetEnumerator();
		}

		/// <summary>
		/// Adds an item to the <see cref="IList{T}"/>. Throws a <see cref="NotSupportedException"/>.
		/// </summary>
		/// <param name="item">The object to add to the <see cref="IList{T}"/>.</param>
		/// <exception cref="NotSupportedException" />
		public void Add(T item)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Removes all items from the <see cref="IList{T}"/>. Throws a <see cref="NotSupportedException"/>.
		/// </summary>
		/// <exception cref="NotSupportedException" />
		public void Clear()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="IList{T}"/>. Throws a <see cref="NotSupportedException"/>.
		/// </summary>
		/// <exception cref="NotSupportedException" />
		public bool Remove(T item)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
