/*
 * Reads table column metadata as a two-level join. An inner reader merges the base column query
 * with the collection-type query on a two-column owner and object key. Its columns are rearranged
 * by a mapping and used as base data for the outer reader, which merges four more queries on an
 * owner, table and column key. No comparer is given, so rows keep base order, with copies from
 * one-to-many matches placed after their original.
 */
using System;
using System.Data;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    #region ColumnJoinClause

    /// <summary>
    /// Value key compared field by field with ordinal, case-sensitive string equality; the hash
    /// combines the three field hashes with XOR.
    /// </summary>
    internal struct ColumnJoinClause : IEquatable<ColumnJoinClause>
    {
        private readonly string m_Owner;
        private readonly string m_Table;
        private readonly string m_Column;

        public ColumnJoinClause(string owner, string table, string column)
        {
            m_Owner = owner;
            m_Table = table;
            m_Column = column;
        }

        public bool Equals(ColumnJoinClause other)
        {
            return m_Owner == other.m_Owner && m_Table == other.m_Table && m_Column == other.m_Column;
        }

        public override bool Equals(object obj)
        {
            return obj is ColumnJoinClause && Equals((ColumnJoinClause)obj);
        }

        public override int GetHashCode()
        {
            return m_Owner.GetHashCode() ^ m_Table.GetHashCode() ^ m_Column.GetHashCode();
        }

        public override string ToString()
        {
            return m_Owner + "." + m_Table + "." + m_Column;
        }
    }

    #endregion

    internal sealed class NineIColumnsDataReader : JoinDataReader<ColumnJoinClause>
    {
        private sealed class NineIColumnsBaseDataReader : JoinDataReader<ObjectsJoinClause>
        {
            public NineIColumnsBaseDataReader(DatabaseScripts scripts, Func<string, IDataReader> getData, Action checkCancel)
                : base(
                    scripts.GetNineIColumnsBaseScript(),
                    new[]
                    {
                        scripts.GetNineIColumnsCollTypesScript(),
                    },
                    ObjectsJoinClause.GetJoinClause,
                    getData,
                    2,
                    checkCancel
                )
            {
            }
        }

        /// <summary>
        /// The nested reader, and all its queries, run only when the outer constructor calls
        /// GetData inside its using block. Each array entry is the destination position for the
        /// nested reader's column at that index, so the first entry sends its column 0 to position
        /// 2.
        /// </summary>
        private static QueryData GetBaseDataQuery(DatabaseScripts scripts, Func<string, IDataReader> getData, Action checkCancel)
        {
            return new QueryData(
                () => new NineIColumnsDataReader.NineIColumnsBaseDataReader(scripts, getData, checkCancel),
                new[]
                {
                    2,  // column_name
                    3,  // column_id
                    4,  // data_default
                    0,  // owner
                    1,  // table_name
                    5,  // data_type - DataObjectNineI.GetAdaptedType
                    6,  // data_length
                    7,  // data_precision
                    8,  // data_scale
                    9,  // nullable
                    10, // coll_owner
                    11, // coll_name
                    12, // base_datatype - DataObjectNineI.GetAdaptedType
                    13, // is_xml_type
                    14, // xml_schema
                    15, // referenced_tablespace_name
                    16, // sd_tablespace_name
                    17, // id1
                    18, // is_identity
                    19, // generation_type
                    20, // start_with 
                    21, // increment_by
                    22, // max_value
                    23, // min_value
                    24, // cycle_flag
                    25, // elementary_col_position
                    26, // stored_in
                    27, // ordered_flag
                    28, // encryption_alg
                }
            );
        }

        /// <summary>
        /// The key is built from the first three entries of each raw row, and a base row is indexed
        /// only when its first three mapped columns are all non-null. The casts are to string, so
        /// any other non-null value there throws InvalidCastException.
        /// </summary>
        public NineIColumnsDataReader(DatabaseScripts scripts, Func<string, IDataReader> getData, Action checkCancel)
            : base(
                GetBaseDataQuery(scripts, getData, checkCancel),
                new[]
                {
                    scripts.GetNineIColumnsObjColattrsScript(),
                    scripts.GetNineIColumnsConsObjColumnsScript(),
                    scripts.GetNineIColumnsNestedTablesScript(),
                    scripts.GetNineIColumnsCommentsScript(),
                },
                data => new ColumnJoinClause((string)data[0], (string)data[1], (string)data[2]),
                getData,
                3,
                checkCancel
            )
        {
        }
    }
}
