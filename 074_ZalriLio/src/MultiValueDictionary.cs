/*
 * Abstract base that maps each key to a collection of values, where the collection type T2 is
 * created with new() the first time a key is needed. Each entry is stored as the key together with
 * its key-and-collection pair, so enumeration hands out the stored pairs directly. Adding a value,
 * registering a key or reading through the interface indexer all go through EnsureKey, which
 * creates the empty collection. Every key-taking member rejects a null key through the nested
 * Guard. The pair-level ICollection members that add, remove, test or copy throw
 * NotSupportedException, and keys are exposed only through a read-only KeyCollection view.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ZalriLio.Shared.Utils;

abstract internal class MultiValueDictionary<T0, T1, T2>: IMultiValueMap<T0, T1, T2>, ICollection<KeyValuePair<T0, T2>>
                                                where T2: ICollection<T1>, new() {
    /// <summary>
    /// Within this class, entries are only added by EnsureKey, which keeps each pair's key equal to
    /// its dictionary key.
    /// </summary>
    readonly Dictionary<T0, KeyValuePair<T0, T2>> entries = new Dictionary<T0, KeyValuePair<T0, T2>>();

    protected System.Collections.Generic.IDictionary<T0, System.Collections.Generic.KeyValuePair<T0, T2>> InnerDictionary {
        get {
            return entries;
        }
    }

    /// <summary>
    /// The first value for a key creates its collection; whether duplicate values are kept is up to
    /// T2's own Add.
    /// </summary>
    public void Add(T0 key, T1 value) {
        Guard.RequireKey(key);
        this.EnsureKey(key);
        this.entries[key].Value.Add(value);
    }

    /// <summary>
    /// Registers a key with an empty collection, and leaves an existing key and its values
    /// untouched.
    /// </summary>
    public void AddKey(T0 key) {
        Guard.RequireKey(key);
        this.EnsureKey(key);
    }

    public bool ContainsKey(T0 key) {
        Guard.RequireKey(key);
        return this.entries.ContainsKey(key);
    }

    public bool Remove(T0 key) {
        Guard.RequireKey(key);
        return this.entries.Remove(key);
    }

    /// <summary>
    /// A missing key yields null and false, and unlike the indexer it does not create an entry.
    /// </summary>
    public bool TryGetValues(T0 key, out ICollection<T1> value) {
        Guard.RequireKey(key);
        KeyValuePair<T0, T2> values;
        if (this.entries.TryGetValue(key, out values)) {
            value = values.Value;
            return true;
        } else {
            value = null;
            return false;
        }
    }

    /// <summary>
    /// Each call wraps the dictionary's live key collection in a new view, so keys added or removed
    /// later show through it.
    /// </summary>
    public MultiValueDictionary<T0, T1, T2>.KeyCollection Keys {
        get {
            return new KeyCollection(this.entries.Keys);
        }
    }

    #region System.Collections.Generic.IDictionary<T0,T1>
    /// <summary>
    /// Reading a missing key creates it with an empty collection, so a lookup alone can raise
    /// Count.
    /// </summary>
    ICollection<T1> IMultiValueMap<T0, T1, T2>.this[T0 key] {
        get {
            Guard.RequireKey(key);
            this.EnsureKey(key);
            return this.entries[key].Value;
        }
    }

    public void Clear() {
        this.entries.Clear();
    }

    public int Count {
        get {
            return this.entries.Count;
        }
    }

    ICollection<T0> IMultiValueMap<T0, T1, T2>.Keys {
        get {
            return new KeyCollection(this.entries.Keys);
        }
    }
    #endregion

    #region System.Collections.Generic.ICollection<T0,T1>
    /// <summary>
    /// Pairs cannot be added, removed, tested or copied as whole items; only the key-based members
    /// change the contents.
    /// </summary>
    bool ICollection<KeyValuePair<T0, T2>>.Remove(KeyValuePair<T0, T2> item) {
        throw new NotSupportedException();
    }

    void ICollection<KeyValuePair<T0, T2>>.Add(KeyValuePair<T0, T2> item) {
        throw new NotSupportedException();
    }

    bool ICollection<KeyValuePair<T0, T2>>.Contains(KeyValuePair<T0, T2> item) {
        throw new NotSupportedException();
    }

    void ICollection<KeyValuePair<T0, T2>>.CopyTo(KeyValuePair<T0, T2>[] array, int arrayIndex) {
        throw new NotSupportedException();
    }

    bool ICollection<KeyValuePair<T0, T2>>.IsReadOnly {
        get {
            return false;
        }
    }

    #endregion

    #region System.Collections.Generic.IEnumerable<T0>
    /// <summary>
    /// Yields the stored pairs in the inner dictionary's enumeration order.
    /// </summary>
    IEnumerator<KeyValuePair<T0, T2>> IEnumerable<KeyValuePair<T0, T2>>.GetEnumerator() {
        return this.entries.Values.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return ((IEnumerable)this.entries.Values).GetEnumerator();
    }
    #endregion

    protected void EnsureKey(T0 key) {
        if (!this.entries.ContainsKey(key))
            this.entries.Add(key, new KeyValuePair<T0, T2>(key, new T2()));
    }

    protected MultiValueDictionary() { }

    /// <summary>
    /// Read-only view over the key collection: lookups, copying, counting and enumeration are
    /// forwarded, and the mutators throw.
    /// </summary>
    sealed public class KeyCollection: ICollection<T0> {
        readonly ICollection<T0> inner;

        internal KeyCollection(ICollection<T0> keys) {
            MultiValueDictionary<T0, T1, T2>.Guard.RequireNonNull<ICollection<T0>>(keys, "keys");
            this.inner = keys;
        }

        #region Readonly ICollection<T0>
        public bool Contains(T0 key) {
            Guard.RequireKey(key);
            return this.inner.Contains(key);
        }

        public void CopyTo(T0[] array, int arrayIndex) {
            MultiValueDictionary<T0, T1, T2>.Guard.RequireNonNull<T0[]>(array, "array");
            this.inner.CopyTo(array, arrayIndex);
        }

        public int Count {
            get {
                return this.inner.Count;
            }
        }

        #endregion
        #region IEnumerator<T0>
        public IEnumerator<T0> GetEnumerator() {
            return this.inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return ((IEnumerable)this.inner).GetEnumerator();
        }
        #endregion
        #region Unsupported operations
        void ICollection<T0>.Add(T0 item) {
            throw new NotSupportedException();
        }

        void ICollection<T0>.Clear() {
            throw new NotSupportedException();
        }

        bool ICollection<T0>.Remove(T0 item) {
            throw new NotSupportedException();
        }

        bool ICollection<T0>.IsReadOnly {
            get {
                return true;
            }
        }
        #endregion
    }

    /// <summary>
    /// For a value-type T0 the null comparison is always false, so RequireKey then never throws.
    /// </summary>
    internal static class Guard {
        public static void RequireKey(T0 key) {
            RequireNonNull<T0>(key, "key");
        }

        public static void RequireNonNull<T>(T value, String name) {
            if (value == null)
                throw new ArgumentNullException(name);
        }
    }
}
