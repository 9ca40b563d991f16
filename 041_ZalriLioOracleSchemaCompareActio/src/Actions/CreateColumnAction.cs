/*
 * Builds the ALTER TABLE ... ADD statement for columns that exist in the source, using each source
 * column and scripting it with ColumnScripter. Columns that have recorded issues in the script
 * information are swapped for ReplacementColumn objects before scripting. When storage options are
 * enabled, LOB partition storage clauses for new BLOB, CLOB and NCLOB columns are added after the
 * column list. Follow-up commands then reset defaults that came from issue insert values and add
 * the source column comments.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal sealed class CreateColumnAction : ColumnAction
    {
        internal CreateColumnAction(IList<ColumnDifference> columns, SyncScriptInformation scriptinfo)
            : base(columns, d => d.ObjectInSource, c => ColumnScripter.ScriptColumn(c,  scriptinfo), scriptinfo) { }

        public override ActionType ActionType
        {
            get { return ActionType.CreateColumn; }
        }

        protected override string TableAction
        {
            get { return "ADD"; }
        }

        protected override IEnumerable<KeyValuePair<ColumnDifference, IColumn>> GetReplacementColumns()
        {
            // Maps each difference that has entries in ScriptInfo.Issues to a ReplacementColumn
            // built from its source column and those issues.
            var replacements = new Dictionary<ColumnDifference, ReplacementColumn>();

            foreach (var d in Differences)
            {
                DifferenceIssues diffIssues;

                if (ScriptInfo.Issues.TryGetValue(d, out diffIssues))
                {
                    replacements.Add(d, new ReplacementColumn(d.ObjectInSource, diffIssues, true));
                }
            }

            // Keeps the base order of columns and swaps in a replacement only where one was built
            // above; differences without issues keep their original column.
            return base.GetReplacementColumns().Select(col =>
                {
                    ReplacementColumn replacement;
                    return replacements.TryGetValue(col.Key, out replacement) ? new KeyValuePair<ColumnDifference, IColumn>(col.Key, replacement) : col;
                });
        }

        protected override string GetExtraColumnProperties()
        {
            // Applies only when some storage option is enabled and the parent table has storage;
            // otherwise no storage text is added.
            if (ScriptInfo.Options.HasAnyStorageOption() && Parent is ITableStoredObject)
            {
                IKeyedCollection<ILobPartition> lobPartitions;
                var storedTable = Parent as ITableStoredObject;
                var segmentStorage = (storedTable.Storage as ISegmentStorage);
                var iotStorage = (storedTable.Storage as IIOTStorage);
                // LOB partitions come from the segment storage, or from the index storage of an
                // IOT; any other storage kind returns an empty string.
                if (segmentStorage != null)
                {
                    lobPartitions = segmentStorage.LobPartitions;
                }
                else if (iotStorage != null)
                {
                    lobPartitions = iotStorage.IndexStorage.LobPartitions;
                }
                else
                {
                    return string.Empty;
                }

                var sw = new StringWriter();
                foreach (var column in Columns)
                {
                    if (column.Datatype.OracleType == Common.Datatypes.OracleType.Blob ||
                        column.Datatype.OracleType == Common.Datatypes.OracleType.Clob ||
                        column.Datatype.OracleType == Common.Datatypes.OracleType.NClob)
                    {
                        ILobPartition lobPartition;
                        // The segmentStorage test means clauses are written only for
                        // segment-stored tables, and only for LOB columns that have a partition
                        // entry under their column name.
                        if (segmentStorage != null && lobPartitions.TryGetValue(column.Name, out lobPartition))
                        {
                            // The clause is built from a CreateLobPartition using the target
                            // database version and the segment's tablespace.
                            sw.AppendLine(StorageScripter.GetStorageSql(ScriptInfo, new CreateLobPartition(lobPartitions[column.Name], ScriptInfo.TargetDatabaseVersion, true, segmentStorage.Tablespace)));
                        }
                    }
                }

                if (sw.Length > 0)
                {
                    // Drops the newline after the last clause so the text ends cleanly where the
                    // base class appends it.
                    sw.RemoveLastNewline();
                }

                return sw.ToString();
            }
            return string.Empty;
        }

        protected override IList<string> GetExtraCommands()
        {
            var commandsToAdd = new List<string>();
            foreach (ColumnDifference column in Differences)
            {
                string expression;
                DifferenceIssues diffIssues;
                // When the source column has no default expression but its issues supply an insert
                // value, a follow-up statement sets the default back to NULL on the mapped table.
                if (string.IsNullOrEmpty(column.ObjectInSource.Expression) && ScriptInfo.Issues.TryGetValue(column, out diffIssues) && diffIssues.HasInsertValue(out expression))
                {
                    commandsToAdd.Add(string.Format("ALTER TABLE {0} MODIFY ({1} DEFAULT NULL)", ScriptInfo.GetMappedFQN(Parent), column.ObjectInSource.FullyQualifiedName));
                }

                if (!string.IsNullOrEmpty(column.ObjectInSource.Comment))
                {
                    // Single quotes in the comment are doubled so the text stays one SQL string
                    // literal, e.g. it's becomes 'it''s'.
                    commandsToAdd.Add(string.Format("COMMENT ON COLUMN {0} IS '{1}';", ScriptInfo.GetMappedFQN(column.ObjectInSource), column.ObjectInSource.Comment.Replace("'", "''")));
                }
            }
            return commandsToAdd;
        }
    }
}
