using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A table: its columns, keys, indexes, check constraints, triggers and storage settings.
    /// </summary>
    public class Table : ViewTableSuperClass, Model.ISqlComparable, Model.ICompressionPartition
    {
        private CheckConstraints m_CheckConstraints;
        private ForeignKeys m_ForeignKeys;

        internal Table(string owner, string name, int sysobjectID, bool caseSensitive)
            : base(owner, name, sysobjectID, caseSensitive)
        {
            m_CheckConstraints = new CheckConstraints(this, caseSensitive);
            m_ForeignKeys = new ForeignKeys(this, caseSensitive);
        }

        internal Table()
        {
        }

        public override ObjectType ObjectType => ObjectType.Table;

        public virtual CheckConstraints CheckConstraints
        {
            get { return m_CheckConstraints; }
            protected internal set { m_CheckConstraints = value; }
        }

        public virtual ForeignKeys ForeignKeys
        {
            get { return m_ForeignKeys; }
            protected internal set { m_ForeignKeys = value; }
        }

        /// <summary>
        /// A memory-optimized (In-Memory OLTP) table or table type.
        /// </summary>
        public bool IsMemoryOptimized { get; set; }

        /// <summary>
        /// A graph node or edge table (SQL Server 2017), which has the graph pseudo-columns.
        /// </summary>
        public bool IsNode { get; internal set; }

        public bool IsEdge { get; internal set; }

        /// <summary>
        /// The table type this table defines; null for an ordinary table.
        /// </summary>
        public UserDefinedType UserDefinedType { get; internal set; }

        /// <summary>
        /// The partition scheme the table is stored on; null when it is not partitioned.
        /// </summary>
        public PartitionScheme PartitionScheme { get; internal set; }

        public bool IsPartitioned => PartitionScheme != null;

        /// <summary>
        /// The column the partition scheme is applied to; null when the table is not partitioned
        /// or the column is not known.
        /// </summary>
        public IField PartitionedField { get; internal set; }

        /// <summary>
        /// The table's change tracking; None when it is off.
        /// </summary>
        public ChangeTracking ChangeTracking { get; internal set; }

        /// <summary>
        /// A system-versioned table with its history table in the database: the history table's
        /// changes are planned together with the table's.
        /// </summary>
        public bool ContainsHistoryTableDifferences => GetHistoryTableForTemporalTable() != null;

        /// <summary>
        /// The natively compiled procedures that use this table (they are schema bound to it), from
        /// the database's dependencies; empty when those are not known.
        /// </summary>
        public UserDefinedTypes DependentUDTs
        {
            get
            {
                var types = new UserDefinedTypes(CaseSensitive);
                if (Database?.UserDefinedTypes == null)
                    return types;
                foreach (UserDefinedType type in Database.UserDefinedTypes.Where(t => t.DependentTables.Contains(this)))
                    types.AddIfNotExists(type);
                return types;
            }
        }

        public StoredProcedures SchemaBoundStoredProcedures
        {
            get
            {
                var procedures = new StoredProcedures(CaseSensitive);
                if (Database?.DependenciesGraph == null)
                    return procedures;
                foreach (var procedure in Database.StoredProcedures.Where(p => p.NativelyCompiled && Database.DependenciesGraph.GetShallowParents(p.SysobjectID).Contains(SysobjectID)))
                    procedures.Add(procedure);
                return procedures;
            }
        }

        /// <summary>
        /// The file group of the FILESTREAM data (FILESTREAM_ON); null when there is none.
        /// </summary>
        public string FilestreamFileGroup { get; internal set; }

        /// <summary>
        /// The file group of the text, image and max-type data (TEXTIMAGE_ON); null when there is none.
        /// </summary>
        public string TextFileGroup { get; internal set; }

        public LockEscalationType LockEscalation { get; internal set; }

        /// <summary>
        /// A memory-optimized table's DURABILITY.
        /// </summary>
        public DurabilityTypes Durability { get; internal set; }

        /// <summary>
        /// Whether the table is stretched to a remote data archive, and migrating to it.
        /// </summary>
        public RemoteDataArchiveState RemoteDataArchiveState { get; internal set; }

        /// <summary>
        /// The table's temporal role. A system-versioned table names its history table (fully
        /// qualified; null when the server names it) and how long history rows are kept.
        /// </summary>
        public TemporalType TemporalType { get; internal set; }

        public string HistoryTable { get; internal set; }

        public HistoryRetentionPeriod HistoryRetentionPeriod { get; internal set; } = HistoryRetentionPeriod.Infinite;

        public bool IsTemporalTable() => TemporalType == TemporalType.TemporalTable;

        public Table GetHistoryTableForTemporalTable() => IsTemporalTable() && HistoryTable != null ? Database?.Tables[HistoryTable] : null;

        /// <summary>
        /// What follows SYSTEM_VERSIONING = ON: " (HISTORY_TABLE = ..., HISTORY_RETENTION_PERIOD = ...)",
        /// or nothing. A finite retention period is left out where the target does not support it.
        /// </summary>
        internal string GetSystemVersioningOptions(IFeatureChecker targetFeatures, bool includeHistoryTable)
        {
            var options = new List<string>();
            if (includeHistoryTable && HistoryTable != null)
                options.Add("HISTORY_TABLE = " + HistoryTable);
            if (!HistoryRetentionPeriod.IsInfinite && targetFeatures.SupportsTemporalHistoryRetentionPeriods)
                options.Add("HISTORY_RETENTION_PERIOD = " + HistoryRetentionPeriod);
            return options.Count == 0 ? string.Empty : " (" + string.Join(", ", options) + ")";
        }

        /// <summary>
        /// The unique indexes a FILESTREAM table can rely on: keyed on its one non-null ROWGUIDCOL
        /// uniqueidentifier column, without a filter.
        /// </summary>
        public IEnumerable<RelationalIndex> CandidateFilestreamUniqueIndexes =>
            Indexes.OfType<RelationalIndex>().Where(i => (i.Unique || i.PrimaryKey || i.UniqueConstraint) && string.IsNullOrEmpty(i.Filter)
                && i.Fields.Count(f => !f.Included) == 1 && Model.FilestreamUtils.IsNonNullRowGuidColField(i.Fields.First(f => !f.Included).Field));

        public Model.DataCompressionPartitions DataCompressionPartitionsInternal { get; set; }

        public IDictionary<int, DataCompression> DataCompressionPartitions =>
            DataCompressionPartitionsInternal ?? (IDictionary<int, DataCompression>)Model.DataCompressionPartitions.DefaultDataCompression;

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var table = target as Table;
            return table != null && !CompareWith(table, context).Any();
        }

        IEnumerable<EqualityDifference> Model.ISqlComparable.CompareWith(Model.ISqlComparable target, ComparisonContext context)
        {
            return CompareWith((Table)target, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(Table target, ComparisonContext context)
        {
            var options = context.Options;
            if (!Utils.IdenticalStrings(FullyQualifiedName, target.FullyQualifiedName, options) && context.TableMapping == null && UserDefinedType == null)
                yield return new EqualityDifference("Name", FullyQualifiedName, target.FullyQualifiedName).AddContext(this, target);
            if (!Utils.IdenticalStrings(PartitionScheme?.FullyQualifiedName, target.PartitionScheme?.FullyQualifiedName, options) || !Utils.IdenticalStrings(PartitionedField?.Name, target.PartitionedField?.Name, options))
                yield return new EqualityDifference("Partition scheme", PartitionScheme?.FullyQualifiedName, target.PartitionScheme?.FullyQualifiedName).AddContext(this, target);
            foreach (var difference in CompareMembersWith(target, context))
                yield return difference.AddContext(this, target);
            foreach (var difference in CheckConstraints.CompareWith(target.CheckConstraints, context))
                yield return difference.AddContext(this, target);
            foreach (var difference in ForeignKeys.CompareWith(target.ForeignKeys, context))
                yield return difference.AddContext(this, target);
        }

        /// <summary>
        /// An ALTER TABLE ... ADD statement of a scripts folder that added columns: when the table is
        /// synchronized its CREATE TABLE gets every column, so the statement goes.
        /// </summary>
        internal void AddColumnsScriptSource(ScriptSource scriptSource)
        {
            m_ScriptSources["AddColumns" + m_ScriptSources.Count] = scriptSource;
        }

        internal IEnumerable<ScriptSource> AddColumnsScriptSources
        {
            get { return m_ScriptSources.Where(p => p.Key.StartsWith("AddColumns") && p.Value != null).Select(p => p.Value); }
        }

        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var regions = new Regions();
            regions.Add(new Region("Table", GetCreateSql(options, targetFeatures)));
            foreach (var index in Indexes)
                regions.Add(new Region("Index " + index.Name, index.GetStatementSql(options, targetFeatures) + "\r\nGO\r\n"));
            foreach (var key in ForeignKeys)
                regions.AddRange(key.ScriptObject(sqlSetOptions, options, targetFeatures));
            foreach (var check in CheckConstraints)
                regions.Add(new Region("Check constraint " + check.Name, "ALTER TABLE " + FullyQualifiedName +
                    (check.NoCheck && !options.AreAllEnabled(Options.IgnoreWithNocheck) ? " WITH NOCHECK" : "") + " ADD " + check.GetSQL(options, true) + "\r\nGO\r\n"));
            foreach (var trigger in Triggers)
                regions.AddRange(trigger.ScriptObject(sqlSetOptions, options, targetFeatures));
            if (HasFullTextIndex && CatalogUsedForFullTextIndex != null && KeyIndexForFullTextIndex != null && !options.AreAllEnabled(Options.IgnoreFullTextIndexing))
                regions.Add(new Region("Full-text index", GetFullTextIndexSql(sqlSetOptions, options, targetFeatures)));
            regions.AddRange(GetBindingRegions(options));
            regions.AddRange(GetAlterAuthRegion(options, targetFeatures));
            regions.AddRange(Permissions.ScriptObjectPermissions(options, targetFeatures));
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }

        /// <summary>
        /// sp_bindrule and sp_bindefault for each column a rule or default is bound to.
        /// </summary>
        internal IEnumerable<Region> GetBindingRegions(Options options)
        {
            return Fields.Where(f => !options.AreAllEnabled(Options.IgnoreBindings) && (f.Rule != null || f.Default != null))
                .Select(field => new Region("Bindings " + field.Name, (field.Rule == null ? "" : "EXEC sp_bindrule N'" + field.Rule.FullyQualifiedName + "', N'" + FullyQualifiedName + ".[" + field.Name + "]'\r\nGO\r\n")
                    + (field.Default == null ? "" : "EXEC sp_bindefault N'" + field.Default.FullyQualifiedName + "', N'" + FullyQualifiedName + ".[" + field.Name + "]'\r\nGO\r\n")));
        }

        /// <summary>
        /// CREATE FULLTEXT INDEX, then ALTER FULLTEXT INDEX ... ADD for each of its columns.
        /// </summary>
        private string GetFullTextIndexSql(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var writer = new StringWriter(options, targetFeatures, sqlSetOptions);
            writer.AddBatch(GetCreateFullTextIndexStatement(options, targetFeatures));
            foreach (var field in Fields.Where(f => f.IsIncludedInFullTextIndex))
                writer.AddBatch(new Deployment.SyncScriptGeneration.SqlScriptStatements.FullText.AlterFullTextIndexAddColumnStatement(field, FullyQualifiedName, options));
            return writer.ToString();
        }

        /// <summary>
        /// CREATE TABLE with the columns in order.
        /// </summary>
        internal string GetCreateSql(Options options, IFeatureChecker targetFeatures)
        {
            var sql = new System.Text.StringBuilder();
            sql.Append("CREATE TABLE ");
            sql.Append(FullyQualifiedName);
            sql.Append("\r\n(\r\n");
            sql.Append(string.Join(",\r\n", Fields.OrderBy(f => f.Ordinal).Select(f => "\t" + f.GetSQL(options, true, targetFeatures))));
            sql.Append("\r\n)" + TableSql.PartitionSql(this) + "\r\nGO\r\n");
            return sql.ToString();
        }
    }
}
