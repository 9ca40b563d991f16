/*
 * Reads view metadata by merging the base view query with object and comment queries on an owner
 * and object key, keeping base order since no comparer is given.
 */
using System;
using System.Data;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    internal sealed class NineIViewsDataReader : JoinDataReader<ObjectsJoinClause>
    {
        public NineIViewsDataReader(DatabaseScripts scripts, Func<string, IDataReader> getData, Action checkCancel)
            : base(
                scripts.GetNineIViewsBaseScript(),
                new[]
                {
                    scripts.GetNineIViewsObjectsScript(),
                    scripts.GetNineIViewsCommentsScript(),
                },
                ObjectsJoinClause.GetJoinClause,
                getData,
                2,
                checkCancel
            )
        {
        }
    }
}
