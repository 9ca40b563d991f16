/*
 * Maps each row of a table-type query result to one SqlTableUdtResult. It passes the status, the
 * result set and a per-row lambda to QueryResult.CreateFrom.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class SqlTableUdtResult
    {
        /// <summary>
        /// Taken from the type_table_object_id column. Like UDTSchema, UDTName and TableName, it is
        /// read with a hard cast, so DBNull throws.
        /// </summary>
        public int TableID { get; set; }
        public string TableName { get; set; }
        public string UDTName { get; set; }
        public string UDTSchema { get; set; }
        /// <summary>
        /// The only value read through GetSafeValue&lt;bool&gt;, from the MemoryOptimized column.
        /// </summary>
        public bool IsMemoryOptimized { get; set; }

        internal static IEnumerable<SqlTableUdtResult> CreateFrom(ICancellationStatus status,
                                                                DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r =>
                                                new SqlTableUdtResult
                                                    {
                                                        UDTSchema = (string) r["type_schema"],
                                                        UDTName = (string) r["type_name"],
                                                        TableName = (string) r["table_name"],
                                                        TableID = (int) r["type_table_object_id"],
                                                        IsMemoryOptimized = r.GetSafeValue<bool>("MemoryOptimized")
                                                    });
        }
    }
}
