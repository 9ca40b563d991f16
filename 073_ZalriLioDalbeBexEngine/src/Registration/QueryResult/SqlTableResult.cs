/*
 * Builds SqlTableResult objects from a table-metadata result set through QueryResult.CreateFrom,
 * which receives the cancellation status, the result set and a lambda that maps one row. Most
 * columns are optional: the lambda tests HasColumn first and substitutes null, false or zero when
 * it returns false. The same mapping therefore accepts result sets that lack those columns. A few
 * columns (id, name, FullTextIndexed, FileGroup, FullTextCatalogName) are read with no such test.
 * A later block of properties is read through GetSafeValue instead of the indexer.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class SqlTableResult
    {
        /// <summary>
        /// Unboxed directly from the id column, so the stored value must be a boxed int. DBNull or
        /// any other boxed type makes the cast throw.
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Null when HasColumn("data_compression") is false or the value is DBNull. Otherwise the
        /// value is unboxed as byte?, which throws if it was boxed as anything other than byte.
        /// </summary>
        public byte? DataCompression { get; set; }
        /// <summary>
        /// Both ternary branches have type object, so the whole expression is unboxed once with
        /// (int). An absent column or DBNull yields a boxed 0 and then 0. A stored 4 becomes 4. A
        /// value boxed as a non-int type throws.
        /// </summary>
        public int DataCompressionPartitionNumber { get; set; }
        /// <summary>
        /// Null when HasColumn("owner") is false; as string also turns DBNull into null.
        /// </summary>
        public string Owner { get; set; }
        /// <summary>
        /// Filled from the SchemaName column with the same absent-or-DBNull-gives-null rule as
        /// Owner.
        /// </summary>
        public string SchemaName { get; set; }
        /// <summary>
        /// Read without a HasColumn test; as string maps DBNull to null rather than throwing.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// A hard bool cast with no HasColumn or DBNull test, so the column must hold a boxed bool
        /// for the row to map.
        /// </summary>
        public bool FullTextIndexed { get; set; }
        /// <summary>
        /// Read without a HasColumn test; DBNull becomes null through as string.
        /// </summary>
        public string FileGroup { get; set; }
        /// <summary>
        /// Uses as byte? rather than a cast. Unlike DataCompression, a value boxed as another
        /// numeric type therefore becomes null instead of throwing. A column that HasColumn rejects
        /// also gives null.
        /// </summary>
        public byte? LockEscalation { get; set; }
        /// <summary>
        /// The &amp;&amp; short-circuits, so when HasColumn("IsFiletable") is false the result is
        /// false and the indexer is never touched. A present column that holds DBNull still throws
        /// at the bool cast.
        /// </summary>
        public bool IsFileTable { get; set; } 
        /// <summary>
        /// Null when its column fails HasColumn or holds DBNull; DirectoryName follows the same
        /// rule.
        /// </summary>
        public string FilenameCollationName { get; set; }
        /// <summary>
        /// Unlike the other full-text string columns, FullTextCatalogName is read with no HasColumn
        /// test. DBNull still maps to null.
        /// </summary>
        public string FullTextCatalogName { get; set; }
        /// <summary>
        /// Read through GetSafeValue&lt;string&gt; instead of the HasColumn-plus-indexer pattern
        /// that the neighbouring full-text properties use.
        /// </summary>
        public string FullTextFileGroup { get; set; }
        /// <summary>
        /// Null when HasColumn("FullTextChangeTracking") is false or the value is DBNull.
        /// </summary>
        public string FullTextChangeTracking { get; set; }
        /// <summary>
        /// as int? yields null in three cases: the column fails HasColumn, the value is DBNull, or
        /// the value is boxed as something other than int.
        /// </summary>
        public int? FullTextStoplistID { get; set; }
        public string FullTextStoplistName { get; set; }
        public string DirectoryName { get; set; }
        /// <summary>
        /// Filled from the lowercase dataspacetype column; null when it is absent or DBNull.
        /// </summary>
        public string DataSpaceType { get; set; }
        /// <summary>
        /// Read from the systemObject column. It is false when HasColumn fails, but DBNull in a
        /// present column throws at the cast.
        /// </summary>
        public bool IsSystemObject { get; set; }
        /// <summary>
        /// Null when HasColumn("FilestreamFileGroup") is false or the value is DBNull.
        /// </summary>
        public string FilestreamFileGroup { get; set; }
        /// <summary>
        /// The result is false when the column fails HasColumn and false when it holds DBNull;
        /// otherwise it is the stored bool. Each test short-circuits, so the cast only ever sees a
        /// non-null value. TableChangeTrackingEnabled uses the same three steps.
        /// </summary>
        public bool TableChangeTrackingTracksColumns { get; set; }
        public bool TableChangeTrackingEnabled { get; set; }
        /// <summary>
        /// Null when HasColumn("TextFileGroup") is false or the value is DBNull.
        /// </summary>
        public string TextFileGroup { get; set; }
        /// <summary>
        /// Filled from the MemoryOptimized column through GetSafeValue&lt;bool&gt;. Every property
        /// from here down to IsEdge is read the same way, with no HasColumn test in this code.
        /// </summary>
        public bool IsMemoryOptimized { get; set; }
        /// <summary>
        /// Read as a non-nullable byte through GetSafeValue&lt;byte&gt;.
        /// </summary>
        public byte Durability { get; set; }
        public bool IsRemoteDataArchivePaused { get; set; }
        public bool IsRemoteDataArchiveEnabled { get; set; }
        /// <summary>
        /// Read through GetSafeValue&lt;DateTime&gt; from the LastModified column.
        /// </summary>
        public System.DateTime LastModified { get; set; }
        /// <summary>
        /// An int from TemporalType via GetSafeValue; the meaning of each number is not interpreted
        /// here.
        /// </summary>
        public int TemporalType { get; set; }
        /// <summary>
        /// Filled from the HistoryTableOwner column, not from a column named for the schema.
        /// </summary>
        public string HistoryTableSchema { get; set; }
        public string HistoryTableName { get; set; }
        /// <summary>
        /// HistoryRetentionPeriod is a bare int. HistoryRetentionPeriodUnit, read separately as a
        /// string, qualifies it.
        /// </summary>
        public int HistoryRetentionPeriod { get; set; }
        public string HistoryRetentionPeriodUnit { get; set; }
        public bool IsEdge { get; set; }
        public bool IsNode { get; set; }

        /// <summary>
        /// Runs the object initializer once per row handed to the lambda, in the order written. Any
        /// failed cast above throws out of the lambda for that row.
        /// </summary>
        internal static IEnumerable<SqlTableResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r => new SqlTableResult
                                                                   {
                                                                       ID = (int) r["id"],
                                                                       DataCompression =
                                                                           r.HasColumn("data_compression")
                                                                               ? r["data_compression"] is System.DBNull 
                                                                                    ? (byte?)null 
                                                                                    : (byte?)r["data_compression"]
                                                                               : (byte?)null,
                                                                       DataCompressionPartitionNumber =
                                                                           (int)( (r.HasColumn("data_compression_partition_number")) 
                                                                           ? (r["data_compression_partition_number"] is System.DBNull? 0: r["data_compression_partition_number"])
                                                                           : 0),
                                                                        SchemaName = r.HasColumn("SchemaName") ? r["SchemaName"] as string : null,
                                                                       Owner = r.HasColumn("owner") ? r["owner"] as string : null,
                                                                       Name = r["name"] as string,
                                                                       FullTextIndexed = (bool) r["FullTextIndexed"],
                                                                       FileGroup = r["FileGroup"] as string,
                                                                       LockEscalation = r.HasColumn("lock_escalation") ? r["lock_escalation"] as byte? : null,
                                                                       IsFileTable =
                                                                           r.HasColumn("IsFiletable") && (bool) r["IsFiletable"],
                                                                       DirectoryName = r.HasColumn("DirectoryName") ? r["DirectoryName"] as string : null,
                                                                       FilenameCollationName = r.HasColumn("FilenameCollationName") ? r["FilenameCollationName"] as string : null,
                                                                       FullTextCatalogName = r["FullTextCatalogName"] as string,
                                                                       FullTextFileGroup = r.GetSafeValue<string>("FullTextFileGroup"),
                                                                       FullTextChangeTracking =
                                                                           r.HasColumn("FullTextChangeTracking")
                                                                               ? r["FullTextChangeTracking"] as string
                                                                               : null,
                                                                       FullTextStoplistID = r.HasColumn("FullTextStoplistId") ? r["FullTextStoplistId"] as int? : null,
                                                                       FullTextStoplistName = r.HasColumn("FullTextStoplistName")
                                                                                   ? r["FullTextStoplistName"] as string
                                                                                   : null,
                                                                       DataSpaceType = r.HasColumn("dataspacetype") ? r["dataspacetype"] as string : null,
                                                                       IsSystemObject =
                                                                           r.HasColumn("systemObject") && (bool) r["systemObject"],
                                                                       FilestreamFileGroup = r.HasColumn("FilestreamFileGroup") ? r["FilestreamFileGroup"] as string : null,
                                                                       TableChangeTrackingEnabled = r.HasColumn("TableChangeTrackingEnabled") &&
                                                                                  !(r["TableChangeTrackingEnabled"] is System.DBNull) &&
                                                                                  (bool) r["TableChangeTrackingEnabled"],
                                                                       TableChangeTrackingTracksColumns = r.HasColumn("TableChangeTrackingTracksColumns") &&
                                                                                 !(r["TableChangeTrackingTracksColumns"] is System.DBNull) &&
                                                                                 (bool) r["TableChangeTrackingTracksColumns"],
                                                                       TextFileGroup = r.HasColumn("TextFileGroup") ? r["TextFileGroup"] as string : null,
                                                                      IsMemoryOptimized = r.GetSafeValue<bool>("MemoryOptimized"),
                                                                      Durability = r.GetSafeValue<byte>("Durability"),
                                                                      IsRemoteDataArchivePaused = r.GetSafeValue<bool>("IsRemoteDataArchivePaused"),
                                                                      IsRemoteDataArchiveEnabled = r.GetSafeValue<bool>("IsRemoteDataArchiveEnabled"),
                                                                      LastModified = r.GetSafeValue<System.DateTime>("LastModified"),
                                                                      TemporalType = r.GetSafeValue<int>("TemporalType"),
                                                                      HistoryTableSchema = r.GetSafeValue<string>("HistoryTableOwner"),
                                                                      HistoryTableName = r.GetSafeValue<string>("HistoryTableName"),
                                                                      HistoryRetentionPeriod = r.GetSafeValue<int>("HistoryRetentionPeriod"),
                                                                      HistoryRetentionPeriodUnit = r.GetSafeValue<string>("HistoryRetentionPeriodUnit"),
                                                                      IsNode = r.GetSafeValue<bool>("IsNode"),
                                                                      IsEdge = r.GetSafeValue<bool>("IsEdge"),
                                                                   });
        }
    }
}
