/*
 * Scripts enabling or disabling triggers as plain SQL. Disabling always covers every trigger on
 * the action's table. Enabling does the same when the action lists no triggers; otherwise it
 * enables each listed trigger by name, so an empty list emits nothing.
 */
using System.Text;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.DataCompare.Synchronization.Oracle.ActionScripters
{
    static class TriggerScripter
    {
        [ActionScripter(typeof(EnableTriggersAction))]
        public static void Script(PlSqlScripter scripter, EnableTriggersAction action)
        {
            // A null list, not an empty one, selects the whole-table statement.
            if (action.Triggers == null)
            {
                var builder = new StringBuilder();
                builder.Append(@"ALTER TABLE ");
                builder.Append(GetTableName(scripter.SynchronizationSettings.ExcludeSchemaNames, action.Table));
                builder.Append(" ENABLE ALL TRIGGERS;\r\n");
                scripter.AppendSql(builder.ToString(), action.Table.Schema);
                return;
            }
            foreach (var t in action.Triggers)
            {
                var builder = new StringBuilder();
                builder.Append(@"ALTER TRIGGER ");
                builder.Append(GetTableName(scripter.SynchronizationSettings.ExcludeSchemaNames, t));
                builder.Append(" ENABLE;\r\n");
                // Each trigger statement is scripted against the table's schema rather than the
                // trigger's.
                scripter.AppendSql(builder.ToString(), action.Table.Schema);
            }
        }

        [ActionScripter(typeof(DisableTriggersAction))]
        public static void Script(PlSqlScripter scripter, DisableTriggersAction action)
        {
            var builder = new StringBuilder();
            builder.Append(@"ALTER TABLE ");
            builder.Append(GetTableName(scripter.SynchronizationSettings.ExcludeSchemaNames, action.Table));
            builder.Append(" DISABLE ALL TRIGGERS;\r\n");
            scripter.AppendSql(builder.ToString(), action.Table.Schema);
        }

        /// <summary>
        /// Used for both tables and triggers. With schema names excluded, only the object's own
        /// name is written, passed through QualifyName; otherwise its fully qualified name is used.
        /// </summary>
        static string GetTableName(bool excludeSchemaNames, IDatabaseObject targetObject)
        {
            return excludeSchemaNames ? targetObject.Name.QualifyName() : targetObject.FullyQualifiedName;
        }
    }
}
