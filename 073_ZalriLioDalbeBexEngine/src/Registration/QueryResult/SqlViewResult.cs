/*
 * Maps each row of a view-metadata query result to one SqlViewResult through
 * QueryResult.CreateFrom and a per-row lambda. Most flags are tested explicitly for DBNull and
 * fall back to false. The full-text fields, ViewSchema, IsSystemObject and LastModified go through
 * GetSafeValue.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class SqlViewResult
    {
        /// <summary>
        /// Read through GetSafeValue, while ViewOwner and ViewName use the indexer with as string,
        /// so DBNull becomes null.
        /// </summary>
        public string ViewSchema { get; set; }
        public string ViewOwner { get; set; }
        public string ViewName { get; set; }
        /// <summary>
        /// A hard (int) cast from id, so DBNull or a non-int boxed value throws.
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// QuotedIdentifier, AnsiNulls, SchemaBound and FullTextIndexed each test for DBNull first.
        /// DBNull gives false and skips the cast; otherwise the value must be a boxed bool.
        /// </summary>
        public bool QuotedIdentifier { get; set; }
        public bool AnsiNulls { get; set; }
        public bool SchemaBound { get; set; }
        public bool FullTextIndexed { get; set; }
        public string FullTextCatalogName { get; set; }
        public string FullTextFileGroup { get; set; }
        public string FullTextChangeTracking { get; set; }
        /// <summary>
        /// Read as int? through GetSafeValue from the FullTextStoplistId column.
        /// </summary>
        public int? FullTextStopListID { get; set; }
        /// <summary>
        /// Filled from the lowercase encrypted column with the same DBNull-gives-false test as the
        /// flags above.
        /// </summary>
        public bool Encrypted { get; set; }
        /// <summary>
        /// Filled from the systemObject column through GetSafeValue&lt;bool&gt;, without the
        /// explicit DBNull test used by the other flags.
        /// </summary>
        public bool IsSystemObject { get; set; }
        public string FullTextStopListName { get; set; }
        public System.DateTime LastModified { get; set; }

        internal static IEnumerable<SqlViewResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r =>
                                                    new SqlViewResult
                                                        {
                                                            ViewSchema = r.GetSafeValue<string>("ViewSchema"),
                                                            ViewOwner = r["ViewOwner"] as string,
                                                            ViewName = r["ViewName"] as string,
                                                            ID = (int) r["id"],
                                                            QuotedIdentifier = !(r["QuotedIdentifier"] is System.DBNull) && (bool) r["QuotedIdentifier"],
                                                            AnsiNulls = !(r["AnsiNulls"] is System.DBNull) && (bool) r["AnsiNulls"],
                                                            SchemaBound = !(r["SchemaBound"] is System.DBNull) && (bool) r["SchemaBound"],
                                                            FullTextIndexed = !(r["FullTextIndexed"] is System.DBNull) && (bool) r["FullTextIndexed"],
                                                            Encrypted = !(r["encrypted"] is System.DBNull) && (bool) r["encrypted"],
                                                            IsSystemObject = r.GetSafeValue<bool>("systemObject"),
                                                            FullTextStopListID = r.GetSafeValue<int?>("FullTextStoplistId"),
                                                            FullTextCatalogName = r.GetSafeValue<string>("FullTextCatalogName"),
                                                            FullTextFileGroup = r.GetSafeValue<string>("FullTextFileGroup"),
                                                            FullTextChangeTracking = r.GetSafeValue<string>("FullTextChangeTracking"),
                                                            FullTextStopListName = r.GetSafeValue<string>("FullTextStoplistName"),
                                                            LastModified = r.GetSafeValue<System.DateTime>("LastModified")
                                                        });
        }
    }
}
