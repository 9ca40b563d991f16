/*
 * Maintains a key-to-item store on top of KeyedCollectionBase, with each item's key taken from
 * GetKey. Items enter only through Add, which refuses duplicate keys, and leave through Remove,
 * while AddRange feeds Add one item at a time.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.Exceptions;


namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    public abstract class KeyedCollection<T> : KeyedCollectionBase<T>
    {
        #region Constructors

        internal KeyedCollection()
        {
        }

        internal KeyedCollection(int capacity)
            : base(capacity)
        {
        }

        #endregion

        #region Protected methods

        internal virtual void Add(T item)
        {
            var key = GetKey(item);
            // A second item with an existing key throws instead of replacing the stored one.
            if (!Dictionary.TryAdd(key, item))
            {
                throw new DataCompareException<ArgumentException>(
                    SensitiveString.KnownUnsafe(
                        "Cannot add key '{0}' to dictionary containing {1} as there is already a value with that key",
                        GetKey(item), typeof(T).Name));
            }
        }

        internal void AddRange<U>(IEnumerable<U> items) where U : T
        {
            // Stops at the first duplicate key, and items added before it stay in the collection.
            foreach (var item in items)
            {
                Add(item);
            }
        }

        internal virtual bool Remove(T item)
        {
            T removedItem;
            // Removal goes by key, so any item with the same key removes the stored entry; returns
            // false when the key is absent.
            return Dictionary.TryRemove(GetKey(item), out removedItem);
        }

        #endregion
    }
}
