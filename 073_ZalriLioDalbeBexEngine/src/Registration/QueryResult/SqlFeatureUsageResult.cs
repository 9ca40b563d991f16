/*
 * Reads a one-row summary of how many objects use particular SQL Server features, from stretch and
 * memory-optimized tables to Always Encrypted keys and columns and graph tables.
 * QueryResult.CreateFrom maps rows with GetSafeValue, and SingleOrDefault reduces them to one
 * object. An empty result gives null, and more than one row throws InvalidOperationException.
 */
using System.Linq;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class SqlFeatureUsageResult
    {
        /// <summary>
        /// The setters are private, so the values are assigned only by the object initializer in
        /// CreateFrom.
        /// </summary>
        public int StretchTableCount { get; private set; }
        public int PredicatedStretchTableCount { get; private set; }
        public int InMemoryTableCount { get; private set; }
        public int TemporalTableCount { get; private set; }
        public int ColumnMasterKeyCount { get; private set; }
        public int ColumnEncryptionKeyCount { get; private set; }
        public int NativelyCompiledUdfs { get; private set; }
        public int AlwaysEncryptedColumns { get; private set; }

        // SqlServer 2017 Graph Features
        public int GraphTableCount { get; private set; }
        /// <summary>
        /// Node and edge counts come from their own columns rather than being derived from
        /// GraphTableCount.
        /// </summary>
        public int NodeTableCount { get; private set; }
        public int EdgeTableCount { get; private set; }

        internal static SqlFeatureUsageResult CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r => new SqlFeatureUsageResult
            {
                StretchTableCount = r.GetSafeValue<int>("remote_data_archive_tables"),
                PredicatedStretchTableCount = r.GetSafeValue<int>("filtered_remote_data_archive_tables"),
                InMemoryTableCount = r.GetSafeValue<int>("memory_optimized_tables"),
                TemporalTableCount = r.GetSafeValue<int>("temporal_tables"),
                ColumnMasterKeyCount = r.GetSafeValue<int>("column_master_keys"),
                ColumnEncryptionKeyCount = r.GetSafeValue<int>("column_encryption_keys"),
                NativelyCompiledUdfs = r.GetSafeValue<int>("natively_compiled_udfs"),
                AlwaysEncryptedColumns = r.GetSafeValue<int>("always_encrypted_columns"),
                GraphTableCount = r.GetSafeValue<int>("graph_tables"),
                NodeTableCount = r.GetSafeValue<int>("node_tables"),
                EdgeTableCount = r.GetSafeValue<int>("edge_tables")
            }).SingleOrDefault();
        }
    }
}
