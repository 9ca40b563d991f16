/*
 * Stores a data compression setting per partition number, kept in ascending partition order, and
 * exposes it as a dictionary. Reads through the indexer, TryGetValue, enumeration, the Values view
 * and the positional getters pass each stored value through OverrideCompression.
 * OverrideCompression adjusts columnstore settings to fit the parent object given to the
 * constructor. Writes, HasDataCompression and GetSerializableList work on the raw stored values.
 * Positional access (ContainsIndex, GetCompressionByIndex, IndexDifferences) relies on the sorted
 * order of the partition keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace ZalriLio.DalbeBex.Engine.Model
{
    public sealed class DataCompressionPartitions : IDictionary<int, DataCompression>
    {
        /// <summary>
        /// Single-entry map with partition 1 set to None, built once by the static constructor and
        /// wrapped read-only.
        /// </summary>
        public static readonly IReadOnlyDictionary<int, DataCompression> DefaultDataCompression;
        /// <summary>
        /// Same shape as DefaultDataCompression, but partition 1 is set to Columnstore.
        /// </summary>
        public static readonly IReadOnlyDictionary<int, DataCompression> DefaultDataCompressionColumnStore;
        /// <summary>
        /// A SortedList keeps keys ascending, so position i is the i-th smallest partition number,
        /// as the positional methods expect.
        /// </summary>
        private SortedList<int, DataCompression> m_DataCompressionPartitions;
        private readonly bool m_AllowColumnStoreCompressions;
        private readonly bool m_EnforceColumnStoreCompressions;

        static DataCompressionPartitions()
        {
            IDictionary<int, DataCompression> defaultDataCompression = new Dictionary<int, DataCompression>(1);
            defaultDataCompression.Add(1, DataCompression.None);
            IDictionary<int, DataCompression> defaultDataCompressionColumnstore = new Dictionary<int, DataCompression>(1);
            defaultDataCompressionColumnstore.Add(1, DataCompression.Columnstore);

            DefaultDataCompression = new ReadOnlyDictionary<int, DataCompression>(defaultDataCompression);
            DefaultDataCompressionColumnStore = new ReadOnlyDictionary<int, DataCompression>(defaultDataCompressionColumnstore);
        }

        public DataCompressionPartitions(IDatabaseObject parent)
        {
            m_DataCompressionPartitions = new SortedList<int, DataCompression>();
            var index = parent as RelationalIndex;
            // Only a RelationalIndex parent may keep a columnstore setting; any other parent, or
            // null, turns this off.
            m_AllowColumnStoreCompressions = index != null;
            // This can only be true when the allow flag is also true, because both require a
            // RelationalIndex parent.
            m_EnforceColumnStoreCompressions = (index != null && index.Columnstore);
        }

        public bool ContainsKey(int key)
        {
            return m_DataCompressionPartitions.ContainsKey(key);
        }

        public void Add(int key, DataCompression comp)
        {
            m_DataCompressionPartitions.Add(key, comp);
        }

        public bool ContainsIndex(int key)
        {
            // Checks a position, not a key. With keys {1, 3, 7}, ContainsIndex(2) is true (key 7)
            // and ContainsIndex(3) is false.
            return m_DataCompressionPartitions.Values.Count - 1 >= key;
        }

        public DataCompression GetCompressionByIndex(int key)
        {
            // Reads the value at the sorted position, so with keys {1, 3, 7}, index 1 gives the
            // setting of partition 3.
            return OverrideCompression(m_DataCompressionPartitions.Values[key]);
        }

        public DataCompression GetCompressionByPartition(int partition)
        {
            return OverrideCompression(m_DataCompressionPartitions[partition]);
        }

        public bool Remove(int key)
        {
            return m_DataCompressionPartitions.Remove(key);
        }
        
        public bool TryGetValue(int key, out DataCompression value)
        {
            var result = m_DataCompressionPartitions.TryGetValue(key, out value);
            if(result)
            {
                // The override is applied only when the key was found; on a miss, value keeps the
                // default from SortedList.
                value = OverrideCompression(value);
            }
            return result;
        }

        public DataCompression this[int partition]
        {
            get
            {
                return GetCompressionByPartition(partition);
            }
            set
            {
                // Stores the raw value, so a getter may return something else. For example,
                // Columnstore set under a non-index parent reads back as None.
                m_DataCompressionPartitions[partition] = value;
            }
        }

        public ICollection<int> Keys
        {
            get { return m_DataCompressionPartitions.Keys; }
        }

        ICollection<DataCompression> IDictionary<int, DataCompression>.Values
        {
            get
            {
                // Builds a new list of overridden values, so changes to the returned collection do
                // not reach the store.
                return OverrideCompression(m_DataCompressionPartitions.Values);
            }
        }

        public void Add(KeyValuePair<int, DataCompression> item)
        {
            m_DataCompressionPartitions.Add(item.Key, item.Value);
        }

        public void Clear()
        {
            m_DataCompressionPartitions.Clear();
        }

        public bool Contains(KeyValuePair<int, DataCompression> item)
        {
            throw new System.NotSupportedException();
        }

        public void CopyTo(KeyValuePair<int, DataCompression>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<int, DataCompression>>)m_DataCompressionPartitions).CopyTo(array, arrayIndex);
        }

        public bool Remove(KeyValuePair<int, DataCompression> item)
        {
            return m_DataCompressionPartitions.Remove(item.Key);
        }

        public int Count
        {
            get { return m_DataCompressionPartitions.Count; }
        }

        public bool IsReadOnly { get; private set; }

        public bool HasDataCompression()
        {
            // Reads the stored values without the override. Only a setting other than None,
            // Columnstore or ColumnstoreArchive counts as compression.
            return m_DataCompressionPartitions.Any(dcp => dcp.Value != DataCompression.None
                                                      && dcp.Value != DataCompression.Columnstore
                                                      && dcp.Value != DataCompression.ColumnstoreArchive);
        }

        public IEnumerator<KeyValuePair<int, DataCompression>> GetEnumerator()
        {
            foreach (var item in m_DataCompressionPartitions)
            {
                // Yields pairs in ascending partition order, with the override already applied.
                yield return new KeyValuePair<int, DataCompression>(item.Key, OverrideCompression(item.Value));
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// We allow the data compression level stored in DataCompressionPartitions
        /// to be overriden on the fly if columnstore indexes are not allowed.
        /// </summary>
        private DataCompression OverrideCompression(DataCompression comp)
        {
            // Example: with a non-index parent, a stored Columnstore or ColumnstoreArchive becomes
            // None, and any other value passes through unchanged.
            if(!m_AllowColumnStoreCompressions)
            {
                return ((comp == DataCompression.Columnstore || comp == DataCompression.ColumnstoreArchive) ? DataCompression.None : comp);
            }
            // Example: under a columnstore index, any stored value that is not Columnstore or
            // ColumnstoreArchive is reported as Columnstore.
            if(m_EnforceColumnStoreCompressions && comp != DataCompression.Columnstore && comp != DataCompression.ColumnstoreArchive)
            {
                return DataCompression.Columnstore;
            }
            return comp;
        }

        private IList<DataCompression> OverrideCompression(IEnumerable<DataCompression> comps)
        {
            return comps.Select(OverrideCompression).ToList();
        }

		/// <summary>
		/// Gets the contents of the DataCompressionPartitions in read-only form for the purposes of serialisation.
		/// </summary>
		/// <returns>Read-only form of the internal collection.</returns>
        internal IEnumerable<KeyValuePair<int, DataCompression>> GetSerializableList()
        {
            // Wraps the raw stored values, not overridden ones, so serialisation keeps what was
            // set.
            return new ReadOnlyDictionary<int, DataCompression>(m_DataCompressionPartitions);
        }

        public DataCompressionPartitions Clone(IDatabaseObject parent)
        {
            var clone = new DataCompressionPartitions(parent);
            // Copies the raw entries, but the flags come from the new parent. The clone can
            // therefore report different values than this instance.
            clone.m_DataCompressionPartitions = new SortedList<int, DataCompression>(this.m_DataCompressionPartitions);

            return clone;
        }

        public void AddOrUpdatePartition(int partitionId, DataCompression compression)
        {
            // Adds the partition if it is missing, or replaces its value if it exists. Add, by
            // contrast, throws on a duplicate key.
            m_DataCompressionPartitions[partitionId] = compression;
        }

        /// <summary>
        /// The sorted positions at which this set and another set of the same size differ.
        /// </summary>
        internal IEnumerable<int> IndexDifferences(DataCompressionPartitions other)
        {
            for (int i = 0; i < Count; i++)
            {
                // Compares by sorted position, each side applying its own override. Positions
                // beyond the other set's size count as differences.
                if (!other.ContainsIndex(i) || GetCompressionByIndex(i) != other.GetCompressionByIndex(i))
                    yield return i;
            }
        }

        internal IEnumerable<KeyValuePair<DataCompression, List<int>>> GroupByDataCompression()
        {
            // Every enum member gets an empty list up front, so the lookup below needs no
            // existence check.
            var dataCompressionTypes = (DataCompression[])Enum.GetValues(typeof(DataCompression));
            var dictionary = new Dictionary<DataCompression, List<int>>(dataCompressionTypes.Length);
            foreach (var dataCompression in dataCompressionTypes)
            {
                dictionary.Add(dataCompression, new List<int>());
            }

            // Enumerating this yields overridden values in ascending key order, so each group's
            // partition list is ascending.
            foreach (var partition in this)
            {
                dictionary[partition.Value].Add(partition.Key);
            }

            // Drops the compression types that no partition uses.
            return dictionary.Where(pair => pair.Value.Any());
        }
    }
}
