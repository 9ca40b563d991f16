/*
 * Builds anonymous PL/SQL blocks that create, drop or alter an Advanced Queuing queue through
 * DBMS_AQADM calls. ScriptObject wraps the create text from GetQueueBody in a single
 * object-creation region, while the drop and alter builders return bare strings. All three
 * builders resolve the queue name through GetQueueFullName, which yields either the mapper's fully
 * qualified name or, when skipExcludeSchemaName is set, the mapped schema and mapped name joined
 * by a dot. GetAlterQueueBody takes the name from the target side of a difference and the new
 * values from the source side.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public static class QueueScripter
    {
        #region Public Methods

        public static RegionCollection ScriptObject(IQueue queue, IScriptInformation scriptInfo)
        {
            return ScriptObject(queue, scriptInfo, false);
        }

        public static RegionCollection ScriptObject(IQueue queue, IScriptInformation scriptInfo, bool endWithSlash)
        {
            RegionCollection regions = new RegionCollection();

            // Region(name, statement) starts with one statement, so RegionCollection.Add keeps it
            // and the result holds exactly one region.
            regions.Add(new Region(RegionNames.ObjectCreation, GetQueueBody(queue, scriptInfo, endWithSlash)));

            return regions;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// With skipExcludeSchemaName false, GetMappedFQN builds the name. With it true, the mapped
        /// schema and the mapped name are joined by one dot, with no case change made here.
        /// </summary>
        private static string GetQueueFullName(ISchemaObject queue, IObjectMapper scriptInfo, bool skipExcludeSchemaName)
        {
            if (!skipExcludeSchemaName)
                return scriptInfo.GetMappedFQN(queue.Schema, queue.Name);
            else
                return scriptInfo.GetMappedSchema(queue.Schema) + "." + scriptInfo.GetMappedName(queue.Name);
        }

        /// <summary>
        /// Follows the same two paths as GetQueueFullName, but applies them to the schema and name
        /// of the queue's queue table rather than to the queue itself.
        /// </summary>
        private static string GetQueueTableFullName(IQueue queue, IObjectMapper scriptInfo, bool skipExcludeSchemaName)
        {
            if (!skipExcludeSchemaName)
                return scriptInfo.GetMappedFQN(queue.QueueTable.Schema, queue.QueueTable.Name);
            else
                return scriptInfo.GetMappedSchema(queue.QueueTable.Schema) + "." + scriptInfo.GetMappedName(queue.QueueTable.Name);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a PL/SQL string literal; for
        /// example it's becomes it''s. Null stays null, and concatenating null into the literal
        /// yields an empty ''.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public static string GetQueueBody(IQueue queue, IScriptInformation scriptInfo, bool endSpecificationWithSlash, bool skipExcludeSchemaName = false)
        {
            StringWriter queueStatement = new StringWriter();

            queueStatement.AppendLine("BEGIN DBMS_AQADM.CREATE_QUEUE(");
            queueStatement.Append("   Queue_name        =>'" + GetQueueFullName(queue, scriptInfo, skipExcludeSchemaName) + "',");
            queueStatement.AppendLine();
            queueStatement.Append("   Queue_table       =>'" + GetQueueTableFullName(queue, scriptInfo, skipExcludeSchemaName) + "',");
            queueStatement.AppendLine();
            // The enum is cast to its underlying integer, so the script carries that number rather
            // than the member name; a member with value 0 is written as 0.
            queueStatement.Append(string.Format("   Queue_type        => {0},", (int)queue.QueueType));
            queueStatement.AppendLine();
            queueStatement.Append(string.Format("   Max_retries       => {0},", queue.MaxRetries));
            queueStatement.AppendLine();
            queueStatement.Append(string.Format("   Retry_delay       => {0},", queue.RetryDelay));
            queueStatement.AppendLine();
            queueStatement.Append(string.Format("   Retention_time    => {0},", queue.Retention));
            queueStatement.AppendLine();
            // Comment is the last argument, so it has no trailing comma, and the closing
            // parenthesis and semicolon follow on the same line.
            queueStatement.Append("   Comment           =>'" + EscapeQuotes(queue.Comment) + "'");
            queueStatement.AppendLine(");");
            queueStatement.Append("END;");

            // The slash goes on its own line after END; so that script runners which execute a
            // block on a lone slash will run it.
            if (endSpecificationWithSlash)
            {
                queueStatement.AppendLine();
                queueStatement.Append("/");
            }

            return queueStatement.ToString();
        }

        public static string GetDropQueueBody(IQueue queue, IScriptInformation scriptInfo, bool skipExcludeSchemaName = false)
        {
            var fullName = GetQueueFullName(queue, scriptInfo, skipExcludeSchemaName);

            // The literal uses explicit CR LF breaks rather than AppendLine, so the drop text's
            // line endings do not depend on the writer.
            var queueStatement = string.Format(
"BEGIN DBMS_AQADM.DROP_QUEUE(\r\n   Queue_name        =>'{0}');\r\nEND;", fullName);
            return queueStatement;
        }

        public static string GetAlterQueueBody(IScriptInformation scriptInfo, QueueDifference diff, bool skipExcludeSchemaName = false)
        {
            StringWriter queueStatement = new StringWriter();
            queueStatement.AppendLine("BEGIN DBMS_AQADM.ALTER_QUEUE(");

            // The name comes from the target object, the queue being altered, and carries no
            // trailing comma. Each changed attribute below adds its own comma and line break
            // first, so the argument list stays well formed for any subset of flags, including
            // none.
            queueStatement.Append("   Queue_name        =>'" + GetQueueFullName(diff.ObjectInTarget, scriptInfo, skipExcludeSchemaName) + "'");

            // Values come from the source object. When no flag is set, the call passes only
            // Queue_name.
            if (diff.CommentDifferent)
            {
                queueStatement.AppendLine(",");
                queueStatement.Append("   Comment            =>'" + EscapeQuotes(diff.ObjectInSource.Comment) + "'");
            }

            if (diff.MaxRetriesDifferent)
            {
                queueStatement.AppendLine(",");
                queueStatement.Append(string.Format("   Max_retries        => {0}", diff.ObjectInSource.MaxRetries));
            }

            if (diff.RetryDelayDifferent)
            {
                queueStatement.AppendLine(",");
                queueStatement.Append(string.Format("   Retry_delay        => {0}", diff.ObjectInSource.RetryDelay));
            }

            if (diff.RetentionDifferent)
            {
                queueStatement.AppendLine(",");
                queueStatement.Append(string.Format("   Retention_time     => {0}", diff.ObjectInSource.Retention));
            }

            queueStatement.AppendLine(");");
            queueStatement.Append("END;");

            return queueStatement.ToString();
        }

        #endregion
    }
}
