/*
 * A string-keyed dictionary of ColumnInformation that stores its entries in an inner dictionary
 * keyed by a private ColumnName wrapper. The constructor's flag picks the wrapper kind: exact
 * ordinal matching, or matching on lowercased text. Every member that takes a string goes through
 * NameForKey, so add, lookup, removal and Contains all follow the same rule. Reading a missing key
 * through the indexer creates and stores a new ColumnInformation instead of throwing. Keys and
 * enumeration turn the wrappers back into the name strings that were stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Properties
{
    public sealed class LocalColumnInformation : IDictionary<string, ColumnInformation>
    {

        #region ColumnName
        /// <summary>
        /// Compares names by exact string equality. Equals(object) is sealed and routes to the
        /// virtual Equals(ColumnName), so the dictionary sees the subclass rule.
        /// </summary>
        private class ColumnName : IEquatable<ColumnName>
        {
            private readonly string m_Name;
            public ColumnName(string name)
            {
                // Rejecting null here keeps GetHashCode and the comparisons from dereferencing a
                // null name.
                if (name == null)
                    throw new ArgumentNullException("name", "Column names cannot be null");
                m_Name = name;
            }
            public string Name { get { return m_Name; } }

            public sealed override bool Equals(object obj)
            {
                return Equals(obj as ColumnName);
            }

            public virtual bool Equals(ColumnName obj)
            {
                if (obj == null) return false;
                return m_Name == obj.m_Name;
            }

            public override int GetHashCode()
            {
                return m_Name.GetHashCode();
            }

            public sealed override string ToString()
            {
                return m_Name;
            }

        }

        /// <summary>
        /// Lowercases both sides when comparing, and hashes the lowercased name, so "Id" and "ID"
        /// land in the same bucket and compare equal.
        /// </summary>
        private sealed class CaseInsensitiveColumnName : ColumnName
        {
            private readonly int m_Hashcode;

            public CaseInsensitiveColumnName(string name)
                : base(name)
            {
                // The hash is computed once. ToLower with no arguments follows the current
                // culture's casing rules.
                m_Hashcode = name.ToLower().GetHashCode();
            }

            public override bool Equals(ColumnName obj)
            {
                if (obj == null) return false;
                return obj.Name.ToLower() == Name.ToLower();
            }

            public override int GetHashCode()
            {
                return m_Hashcode;
            }

        }

        #endregion

        private readonly bool m_IsCaseSensitive;
        private readonly IDictionary<ColumnName, ColumnInformation> m_DataStore = new Dictionary<ColumnName, ColumnInformation>();

        public LocalColumnInformation(bool caseSensitive)
        {
            m_IsCaseSensitive = caseSensitive;
        }

        /// <summary>
        /// Builds a new wrapper on every call. The kind is fixed for each instance, so all keys in
        /// m_DataStore share one class and one comparison rule.
        /// </summary>
        private ColumnName NameForKey(string key)
        {
            return m_IsCaseSensitive ? new ColumnName(key) : new CaseInsensitiveColumnName(key);
        }

        #region Implementation of IDictionary<string,ColumnInformation>

        public void Add(string key, ColumnInformation value)
        {
            // Adding a key that already exists throws, and the case-insensitive mode treats "Name"
            // then "NAME" as a duplicate. The key is interned before it is stored.
            m_DataStore.Add(NameForKey(String.Intern(key)), value);
        }

        public bool ContainsKey(string key)
        {
            return m_DataStore.ContainsKey(NameForKey(key));
        }

        /// <summary>
        /// Returns a snapshot that is taken on each call, so later changes to the dictionary do not
        /// appear in a Keys object that was already returned.
        /// </summary>
        public ICollection<string> Keys
        {
            get { return new KeyCollection(this); }
        }

        public bool Remove(string key)
        {
            return m_DataStore.Remove(NameForKey(key));
        }

        public bool TryGetValue(string key, out ColumnInformation value)
        {
            return m_DataStore.TryGetValue(NameForKey(key), out value);
        }

        public ICollection<ColumnInformation> Values
        {
            get { return m_DataStore.Values; }
        }

        /// <summary>
        /// Never throws for a missing key. On an empty case-insensitive instance, this["Foo"] adds
        /// an entry, a later this["FOO"] returns that same object, and Count stays 1.
        /// </summary>
        public ColumnInformation this[string key]
        {
            get
            {
                ColumnInformation ret;
                if (m_DataStore.TryGetValue(NameForKey(key), out ret)) return ret;
                // Not present, but we need to return a new object!
                key = String.Intern(key);
                ret = new ColumnInformation(key);
                m_DataStore[NameForKey(key)] = ret;
                return ret;
            }
            set { m_DataStore[NameForKey(String.Intern(key))] = value; }
        }

        #endregion

        #region Implementation of ICollection<KeyValuePair<string,ColumnInformation>>

        public void Add(KeyValuePair<string, ColumnInformation> item)
        {
            Add(item.Key, item.Value);
        }

        public void Clear()
        {
            m_DataStore.Clear();
        }

        public bool Contains(KeyValuePair<string, ColumnInformation> item)
        {
            // Matches only when the key matches under this instance's case rule and the stored
            // value equals item.Value.
            return m_DataStore.Contains(new KeyValuePair<ColumnName, ColumnInformation>(NameForKey(item.Key), item.Value));
        }

        public void CopyTo(KeyValuePair<string, ColumnInformation>[] array, int arrayIndex)
        {

            // Writes entries from arrayIndex onward in store order, giving each one the name it
            // was stored with.
            foreach (var x in m_DataStore)
                array[arrayIndex++] = new KeyValuePair<string, ColumnInformation>(x.Key.Name, x.Value);
        }

        public int Count
        {
            get { return m_DataStore.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(KeyValuePair<string, ColumnInformation> item)
        {
            return m_DataStore.Remove(new KeyValuePair<ColumnName, ColumnInformation>(NameForKey(item.Key), item.Value));
        }

        #endregion

        #region Implementation of IEnumerable<KeyValuePair<string,ColumnInformation>>

        public IEnumerator<KeyValuePair<string, ColumnInformation>> GetEnumerator()
        {
            // A new wrapper is built for each call, because the wrapper holds a single inner
            // enumerator that is used up as iteration goes on.
            return new KeyValueEnumerator(this).GetEnumerator();
        }

        public bool IsCaseSensitive
        {
            get { return m_IsCaseSensitive;}
        }

        private sealed class KeyValueEnumerator : IEnumerable<KeyValuePair<string, ColumnInformation>>
        {
            private readonly IEnumerator<KeyValuePair<ColumnName, ColumnInformation>> m_InternalEnum;

            public KeyValueEnumerator(LocalColumnInformation parent)
            {
                m_InternalEnum = parent.m_DataStore.GetEnumerator();
            }

            public IEnumerator<KeyValuePair<string, ColumnInformation>> GetEnumerator()
            {
                // Changing the store during iteration, for example by reading an absent key
                // through the indexer, makes the inner dictionary enumerator throw
                // InvalidOperationException.
                while (m_InternalEnum.MoveNext())
                {
                    var v = m_InternalEnum.Current;
                    yield return new KeyValuePair<string, ColumnInformation>(v.Key.Name, v.Value);
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        private sealed class KeyCollection : ReadOnlyCollection<string>, ICollection<string>
        {
            private readonly LocalColumnInformation m_Parent;

            public KeyCollection(LocalColumnInformation info)
                : base(info.m_DataStore.Keys.Select(x => x.Name).ToList())
            {
                m_Parent = info;
            }

            /// <summary>
            /// Determines whether the collection contains items with that value
            /// </summary>
            /// <param name="item">The item to look for</param>
            /// <returns>True if the value is present</returns>
            public new bool Contains(string item)
            {
                // Checks the parent's live store with the parent's case rule, not the copied list.
                return m_Parent.m_DataStore.ContainsKey(m_Parent.NameForKey(item));
            }
        }

        #endregion

        /// <summary>
        /// The non-generic enumerator yields the same string-keyed pairs as the generic one.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
