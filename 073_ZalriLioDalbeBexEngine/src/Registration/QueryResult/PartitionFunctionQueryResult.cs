/*
 * Maps each partition-function row into a PartitionFunctionQueryResult through
 * QueryResult.CreateFrom.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class PartitionFunctionQueryResult
    {
        public int Length { get; set; }
        public bool OnRight { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }

        internal static IEnumerable<PartitionFunctionQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            // All four columns are hard-cast, so a DBNull or differently typed value throws
            // InvalidCastException. Length is filled from fanout and ID from function_id.
            return QueryResult.CreateFrom(status, resultSet,
                r => new PartitionFunctionQueryResult
                    {
                        Name = (string) r["name"],
                        ID = (int) r["function_id"],
                        Length = (int) r["fanout"],
                        OnRight = (bool) r["boundary_value_on_right"]
                    });
        }
    }
}
