/*
 * Reads indextype metadata by merging the base query with the operator and comment queries on an
 * owner and object key.
 */
using System;
using System.Data;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    internal sealed class NineIIndextypesDataReader : JoinDataReader<ObjectsJoinClause>
    {
        /// <summary>
        /// Rows are sorted by positions 0, 1 and 8 in turn; rows equal on all three come out in no
        /// guaranteed order.
        /// </summary>
        public NineIIndextypesDataReader(DatabaseScripts scripts, Func<string, IDataReader> getData, Action checkCancel)
            : base(
                scripts.GetNineIIndextypesBaseScript(),
                new[]
                {
                    scripts.GetNineIIndextypesOperatorsScript(),
                    scripts.GetNineIIndextypesCommentsScript(),
                },
                ObjectsJoinClause.GetJoinClause,
                getData,
                2,
                checkCancel,
                new RowComparer(
                    new[]
                    {
                        0, // owner
                        1, // indextype_name
                        8  // operator_index
                    }
                )
            )
        {
        }
    }
}
