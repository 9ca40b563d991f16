#region Namespaces

using System.Collections;
using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Diagnostics;
using ZalriLio.DalbeBex.Engine.Model;

#endregion

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A keyed collection whose keys can be made again after its objects were renamed.
    /// </summary>
    internal interface IKeysRebuildable
    {
        void RebuildKeys();
    }

    /// <summary>
    /// A collection of objects that can also be looked up by key.
    /// </summary>
    [DebuggerDisplay("Count = {Count}")]
    [DebuggerTypeProxy(typeof (KeyedCollection<>.KeyedCollection_DebugView))]
    public abstract class KeyedCollection<T> : IEnumerable<T>, IKeyedCollection<T>, IKeysRebuildable
    {
        private List<T> m_InnerList;
        protected Dictionary<string, T> m_KeyDictionary;
        private bool m_CaseSensitive;
        private bool m_IsFrozen;

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal abstract string GetKey(T value);

        /// <summary>
        /// Constructs an empty Collection object
        /// </summary>
        internal KeyedCollection() {}

        /// <summary>
        /// Constructs an empty Collection object for inheriting classes
        /// </summary>
        internal KeyedCollection(bool caseSensitive)
        {
            m_CaseSensitive = caseSensitive;
            m_InnerList = new List<T>();
            // Keys are looked up with the comparer chosen by case sensitivity; changing
            // CaseSensitive later does not rebuild this dictionary.
            m_KeyDictionary = new Dictionary<string, T>(Utils.GetStringComparer(m_CaseSensitive));
        }

        /// <summary>
        /// Constructs an empty Collection object for inheriting classes
        /// </summary>
        internal KeyedCollection(bool caseSensitive, int count)
        {
            m_CaseSensitive = caseSensitive;
            m_InnerList = new List<T>(count);
            m_KeyDictionary = new Dictionary<string, T>(count, Utils.GetStringComparer(m_CaseSensitive));
        }

        protected internal bool CaseSensitive
        {
            get
            {
                return m_CaseSensitive;
            }
            protected set
            {
                CheckIfFrozen();
                m_CaseSensitive = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal List<T> InnerList
        {
            // Even reading the list throws once frozen, because the returned list could be changed
            // directly.
            get
            {
                CheckIfFrozen();
                return m_InnerList;
            }
            protected set
            {
                CheckIfFrozen();
                m_InnerList = value;
            }
        }

        /// <summary>
        /// The cache of objects by their keys
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected Dictionary<string, T> KeyDictionary
        {
            get
            {
                CheckIfFrozen();
                return m_KeyDictionary;
            }
            set
            {
                CheckIfFrozen();
                m_KeyDictionary = value;
            }
        }

        public int Count
        {
            get
            {
                // Reads the field directly so that Count still works after Freeze.
                return m_InnerList.Count;
            }
        }

        /// <summary>
        /// Checks if the value is in the collection
        /// </summary>
        /// <param name="value">Value to check</param>
        /// <returns>flag to indicate success.</returns>
        internal bool Contains(T value)
        {
            string key = GetKey(value);

            return ContainsKey(key);
        }

        /// <summary>
        /// Empties the collection
        /// </summary>
        public void Clear()
        {
            CheckIfFrozen();
            m_KeyDictionary.Clear();
            m_InnerList.Clear();
        }

        /// <summary>
        /// Add a new value.
        /// </summary>
        /// <param name="value"></param>
        public virtual void Add(T value)
        {
            CheckIfFrozen();

            string key = GetKey(value);

            // Duplicate keys are rejected before either store is touched, which keeps the list and
            // the dictionary in step.
            if (m_KeyDictionary.ContainsKey(key))
            {
                throw new ArgumentException(String.Format("Cannot add duplicate {0} with key '{1}'.", typeof (T).Name, key));
            }

            m_KeyDictionary.Add(key, value);
            m_InnerList.Add(value);
        }

        /// <summary>
        /// Adds a value to the collection if it's not already there
        /// </summary>
        /// <param name="value">The value to add to the collection</param>
        internal void AddIfNotExists(T value)
        {
            if (!Contains(value))
            {
                Add(value);
            }
        }

        internal void Remove(T value)
        {
            Remove(GetKey(value));
        }

        internal virtual void Remove(string key)
        {
            CheckIfFrozen();

            m_KeyDictionary.Remove(key);

            // ToLower is used to mimic the dictionary comparer, so this stays consistent only if
            // Utils' case-insensitive comparer agrees with ToLower. Only the first match is
            // removed.
            if (!m_CaseSensitive)
                key = key.ToLower();

            for (int i = 0; i < Count; i++)
            {
                string current = GetKey(m_InnerList[i]);
                if (!m_CaseSensitive)
                    current = current.ToLower();
                if (key == current)
                {
                    m_InnerList.RemoveAt(i);
                    return;
                }
            }
        }

        internal virtual void RemoveAll(ICollection<T> toRemove)
        {
            CheckIfFrozen();

            var keys = new HashSet<string>(Utils.GetStringComparer(m_CaseSensitive));
            foreach (T o in toRemove)
            {
                var key = GetKey(o);
                keys.Add(key);
                m_KeyDictionary.Remove(key);
            }

            // Key matching uses the same comparer as the dictionary; every list item whose key
            // matches is removed.
            m_InnerList.RemoveAll(obj => keys.Contains(GetKey(obj)));
        }

        /// <summary>
        /// Implement a key access mechanism
        /// </summary>
        public virtual T this[int index]
        {
            get
            {
                return m_InnerList[index];
            }
        }

        /// <summary>
        /// Implement a key access mechanism
        /// </summary>
        public virtual T this[string key]
        {
            // Returns default(T), such as null, for a missing key instead of throwing.
            get
            {
                T foundObject;
                m_KeyDictionary.TryGetValue(key, out foundObject);
                return foundObject;
            }
        }

        /// <summary>
        /// Checks to see if the dictionary contains the key..
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(string key)
        {
            return m_KeyDictionary.ContainsKey(key);
        }

        /// <summary>
        /// Keys each object again under its current name, after names or owners were changed.
        /// </summary>
        void IKeysRebuildable.RebuildKeys()
        {
            CheckIfFrozen();
            m_KeyDictionary.Clear();
            foreach (var value in m_InnerList)
                m_KeyDictionary.Add(GetKey(value), value);
        }

        /// <summary>
        /// Freeze the collection.  You will not be able to change the contents.
        /// </summary>
        public void Freeze()
        {
            // Freezing cannot be undone. Reads through Count, the indexers and enumeration keep
            // working.
            m_IsFrozen = true;
        }

        private void CheckIfFrozen()
        {
            if (m_IsFrozen)
            {
                throw new DalbeBexException("Attempt to modify a collection once it has been frozen");
            }
        }

        /// <summary>
        /// Enumerator for the collection.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<T> GetEnumerator()
        {
            return m_InnerList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        // ReSharper disable UnusedMember.Local
#pragma warning disable 169 // Handled by ReSharper
        // ReSharper restore UnusedMember.Local
        class KeyedCollection_DebugView
        {
            private readonly KeyedCollection<T> m_Coll;

            public KeyedCollection_DebugView(KeyedCollection<T> collection)
            {
                m_Coll = collection;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
            public KeyValuePair<string, T>[] Items
            {
                get
                {
                    // Reads the field directly so that this view still works for frozen
                    // collections.
                    T[] array = m_Coll.m_InnerList.ToArray();
                    var result = new KeyValuePair<string, T>[array.Length];

                    for (var i = 0; i < array.Length; i++)
                    {
                        T a = array[i];
                        // NUL separators in keys are shown as '-' so they can be read in the
                        // debugger.
                        result[i] = new KeyValuePair<string, T>(m_Coll.GetKey(a).Replace('\0', '-'), a);
                    }

                    return result;
                }
            }
        }

        // ReSharper restore UnusedMember.Local
#pragma warning restore 169
    }
}
