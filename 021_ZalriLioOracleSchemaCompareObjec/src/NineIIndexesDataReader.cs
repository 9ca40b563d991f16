/*
 * Reads index metadata by merging the base index query with the column and partition queries on an
 * owner and object key.
 */
using System;
using System.Data;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    internal sealed class NineIIndexesDataReader : JoinDataReader<ObjectsJoinClause>
    {
        /// <summary>
        /// Rows are sorted by positions 3, 4, 0, 1 and 41 in that order, with null values first at
        /// each step.
        /// </summary>
        public NineIIndexesDataReader(DatabaseScripts scripts, Func<string, IDataReader> getData, Action checkCancel)
            : base(
                scripts.GetNineIIndexesBaseScript(),
                new[]
                {
                    scripts.GetNineIIndexesColumnsScript(),
                    scripts.GetNineIIndexesPartitionsScript(),
                },
                ObjectsJoinClause.GetJoinClause,
                getData,
                2,
                checkCancel,
                new RowComparer(
                    new[]
                    {
                        3,  // column_position
                        4,  // key_type
                        0,  // owner
                        1,  // index_name
                        41, // nested
                    }
                )
            )
        {
        }
    }
}
