/*
 * Maps each row of a synonym query result to one SqlSynonymResult. It passes the status, the
 * result set and a per-row lambda to QueryResult.CreateFrom.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class SqlSynonymResult
    {
        public int? ReferenceID { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Owner is filled from the schemaname column, while Authorization takes the owner column.
        /// Renaming or swapping these changes what callers receive.
        /// </summary>
        public string Owner { get; set; }
        public string BaseObjectName { get; set; }
        public string Authorization { get; set; }
        

        internal static IEnumerable<SqlSynonymResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            // object_id and base_object_name are hard casts, so DBNull in either throws. The as
            // string reads for owner, schemaname and name turn DBNull into null.
            return QueryResult.CreateFrom(status, resultSet, r => new SqlSynonymResult
                                                             {
                                                                 Authorization = r["owner"] as string,
                                                                 BaseObjectName = (string) r["base_object_name"],
                                                                 Owner = r["schemaname"] as string,
                                                                 Name = r["name"] as string,
                                                                 ID = (int) r["object_id"],
                                                                 ReferenceID =
                                                                     r["referencing"] is DBNull
                                                                         ? (int?) null
                                                                         : (int?) r["referencing"]
                                                             });
        }
    }
}
