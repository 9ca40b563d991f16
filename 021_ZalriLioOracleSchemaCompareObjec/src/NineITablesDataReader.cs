/*
 * Reads table metadata by merging the base table query with six further queries on an owner and
 * object key, each filling only columns still empty after the earlier ones.
 */
using System;
using System.Data;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    internal sealed class NineITablesDataReader : JoinDataReader<ObjectsJoinClause>
    {
        /// <summary>
        /// Rows are sorted by position 10 alone, with nulls first; as Array.Sort is unstable, rows
        /// with equal values there come out in no guaranteed order.
        /// </summary>
        public NineITablesDataReader(DatabaseScripts scripts, Func<string, IDataReader> getData, Action checkCancel)
            : base(
                scripts.GetNineITablesBaseScript(),
                new[]
                {
                    scripts.GetNineITablesCommentsScript(),
                    scripts.GetNineITablesMViewsScript(),
                    scripts.GetNineITablesPartTablesScript(),
                    scripts.GetNineITablesExternalTablesScript(),
                    scripts.GetNineITablesExternalLocationsScript(),
                    scripts.GetNineITablesMViewLogssScript(),
                },
                ObjectsJoinClause.GetJoinClause,
                getData,
                2,
                checkCancel,
                new RowComparer(
                    new[]
                    {
                        10 // cluster_owner
                    }
                )
            )
        {
        }
    }
}
