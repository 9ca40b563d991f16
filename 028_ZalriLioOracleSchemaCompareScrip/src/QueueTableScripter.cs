/*
 * Builds anonymous PL/SQL blocks that create, drop or alter an Advanced Queuing queue table
 * through DBMS_AQADM. ScriptObject wraps the create text in a single object-creation region. The
 * create block writes its arguments in a fixed order: table name, payload type, an optional
 * storage clause, sort list, consumer and grouping flags, comment, instance numbers, compatibility
 * string and security flag. Each argument after the first is preceded by a comma and line break.
 * The alter block names the target table and adds only the attributes the difference marks as
 * changed, taking their values from the source table.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public static class QueueTableScripter
    {
        #region Public Methods

        public static RegionCollection ScriptObject(IQueueTable qt, IScriptInformation scriptInfo)
        {
            return ScriptObject(qt, scriptInfo, false);
        }

        public static RegionCollection ScriptObject(IQueueTable qt, IScriptInformation scriptInfo, bool endWithSlash)
        {
            RegionCollection regions = new RegionCollection();

            // Region(name, statement) holds one statement, so Add keeps it and the collection has
            // exactly one region.
            regions.Add(new Region(RegionNames.ObjectCreation, GetQueueTableBody(qt, scriptInfo, endWithSlash)));

            return regions;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// RAW payloads need no type name. For object payloads, with skipExcludeSchemaName set, the
        /// schema and type name are mapped and lower-cased; if the mapper leaves them unchanged,
        /// schema HR and type MSG_T give hr.msg_t.
        /// </summary>
        private static string GetQueuePayloadType(IQueueTable qt, IScriptInformation scriptInfo, bool skipExcludeSchemaName)
        {
            if (qt.Type == QueueTableType.Raw)
                return "RAW";

            // A null or empty PayloadTypeSchema falls back to mapping the queue table itself, so
            // the payload type is taken to live in the table's schema.
            string payloadSchemaName =
                string.IsNullOrEmpty(qt.PayloadTypeSchema) ?
                    scriptInfo.GetMappedSchema(qt) :
                    scriptInfo.GetMappedSchema(qt.PayloadTypeSchema);

            if (!skipExcludeSchemaName)
                return scriptInfo.GetMappedFQN(payloadSchemaName, qt.PayloadTypeName);
            else
                return scriptInfo.GetMappedSchema(payloadSchemaName).ToLower() + "." + scriptInfo.GetMappedName(qt.PayloadTypeName).ToLower();

        }


        /// <summary>
        /// Maps a sort key to its AQ column name. Null, or any value not listed, yields an empty
        /// string.
        /// </summary>
        private static string GetSortColumn(QueueTableSortKey? qtSortKey)
        {
            string sortColumn;

            switch (qtSortKey)
            {
                case QueueTableSortKey.EnqueueTime:
                    sortColumn = "ENQ_TIME";
                    break;
                case QueueTableSortKey.Priority:
                    sortColumn = "PRIORITY";
                    break;
                case QueueTableSortKey.CommitTime:
                    sortColumn = "COMMIT_TIME";
                    break;
                default:
                    sortColumn = string.Empty;
                    break;
            }
            return sortColumn;
        }

        /// <summary>
        /// Joins one or two column names with a comma, starting from the first key's column. For
        /// example, Priority then EnqueueTime gives PRIORITY,ENQ_TIME, and without a second key
        /// only the first column appears.
        /// </summary>
        private static string GetSortList(IQueueTable qt)
        {
            StringWriter sortList = new StringWriter(GetSortColumn(qt.SortKey1));

            if (qt.SortKey2.HasValue)
            {
                sortList.Append(",");
                sortList.Append(GetSortColumn(qt.SortKey2));
            }

            return sortList.ToString();
        }

        private static string EscapeQuotes(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// With skipExcludeSchemaName set, the object's own FullyQualifiedName is used without
        /// mapping; otherwise the schema and name go through the mapper. Line breaks are explicit
        /// CR LF.
        /// </summary>
        public static string GetDropQueueTableBody(IQueueTable qt, IScriptInformation scriptInfo, bool skipExcludeSchemaName = false)
        {
            return string.Format(
"BEGIN DBMS_AQADM.DROP_QUEUE_TABLE(\r\n   Queue_table        =>'{0}');\r\nEND;", skipExcludeSchemaName ? qt.FullyQualifiedName : scriptInfo.GetMappedFQN(qt.Schema, qt.Name));
        }


        public static string GetAlterQueueTableBody(IScriptInformation scriptInfo, QueueTableDifference diff, bool skipExcludeSchemaName = false)
        {
            StringWriter queueTableStatement = new StringWriter();
            queueTableStatement.AppendLine("BEGIN DBMS_AQADM.ALTER_QUEUE_TABLE(");
            // The target object supplies the table being altered. Each later attribute adds its
            // own leading comma, so any combination of changed flags still gives a valid argument
            // list.
            queueTableStatement.Append("   Queue_table        =>'" + GetQueueTableFullName(diff.ObjectInTarget, scriptInfo, skipExcludeSchemaName) + "'");

            // New values come from the source object. When no flag is set, the call passes only
            // Queue_table.
            if (diff.CommentDifferent)
            {
                queueTableStatement.AppendLine(",");
                queueTableStatement.Append("   comment            =>'" + EscapeQuotes(diff.ObjectInSource.Comment) + "'");
            }

            if (diff.PrimaryInstanceDifferent)
            {
                queueTableStatement.AppendLine(",");
                queueTableStatement.Append(string.Format("   primary_instance   => {0}", diff.ObjectInSource.PrimaryInstance));
            }

            if (diff.SecondaryInstanceDifferent)
            {
                queueTableStatement.AppendLine(",");
                queueTableStatement.Append(string.Format("   secondary_instance => {0}", diff.ObjectInSource.SecondaryInstance));
            }

            queueTableStatement.AppendLine(");");
            queueTableStatement.Append("END;");

            return queueTableStatement.ToString();
        }

        /// <summary>
        /// When skipping, the mapped schema and name are lower-cased; if the mapper leaves HR and
        /// ORDERS_QT unchanged, the result is hr.orders_qt.
        /// </summary>
        private static string GetQueueTableFullName(ISchemaObject queueTable, IObjectMapper scriptInfo, bool skipExcludeSchemaName)
        {
            if (!skipExcludeSchemaName)
                return scriptInfo.GetMappedFQN(queueTable.Schema, queueTable.Name);
            else
                return scriptInfo.GetMappedSchema(queueTable.Schema).ToLower() + "." + scriptInfo.GetMappedName(queueTable.Name).ToLower();
        }

        public static string GetQueueTableBody(IQueueTable qt, IScriptInformation scriptInfo, 
            bool endSpecificationWithSlash, bool skipExcludeSchemaName = false)
        {
            StringWriter queueTableStatement = new StringWriter();
            queueTableStatement.AppendLine("BEGIN DBMS_AQADM.CREATE_QUEUE_TABLE(");
            queueTableStatement.Append("   Queue_table        =>'" + GetQueueTableFullName(qt, scriptInfo, skipExcludeSchemaName) + "',");
            queueTableStatement.AppendLine();
            queueTableStatement.Append("   Queue_payload_type =>'" + GetQueuePayloadType(qt, scriptInfo, skipExcludeSchemaName) + "'");

            // The storage clause is written only when the table has one and the script options
            // enable at least one storage option. StorageScripter's text is embedded inside single
            // quotes.
            if (qt.Storage != null && scriptInfo.Options.HasAnyStorageOption())
            {
                var storageClause = qt.Storage;
                if (storageClause != null)
                {
                    queueTableStatement.AppendLine(",");
                    queueTableStatement.Append("   storage_clause     =>'" + StorageScripter.GetStorageSql(scriptInfo, storageClause) + "'");
                }
            }

            // Sort_list is always written; with no sort keys it becomes an empty literal ''.
            queueTableStatement.AppendLine(",");
            queueTableStatement.Append("   Sort_list          =>'" + GetSortList(qt) + "'");
            queueTableStatement.AppendLine(",");
            queueTableStatement.Append(string.Format("   multiple_consumers => {0}", qt.MultipleConsumers));
            queueTableStatement.AppendLine(",");
            queueTableStatement.Append(string.Format("   message_grouping   => {0}", qt.TransactionalGrouping));
            queueTableStatement.AppendLine(",");
            queueTableStatement.Append("   comment            =>'" + EscapeQuotes(qt.Comment) + "'");
            queueTableStatement.AppendLine(",");
            queueTableStatement.Append(string.Format("   primary_instance   => {0}", qt.PrimaryInstance));
            queueTableStatement.AppendLine(",");
            queueTableStatement.Append(string.Format("   secondary_instance => {0}", qt.SecondaryInstance));
            queueTableStatement.AppendLine(",");
            // CompatibleString is placed between quotes as it stands, without escaping.
            queueTableStatement.Append("   compatible         =>'" + qt.CompatibleString + "'");
            queueTableStatement.AppendLine(",");
            queueTableStatement.Append(string.Format("   secure             => {0}", qt.Secure));
            queueTableStatement.AppendLine(");");
            queueTableStatement.Append("END;");

            // A trailing slash on its own line lets block-by-slash script runners execute the
            // statement.
            if (endSpecificationWithSlash)
            {
                queueTableStatement.AppendLine();
                queueTableStatement.Append("/");
            }

            return queueTableStatement.ToString();
        }

        #endregion
    }
}
