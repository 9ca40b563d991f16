/*
 * Builds an in-memory, read-only data reader by running one base query and then any number of join
 * queries, merging each join row into the stored rows that share its join key. Every query's
 * columns are placed into one common row layout through a column mapping. Rows are written to a
 * RowStore, a linked list of store indexes fixes their output order, and a JoinRowDictionary maps
 * each join key to that list's nodes. All reading and merging happens in the constructor;
 * afterwards NextRow only walks the finished list, or a sorted array when a comparer is supplied.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.Utils.DataReaders;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    #region JoinDataReader<TJoinKey>

    /// <summary>
    /// TJoinKey needs value equality because keys from base rows and join rows are matched through
    /// dictionaries; subclasses supply the queries, the key extractor and the number of leading key
    /// columns.
    /// </summary>
    internal abstract class JoinDataReader<TJoinKey> : ArrayDataReaderBase
        where TJoinKey : IEquatable<TJoinKey>
    {
        #region QueryData

        /// <summary>
        /// Pairs a deferred data source with its column mapping and join type; the source runs only
        /// when GetData is invoked, so a nested JoinDataReader can serve as base data.
        /// </summary>
        protected sealed class QueryData
        {
            private readonly Func<IDataReader> m_GetData;
            private readonly IList<int> m_ColumnMapping;
            private readonly JoinType m_JoinType;

            /// <summary>
            /// Defers running scriptInfo.Query through getData until GetData is called.
            /// </summary>
            public QueryData(NineIScriptInformation scriptInfo, Func<string, IDataReader> getData)
                : this(() => getData(scriptInfo.Query), scriptInfo.ColumnMapping, scriptInfo.JoinType)
            {
            }

            /// <summary>
            /// columnMapping[i] is the destination column in the combined row for source column i;
            /// its length decides how many source columns are read, so any further source columns
            /// are ignored.
            /// </summary>
            public QueryData(Func<IDataReader> getData, IList<int> columnMapping, JoinType joinType = JoinType.Left)
            {
                m_GetData = getData;
                m_ColumnMapping = columnMapping;
                m_JoinType = joinType;
            }

            public Func<IDataReader> GetData
            {
                get { return m_GetData; }
            }

            public IList<int> ColumnMapping
            {
                get { return m_ColumnMapping; }
            }

            public JoinType JoinType
            {
                get { return m_JoinType; }
            }
        }

        #endregion

        #region RowComparer

        /// <summary>
        /// Orders rows by the listed positions in turn, like an ORDER BY: the first column whose
        /// values differ decides. With columns {3, 0}, rows with equal column 3 are ordered by
        /// column 0.
        /// </summary>
        protected sealed class RowComparer : IComparer<object[]>
        {
            private readonly IEnumerable<int> m_Columns;

            public RowComparer(IEnumerable<int> columns)
            {
                m_Columns = columns;
            }

            public int Compare(object[] x, object[] y)
            {
                foreach (int col in m_Columns)
                {
                    int result = Compare(x[col], y[col]);
                    if (result != 0)
                        return result;
                }
                return 0;
            }

            /// <summary>
            /// Reference-equal values, including two nulls, are equal. A null or any value without
            /// IComparable sorts before a comparable one, and two such values count as equal, so x
            /// = null, y = 5 gives -1; otherwise x's CompareTo decides.
            /// </summary>
            private static int Compare(object x, object y)
            {
                if (x == y)
                    return 0;

                IComparable xComp = x as IComparable;
                bool xIsNull = (xComp == null);
                bool yIsNull = !(y is IComparable);
                if (xIsNull && yIsNull)
                    return 0;

                if (xIsNull)
                    return -1;

                if (yIsNull)
                    return 1;

                return xComp.CompareTo(y);
            }
        }

        #endregion

        #region StringCache

        /// <summary>
        /// Fixes the second argument of the base Cache call to the value given at construction,
        /// numJoinCols in the constructor below, so callers pass only the row.
        /// </summary>
        private sealed class StringCache : ZalriLio.Oracle.Utils.StringCache
        {
            private readonly int m_RowNum;

            public StringCache(int rowNum)
            {
                m_RowNum = rowNum;
            }

            public new void Cache(object[] row)
            {
                base.Cache(row, m_RowNum);
            }
        }

        #endregion

        /// <summary>
        /// One past the highest destination column in any mapping; a position that no mapping
        /// targets keeps a null type and name.
        /// </summary>
        private readonly int m_FieldCount;
        private readonly Type[] m_FieldTypes;
        private readonly string[] m_FieldNames;
        /// <summary>
        /// Source for NextRow: either a RowEnumerator reading lazily from the store or an
        /// enumerator over a fully sorted array.
        /// </summary>
        private readonly IEnumerator<object[]> m_RowEnumerator;

        protected JoinDataReader(NineIScriptInformation baseScript, IEnumerable<NineIScriptInformation> joinScripts, Func<object[], TJoinKey> getJoinObject, Func<string, IDataReader> getData, int numJoinCols, Action checkCancel, IComparer<object[]> columnSort = null)
            : this(new QueryData(baseScript, getData), joinScripts, getJoinObject, getData, numJoinCols, checkCancel, columnSort)
        {
        }

        /// <summary>
        /// Reads base rows first, then each join query in the given order, so a later query only
        /// fills columns still empty after the earlier ones.
        /// </summary>
        protected JoinDataReader(QueryData baseData, IEnumerable<NineIScriptInformation> joinScripts, Func<object[], TJoinKey> getJoinObject, Func<string, IDataReader> getData, int numJoinCols, Action checkCancel, IComparer<object[]> columnSort = null)
        {
            // Select is lazy, so each enumeration of joinData creates fresh QueryData wrappers; no
            // script is executed until its GetData is called.
            IEnumerable<QueryData> joinData = joinScripts.Select(info => new QueryData(info, getData));

            // determine field count
            foreach (QueryData data in GetAllScriptInformation(baseData, joinData))
                foreach (int col in data.ColumnMapping)
                    if (col >= m_FieldCount)
                        m_FieldCount = col + 1;

            // build arrays
            m_FieldTypes = new Type[m_FieldCount];
            m_FieldNames = new string[m_FieldCount];

            // populate row store
            SingleLinkedList<int> rowIndexes = new SingleLinkedList<int>();
            // Maps each join key to the list nodes of the rows carrying it, so a join row can find
            // and update those rows in place without scanning.
            JoinRowDictionary<TJoinKey, SingleLinkedList<int>.Node> joins = new JoinRowDictionary<TJoinKey, SingleLinkedList<int>.Node>();
            StringCache cache = new StringCache(numJoinCols);

            // Declared outside the try so the catch can dispose the store if reading, merging or
            // cancellation throws.
            RowStore rowStore = null;
            try
            {
                // m_FieldTypes is still all null here; its entries are assigned by the populate
                // methods that follow.
                rowStore = new RowStore(m_FieldTypes);

                // checkCancel can only stop the constructor by throwing, which the catch below
                // turns into disposing the store.
                checkCancel();

                // populate base data
                PopulateBaseColumns(baseData, rowIndexes, joins, getJoinObject, rowStore, cache, checkCancel, numJoinCols);

                // populate join data
                foreach (QueryData data in joinData)
                {
                    checkCancel();

                    PopulateJoinedData(data, rowIndexes, joins, getJoinObject, rowStore, cache, checkCancel);
                }

                if (columnSort != null)
                {
                    // Sorting needs every row in memory, so each stored row is read back in
                    // linked-list order, after which the store is no longer needed.
                    object[][] allData = new object[rowIndexes.Count][];

                    int pos = 0;
                    foreach (int index in rowIndexes)
                    {
                        checkCancel();

                        allData[pos++] = rowStore.ReadRow(index, cache);
                    }

                    // Cleared after disposing so the catch does not dispose the store a second
                    // time if the sort or a later cancellation throws.
                    rowStore.Dispose();
                    rowStore = null;

                    checkCancel();

                    // Array.Sort is not stable, so rows the comparer treats as equal come out in
                    // no guaranteed order.
                    Array.Sort(allData, columnSort);

                    m_RowEnumerator = ((IEnumerable<object[]>)allData).GetEnumerator();
                }
                else
                {
                    // The RowEnumerator takes over the store and disposes it later, so it stays
                    // open here.
                    m_RowEnumerator = new RowEnumerator(rowStore, rowIndexes);
                }
            }
            catch
            {
                if (rowStore != null)
                    rowStore.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Yields the base query followed by the join queries; used only to size the combined row.
        /// </summary>
        private static IEnumerable<QueryData> GetAllScriptInformation(QueryData baseData, IEnumerable<QueryData> joinData)
        {
            yield return baseData;
            foreach (var scriptInfo in joinData)
                yield return scriptInfo;
        }

        /// <summary>
        /// Types and names come from the base reader and overwrite any earlier value. Each row is
        /// mapped into the combined layout, written to the store and appended to rowIndexes. Only
        /// rows whose first numJoinCols mapped columns are all non-null and non-DBNull are indexed
        /// in joins, so a base row with an empty key column is kept but never receives joined data.
        /// </summary>
        private void PopulateBaseColumns(QueryData data, SingleLinkedList<int> rowIndexes, JoinRowDictionary<TJoinKey, SingleLinkedList<int>.Node> joins, Func<object[], TJoinKey> getJoinObject, RowStore rowStore, StringCache cache, Action checkCancel, int numJoinCols)
        {
            using (IDataReader reader = data.GetData())
            {
                for (int sourceColumn = 0; sourceColumn < data.ColumnMapping.Count; sourceColumn++)
                {
                    int destColumn = data.ColumnMapping[sourceColumn];
                    m_FieldTypes[destColumn] = reader.GetFieldType(sourceColumn);
                    m_FieldNames[destColumn] = reader.GetName(sourceColumn);
                }

                // row is reused for every record and sized to the reader; mapped has the combined
                // width.
                object[] row = new object[reader.FieldCount];
                object[] mapped = new object[m_FieldCount];

                while (reader.Read())
                {
                    reader.GetValues(row);

                    cache.Cache(row);

                    // Clearing keeps columns this mapping does not cover null instead of holding
                    // the previous row's values.
                    Array.Clear(mapped, 0, mapped.Length);
                    for (int sourceColumn = 0; sourceColumn < data.ColumnMapping.Count; sourceColumn++)
                        mapped[data.ColumnMapping[sourceColumn]] = row[sourceColumn];

                    // write row
                    SingleLinkedList<int>.Node storeIndex = rowIndexes.AddLast(rowStore.WriteRow(mapped));

                    // index
                    var idx = Array.FindIndex(mapped, 0, numJoinCols, DatabaseUtils.IsNullOrDBNull);
                    // The key comes from the raw source row, while the null check used the mapped
                    // row; several rows with one key all go into that key's list.
                    if (idx < 0)
                        joins.Add(getJoinObject(row), storeIndex);

                    checkCancel();
                }
            }
        }

        /// <summary>
        /// Merges one join query into the stored rows. For each join row whose key is indexed,
        /// every row with that key is copied with its null or DBNull mapped columns filled from the
        /// join row, so existing values are never overwritten. A key's first join row replaces the
        /// stored rows; each further join row adds new copies of the rows as they were before this
        /// query, so a one-to-many match yields extra output rows. Join rows with no match are
        /// dropped. For an inner join, rows whose key, read from the stored row, found no match are
        /// finally removed from rowIndexes.
        /// </summary>
        private void PopulateJoinedData(QueryData data, SingleLinkedList<int> rowIndexes, JoinRowDictionary<TJoinKey, SingleLinkedList<int>.Node> joins, Func<object[], TJoinKey> getJoinObject, RowStore rowStore, StringCache cache, Action checkCancel)
        {
            using (IDataReader reader = data.GetData())
            {
                for (int sourceColumn = 0; sourceColumn < data.ColumnMapping.Count; sourceColumn++)
                {
                    int destColumn = data.ColumnMapping[sourceColumn];

                    // Only a column that no earlier query has described takes its type and name
                    // from this reader.
                    if (m_FieldTypes[destColumn] == null)
                    {
                        m_FieldTypes[destColumn] = reader.GetFieldType(sourceColumn);
                        m_FieldNames[destColumn] = reader.GetName(sourceColumn);
                    }
                }

                // Per key, the store indexes the matching rows had before this query touched them;
                // the presence of a key also records that it matched, which the inner-join cleanup
                // relies on.
                Dictionary<TJoinKey, int[]> joinBaselines = new Dictionary<TJoinKey, int[]>();
                object[] row = new object[reader.FieldCount];
                while (reader.Read())
                {
                    reader.GetValues(row);

                    cache.Cache(row);

                    TJoinKey joinKey = getJoinObject(row);

                    JoinRowDictionary<TJoinKey, SingleLinkedList<int>.Node>.ValueList joinRow;
                    if (joins.TryGetValueList(joinKey, out joinRow))
                    {
                        object[][] joinedRows;
                        bool doRemove;
                        int[] joinBaseline;
                        // Later join rows for a key start from these baseline rows rather than the
                        // merged ones, so values from one join row never leak into another's copy.
                        if (joinBaselines.TryGetValue(joinKey, out joinBaseline))
                        {
                            doRemove = true;
                            joinedRows = ToArray(
                                joinBaseline,
                                i => (object[])rowStore.ReadRow(i)
                                );
                        }
                        else
                        {
                            doRemove = false;
                            // First join row for this key: the current indexes are captured before
                            // they are replaced below.
                            joinBaseline = ToArray(
                                joinRow,
                                node => node.Value
                                );
                            joinBaselines.Add(joinKey, joinBaseline);
                            joinedRows = ToArray(
                                joinRow,
                                node => (object[])rowStore.ReadRow(node.Value)
                                );
                        }

                        // Example: a base row at store index 0 has key K; the first join row for K
                        // writes a merged copy at index 5 and repoints the node from 0 to 5; a
                        // second join row reads index 0 again, writes index 6 and inserts a node
                        // after the first, so the list holds 5 then 6 and K's value list has two
                        // nodes.
                        for (int i = 0; i < joinedRows.Length; i++)
                        {
                            for (int sourceColumn = 0; sourceColumn < data.ColumnMapping.Count; sourceColumn++)
                            {
                                int destColumn = data.ColumnMapping[sourceColumn];

                                if (joinedRows[i][destColumn].IsNullOrDBNull())
                                    joinedRows[i][destColumn] = row[sourceColumn];
                            }

                            // Merged rows are always appended to the store rather than
                            // overwriting, which keeps the baseline rows readable for later join
                            // rows of the same key.
                            int newIndex = rowStore.WriteRow(joinedRows[i]);

                            if (doRemove)
                            {
                                // joinRow[i] is still the i-th original node because new nodes go
                                // to the end of the key's list, beyond the baseline count.
                                SingleLinkedList<int>.Node newNode = rowIndexes.AddAfter(joinRow[i], newIndex);
                                joinRow.Add(newNode);
                            }
                            else
                            {
                                // The node is changed in place, which alters what rowIndexes
                                // yields and what joins returns for this key without changing the
                                // list's structure.
                                joinRow[i].Value = newIndex;
                            }
                        }
                    }

                    checkCancel();
                }

                // do clean up
                if (data.JoinType == JoinType.Inner)
                    rowIndexes.RemoveAll(
                        index => !joinBaselines.ContainsKey(getJoinObject((object[])rowStore.ReadRow(index)))
                    );
            }
        }

        /// <summary>
        /// Reads only through Count and the indexer, which is how ValueList is consumed here.
        /// </summary>
        private static TOutput[] ToArray<TInput, TOutput>(IList<TInput> list, Converter<TInput, TOutput> converter)
        {
            TOutput[] arr = new TOutput[list.Count];
            for (int i = 0; i < list.Count; i++)
                arr[i] = converter(list[i]);
            return arr;
        }

        public sealed override int FieldCount
        {
            get { return m_FieldCount; }
        }

        /// <summary>
        /// Exact, case-sensitive match on the collected names; returns -1 when nothing matches.
        /// </summary>
        public sealed override int GetOrdinal(string name)
        {
            return Array.FindIndex(m_FieldNames, s => s == name);
        }

        public sealed override string GetName(int i)
        {
            return m_FieldNames[i];
        }

        public sealed override Type GetFieldType(int i)
        {
            return m_FieldTypes[i];
        }

        /// <summary>
        /// Returns false with data set to null once the enumerator is exhausted.
        /// </summary>
        protected sealed override bool NextRow(out object[] data)
        {
            if (!m_RowEnumerator.MoveNext())
            {
                data = null;
                return false;
            }

            data = m_RowEnumerator.Current;
            return true;
        }

        /// <summary>
        /// Disposing the enumerator also disposes the store when rows are read lazily; in the
        /// sorted case the store was released in the constructor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_RowEnumerator != null)
                m_RowEnumerator.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Reads each row from the store only when Current is accessed and owns the store,
        /// releasing it in Dispose.
        /// </summary>
        private sealed class RowEnumerator : IEnumerator<object[]>
        {
            private readonly RowStore m_RowStore;
            private readonly IEnumerator<int> m_Enumerator;

            public RowEnumerator(RowStore rowStore, IEnumerable<int> enumerable)
            {
                m_RowStore = rowStore;
                m_Enumerator = enumerable.GetEnumerator();
            }

            public object[] Current
            {
                // Every access reads the row from the store again rather than keeping it.
                get { return m_RowStore.ReadRow(m_Enumerator.Current); }
            }

            object System.Collections.IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                return m_Enumerator.MoveNext();
            }

            public void Reset()
            {
                m_Enumerator.Reset();
            }

            public void Dispose()
            {
                if (m_Enumerator != null)
                    m_Enumerator.Dispose();

                if (m_RowStore != null)
                    m_RowStore.Dispose();
            }
        }
    }

    #endregion

    #region JoinRowDictionary<TKey, TValue>

    /// <summary>
    /// Multimap keeping a key in m_SingleValues while it has one value and moving it to
    /// m_MultipleValues on the second, so the common single-value case allocates no list; no key is
    /// ever in both.
    /// </summary>
    internal sealed class JoinRowDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> m_SingleValues = new Dictionary<TKey, TValue>();
        private readonly Dictionary<TKey, List<TValue>> m_MultipleValues = new Dictionary<TKey, List<TValue>>();

        /// <summary>
        /// Example: Add(K, a) stores a as single; Add(K, b) removes it and creates [a, b]; Add(K,
        /// c) appends to give [a, b, c].
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            TValue existingValue;
            if (!m_SingleValues.TryGetValue(key, out existingValue) && !m_MultipleValues.ContainsKey(key))
            {
                m_SingleValues.Add(key, value);
            }
            else
            {
                List<TValue> list;
                if (!m_MultipleValues.TryGetValue(key, out list))
                {
                    m_SingleValues.Remove(key);

                    // Initial size of 2 since we expect the multiple values case to be less common than the single case
                    m_MultipleValues.Add(key, new List<TValue>(2) { existingValue, value });
                }
                else
                {
                    list.Add(value);
                }
            }
        }

        /// <summary>
        /// Returns a live view rather than a copy, so later Adds, including the move to list
        /// storage, show through it.
        /// </summary>
        public bool TryGetValueList(TKey key, out ValueList valueList)
        {
            if (m_SingleValues.ContainsKey(key) || m_MultipleValues.ContainsKey(key))
            {
                valueList = new ValueList(this, key);
                return true;
            }

            valueList = null;
            return false;
        }

        #region ValueList

        /// <summary>
        /// Each member looks the key up in the parent again, which keeps the view valid after Add
        /// promotes the key; members assume the key exists, as TryGetValueList ensures.
        /// </summary>
        public sealed class ValueList : IList<TValue>
        {
            private readonly JoinRowDictionary<TKey, TValue> m_Parent;
            private readonly TKey m_Key;

            internal ValueList(JoinRowDictionary<TKey, TValue> parent, TKey key)
            {
                m_Parent = parent;
                m_Key = key;
            }

            /// <summary>
            /// Reports 1 whenever the key is not in the multiple-values map.
            /// </summary>
            public int Count
            {
                get
                {
                    List<TValue> list;
                    if (!m_Parent.m_MultipleValues.TryGetValue(m_Key, out list))
                        return 1;
                    return list.Count;
                }
            }

            /// <summary>
            /// With single storage only index 0 is valid; any other index throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public TValue this[int index]
            {
                get
                {
                    List<TValue> list;
                    if (m_Parent.m_MultipleValues.TryGetValue(m_Key, out list))
                    {
                        return list[index];
                    }
                    else
                    {
                        if (index == 0)
                            return m_Parent.m_SingleValues[m_Key];
                        else
                            throw new ArgumentOutOfRangeException();
                    }
                }
                // ReSharper disable ValueParameterNotUsed
                set { throw new NotImplementedException("JoinRowDictionary.ValueList[int]"); }
                // ReSharper restore ValueParameterNotUsed
            }

            /// <summary>
            /// Goes through the parent so the switch from single to list storage happens there.
            /// </summary>
            public void Add(TValue item)
            {
                m_Parent.Add(m_Key, item);
            }

            public bool Contains(TValue item)
            {
                List<TValue> list;
                if (!m_Parent.m_MultipleValues.TryGetValue(m_Key, out list))
                {
                    return EqualityComparer<TValue>.Default.Equals(m_Parent.m_SingleValues[m_Key], item);
                }
                else
                {
                    return list.Contains(item);
                }
            }

            bool ICollection<TValue>.IsReadOnly
            {
                get { return false; }
            }

            void ICollection<TValue>.Clear()
            {
                throw new NotImplementedException("JoinRowDictionary.ValueList.Clear");
            }

            void ICollection<TValue>.CopyTo(TValue[] array, int arrayIndex)
            {
                throw new NotImplementedException("JoinRowDictionary.ValueList.CopyTo");
            }

            int IList<TValue>.IndexOf(TValue item)
            {
                throw new NotImplementedException("JoinRowDictionary.ValueList.IndexOf");
            }

            void IList<TValue>.Insert(int index, TValue item)
            {
                throw new NotImplementedException("JoinRowDictionary.ValueList.Insert");
            }

            bool ICollection<TValue>.Remove(TValue item)
            {
                throw new NotImplementedException("JoinRowDictionary.ValueList.Remove");
            }

            void IList<TValue>.RemoveAt(int index)
            {
                throw new NotImplementedException("JoinRowDictionary.ValueList.RemoveAt");
            }

            public IEnumerator<TValue> GetEnumerator()
            {
                List<TValue> list;
                if (!m_Parent.m_MultipleValues.TryGetValue(m_Key, out list))
                    return GetSingleEnumerator();
                return list.GetEnumerator();
            }

            /// <summary>
            /// Wraps a single stored value in a one-item iterator.
            /// </summary>
            private IEnumerator<TValue> GetSingleEnumerator()
            {
                yield return m_Parent.m_SingleValues[m_Key];
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        #endregion
    }

    #endregion
}
