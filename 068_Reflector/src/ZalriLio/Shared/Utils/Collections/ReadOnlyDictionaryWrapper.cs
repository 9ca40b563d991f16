using System;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{

	/// <summary>
	/// A simple <see cref="IDictionary{TKey,TValue}"/> that implements all read-only (as in get, generally not change) elements of 
	/// an underlying <see cref="IDictionary{TKey,TValue}"/> but throws a <see cref="NotSupportedException"/> for modification methods.
	/// The purpose of this class is to provide a way to dictionary collections with the defensive guarantee they will not be modified.
	/// </summary>
	/// <typeparam name="TKey">The type of the Key in the dictionary.</typeparam>
	/// <typeparam name="TValue">The type of the value in the dictionary.</typeparam>
	[Serializable]
	public class ReadOnlyDictionaryWrapper<TKey, TValue> : EnumerableBase<KeyValuePair<TKey, TValue>>, IDictionary<TKey, TValue>
	{

		/// <summary>
		/// Holds the dictionary by reference; its owner can still change it, and this wrapper
		/// reflects that.
		/// </summary>
		readonly IDictionary<TKey, TValue> _item;

		/// <summary>
		/// Initializes a new instance of the <see cref="ReadOnlyDictionaryWrapper&lt;TKey,TValue&gt;"/> class.
		/// </summary>
		/// <param name="item">The target <see cref="IDictionary{TKey,TValue}"/></param>
		public ReadOnlyDictionaryWrapper(IDictionary<TKey, TValue> item)
		{
			_item = item;
		}

		#region Implementation of IDictionary<TKey,TValue>
		/// <summary>
		/// Gets the value associated with the specified key. Defers to the underlying collection.
		/// <see langword="set"/> calls throw an exception (<see cref="NotSupportedException"/>).
		/// </summary>
		/// <exception cref="NotSupportedException" />
		public TValue this[TKey key]
		{
			get
			{
				// A missing key throws whatever the wrapped dictionary throws, usually
				// KeyNotFoundException.
				return _item[key];
			}
			set
			{
				throw new NotSupportedException();
            }
		}

		/// <summary>
		/// Gets an <see cref="ICollection{TKey}" /> containing the keys of the <see cref="IDictionary{TKey,TValue}"/>.
		/// </summary>
		public ICollection<TKey> Keys
		{
			// Each call wraps the current key collection again, so the keys cannot be changed
			// through this property either.
			get { return new ReadOnlyCollectionWrapper<TKey>(_item.Keys); }
		}

		/// <summary>
		/// Gets an <see cref="ICollection{TValue}" /> containing the values in the <see cref="IDictionary{TKey,TValue}"/>.
		/// </summary>
		public ICollection<TValue> Values
		{
			// The values are wrapped read-only for the same reason as the keys.
			get { return new ReadOnlyCollectionWrapper<TValue>(_item.Values); }
		}
		#endregion

		#region Implementation of ICollection<KeyValuePair<TKey,TValue>>
		/// <summary>
		/// Gets the number of elements contained in the <see cref="IDictionary{TKey,TValue}"/>.
		/// </summary>
		public int Count
		{
			get { return _item.Count; }
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="IDictionary{TKey,TValue}"/> is read-only. Always returns <see langword="true"/>.
		/// </summary>
		public bool IsReadOnly
		{
			// Fixed true because every Add, Remove, Clear and indexer setter throws.
			get { return true; }
		}

		/// <summary>
		/// Determines whether the <see cref="IDictionary{TKey,TValue}"/> contains a specific value.
		/// </summary>
		/// <param name="item">The object to locate in the <see cref="IDictionary{TKey,TValue}"/>.</param>
		/// <returns>
		/// <see langword="true"/> if item is found in the <see cref="IDictionary{TKey,TValue}"/>; otherwise, <see langword="false"/>.
		/// </returns>
		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			// Matches both the key and the value, as the wrapped dictionary's pair lookup does.
			return _item.Contains(item);
		}

		/// <summary>
		/// Copies the elements of the <see cref="IDictionary{TKey,TValue}"/> to an <see cref="Array"/>, starting at a particular <see cref="Array"/> index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="IDictionary{TKey,TValue}"/>. The <see cref="Array"/> must have zero-based indexing.</param>
		/// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param>
		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			_item.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Returns an enumerator wrapping the underlying <see cref="IDictionary{TKey,TValue}"/> enumerator.
		/// </summary>
		/// <returns>An enumerator for the collection items.</returns>
		public override IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return _item.GetEnumerator();
		}

		#endregion

		#region Implementation of IDictionary<TKey,TValue>
		/// <summary>
		/// Throws a <see cref="NotSupportedException"/>
		/// </summary>
		/// <exception cref="NotSupportedException" />
		public void Add(TKey key, TValue value)
		{
			// Both Add overloads throw, so no entry can be added through the wrapper.
			throw new NotSupportedException();
		}

        /// <summary>
        /// Throws a <see cref="NotSupportedException"/>
        /// </summary>
        /// <exception cref="NotSupportedException" />
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws a <see cref="NotSupportedException"/>
        /// </summary>
        /// <exception cref="NotSupportedException" />
        public void Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws a <see cref="NotSupportedException"/>
        /// </summary>
        /// <exception cref="NotSupportedException" />
        public bool Remove(TKey key)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws a <see cref="NotSupportedException"/>
        /// </summary>
        /// <exception cref="NotSupportedException" />
        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines whether the <see cref="T:System.Collections.Generic.IDictionary`2"/> contains an element with the specified key.
        /// </summary>
        /// <param name="key">The key to locate in the <see cref="T:System.Collections.Generic.IDictionary`2"/>.</param>
        /// <returns>
        /// true if the <see cref="T:System.Collections.Generic.IDictionary`2"/> contains an element with the key; otherwise, false.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">
        /// 	<paramref name="key"/> is null.</exception>
        public bool ContainsKey(TKey key)
        {
            return _item.ContainsKey(key);
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">The key whose value to get.</param>
        /// <param name="value">When this method returns, the value associated with the specified key, if the key is found; otherwise, the default value for the type of the <paramref name="value"/> parameter. This parameter is passed uninitialized.</param>
        /// <returns>
        /// true if the object that implements <see cref="T:System.Collections.Generic.IDictionary`2"/> contains an element with the specified key; otherwise, false.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">
        /// 	<paramref name="key"/> is null.</exception>
        public bool TryGetValue(TKey key, out TValue value)
        {
            // Passes straight through, so a missing key gives false and the default value of
            // TValue.
            return _item.TryGetValue(key, out value);
        }

	
		#endregion
	}
}
