using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// The column list of a table as CREATE TABLE writes it, whose keys, indexes and constraints
    /// are added by their own statements after it is created; and the body of a table type, which
    /// takes them inline and unnamed.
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

        /// <summary>
        /// What CREATE TYPE ... AS takes: TABLE, then the columns with their DEFAULTs, the primary
        /// key, unique keys, indexes and CHECK constraints; a table type's constraints have no names.
        /// </summary>
        internal static string TypeTableBodySQL(Table typeTable, Options options, IFeatureChecker targetFeatures)
        {
            var unnamed = options.Plus(Options.IgnoreConstraintNames, Options.IgnoreSystemNamedConstraintNames);
            var lines = typeTable.Fields.OrderBy(f => f.Ordinal).Select(f => f.GetSQL(unnamed, true, targetFeatures))
                .Concat(typeTable.Indexes.OfType<RelationalIndex>().OrderBy(i => i.PrimaryKey ? 0 : i.UniqueConstraint ? 1 : 2).Select(i => i.PrimaryKey || i.UniqueConstraint
                    ? i.GetSQL(options, false, null, targetFeatures)
                    : "INDEX " + Utils.EncloseInSquareBrackets(i.Name) + (i.Clustered ? " CLUSTERED (" : " NONCLUSTERED (") + i.FieldListSql(false) + ")"))
                .Concat(typeTable.CheckConstraints.Select(c => c.GetSQL(unnamed, false)));
            return "TABLE (\r\n\t" + string.Join(",\r\n\t", lines) + "\r\n)";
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
