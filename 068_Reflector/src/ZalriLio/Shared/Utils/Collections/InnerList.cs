using System;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
	/// <summary>
	/// A base collection that contains a standard List that can be exposed externally without worrying about inheritance conflicts
	/// </summary>
	/// <typeparam name="T">The type of the objects to be collected</typeparam>
	[Serializable]
	public abstract class InnerList<T> : EnumerableBase<T>, IList<T>
	{
		/// <summary>
		/// All members delegate to this list; subclasses override the virtual members to add
		/// behaviour around it.
		/// </summary>
		List<T> _innerList;

        #region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="InnerList&lt;T&gt;"/> class.
		/// </summary>
		protected InnerList()
		{
			_innerList = new List<T>();
		}
		
		/// <summary>
		/// The constructor assigns an initial capacity to the list
		/// </summary>
		/// <param name="intialCapacity">The initial capacity.</param>
		protected InnerList(int intialCapacity)
		{
			_innerList = new List<T>(intialCapacity);
		}

		/// <summary>
		/// The constructor populates the <see cref="List&lt;T&gt;"/> with the supplied collection of items
		/// </summary>
		/// <param name="items">A collection of items to initialise the <see cref="ICollection&lt;T&gt;"/> with</param>
		protected InnerList(IEnumerable<T> items)
		{
			// Copies the items once; later changes to the source are not seen here.
			_innerList = new List<T>(items);
		}

		/// <summary>
		/// The constructor wrapps the supplied <see cref="List&lt;T&gt;"/>
		/// </summary>
		/// <param name="innerList">A list to initialise the <see cref="InnerList&lt;T&gt;"/> with</param>
		protected InnerList(List<T> innerList)
		{
			// Stores the given list itself, not a copy, so the caller and this collection share
			// every change.
			_innerList = innerList;
		}
		#endregion

		#region Implementation of IList<T>

		/// <summary>
		/// Gets or sets the element at the specified index.
		/// </summary>
		public virtual T this[int index]
		{
			get
			{
				return _innerList[index];
			}
			set
			{
				_innerList[index] = value;
			}
		}

		/// <summary>
		/// Gets the number of items that are in the collection.
		/// </summary>
		public virtual int Count
		{
			get { return _innerList.Count; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is read only.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
		/// </value>
		public virtual bool IsReadOnly
		{
			get
			{
				// Reports whatever the wrapped list reports rather than a fixed value.
				return ((IList<T>)_innerList).IsReadOnly;
			}
		}

		/// <summary>
		/// Determines the index of a specific item in the collection. 
		/// </summary>
		/// <param name="item">The object to locate in the collection</param>
		/// <returns>The index of <paramref name="item"/> if found in the list; otherwise, -1.</returns>
		public virtual int IndexOf(T item)
		{
			return _innerList.IndexOf(item);
		}

		/// <summary>
		/// Inserts an item to the collection at the specified index. 
		/// </summary>
		/// <param name="index">The zero-based index at which <paramref name="item"/> should be inserted</param>
		/// <param name="item">The object to insert into the collection</param>
		public virtual void Insert(int index, T item)
		{
			_innerList.Insert(index, item);
		}

		/// <summary>
		/// Removes the collection item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to remove</param>
		public virtual void RemoveAt(int index)
		{
			_innerList.RemoveAt(index);
		}
		#endregion

		#region Implementation of ICollection<T>

		/// <summary>
		/// Adds an item to the collection. 
		/// </summary>
		/// <param name="item">The object to add to the list</param>
		public virtual void Add(T item)
		{
			_innerList.Add(item);
		}

		/// <summary>
		/// Removes all items from the collection.
		/// </summary>
		public virtual void Clear()
		{
			_innerList.Clear();
		}

		/// <summary>
		/// Determines whether the collection contains a specific value. 
		/// </summary>
		/// <param name="item">The object to locate in the collection</param>
		/// <returns><see langword="true"/> if item is found in the collection; otherwise, <see langword="false"/>.</returns>
		public virtual bool Contains(T item)
		{
			return _innerList.Contains(item);
		}

		/// <summary>
		/// Copies the elements of the<see cref="ICollection{T}"/> 
		/// to an <see cref="Array"/>, starting at a particular Array index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from the collection. 
		/// The <see cref="Array"/> must have zero-based indexing.</param>
		/// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
		public virtual void CopyTo(T[] array, int arrayIndex)
		{
			_innerList.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="ICollection{T}"/>.
		/// </summary>
		/// <param name="item">The object to remove from the collection</param>
		/// <returns><see langword="true"/> if item is successfully removed from the list; otherwise <see langword="false"/>. This method also returns <see langword="false"/> if <paramref name="item"/> is not found in the original list.</returns>
		public virtual bool Remove(T item)
		{
			return _innerList.Remove(item);
		}
		#endregion

		#region Implementation of IEnumerable<T>

		/// <summary>
		/// Returns an enumerator to enumerate over the collection
		/// </summary>
		/// <returns>An enumerator to enumerat through the collection.</returns>
		/// <remarks>Simply returns an underyling <see cref="List&lt;T&gt;"/> enumerator.</remarks>
		public override IEnumerator<T> GetEnumerator()
		{
			// Returns the list's own enumerator, so changing the list while enumerating throws as
			// List<T> does.
			return _innerList.GetEnumerator();
		}

		#endregion
	}
}
