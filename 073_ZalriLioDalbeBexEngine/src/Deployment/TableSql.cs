using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// The column list of a table as CREATE TABLE and CREATE TYPE ... AS TABLE write it. Keys,
    /// indexes and constraints of a table are added by their own statements after it is created.
    /// </summary>
    internal static class TableSql
    {
        /// <summary>
        /// A table being rebuilt is created beside the old one under its name with the rebuild
        /// prefix.
        /// </summary>
        internal static string TableBodySql(Table table, Options options, string tableName, string rebuildPrefix, IFeatureChecker targetFeatures, ComparisonContext context,
            Table rebuildTargetTable = null, Dictionary<IField, IField> modifiedFieldTargets = null)
        {
            var name = string.IsNullOrEmpty(rebuildPrefix) ? tableName : Utils.BuildFullyQualifiedName(table.Owner, rebuildPrefix + table.Name);
            return "CREATE TABLE " + name + "\r\n" + ColumnList(table, options, targetFeatures) + PartitionSql(table);
        }

        /// <summary>
        /// ON scheme (column) of a partitioned table; nothing for a table on a filegroup.
        /// </summary>
        internal static string PartitionSql(Table table)
        {
            return table.PartitionScheme == null || table.PartitionedField == null ? string.Empty
                : "\r\nON " + table.PartitionScheme.FullyQualifiedName + " (" + table.PartitionedField.QualifiedName + ")";
        }

        internal static string TypeTableBodySQL(Table typeTable, Options options, IFeatureChecker targetFeatures)
        {
            return ColumnList(typeTable, options, targetFeatures);
        }

        /// <summary>
        /// Enables the table's change tracking, guarded by the existence test when the options ask
        /// for one. A table without change tracking writes nothing.
        /// </summary>
        internal static void ChangeTrackingSQL(Table table, StringWriter sql, Options options)
        {
            if (table.ChangeTracking == ChangeTracking.None)
                return;
            var text = "ALTER TABLE {0} ENABLE CHANGE_TRACKING";
            if (table.ChangeTracking == ChangeTracking.EnabledWithTrackColumnsUpdated)
                text += " WITH (TRACK_COLUMNS_UPDATED = ON)";
            sql.AddBatch(string.Format(ExistenceChecker.AddEnableChangeTrackingTestIfNeeded(table, text, options), table.FullyQualifiedName));
        }

        private static string ColumnList(Table table, Options options, IFeatureChecker targetFeatures)
        {
            var sql = new StringBuilder("(\r\n");
            sql.Append(string.Join(",\r\n", table.Fields.OrderBy(f => f.Ordinal).Select(f => "\t" + f.GetSQL(options, true, targetFeatures)).ToArray()));
            sql.Append("\r\n)");
            return sql.ToString();
        }
    }
}
