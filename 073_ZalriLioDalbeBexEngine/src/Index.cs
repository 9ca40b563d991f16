using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Model.XmlIndexes;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An object that SQL Server may have named itself (such as a constraint declared without a
    /// name), so that matching by name may have to give way to matching by content.
    /// </summary>
    public interface ISystemNameable : IDatabaseObject
    {
        bool SystemNamed { get; }
    }

    /// <summary>
    /// What an index stored in an old snapshot gives its reader.
    /// </summary>
    internal sealed class OldDeserializationInfo
    {
        public string Name { get; set; }
        public bool IsSystemNamed { get; set; }
        public bool CaseSensitive { get; set; }
        public int XmlIndexType { get; set; }
        public string PrimaryXml { get; set; }
    }

    /// <summary>
    /// An index (or statistics) on a table or view: its columns in order, and whether each is
    /// included rather than a key column.
    /// </summary>
    public abstract class Index : ScriptableDatabaseObject, ISysobjectIdentifiable, ISystemNameable, ISqlComparable
    {
        private const byte c_Relational = 1;
        private const byte c_Xml = 2;
        private const byte c_Spatial = 3;
        private const byte c_Statistics = 4;

        // Column names read from a snapshot until the parent's columns are known.
        private List<Tuple<string, bool, bool>> m_FieldsFromSnapshot;

        internal Index(ViewTableSuperClass parent, string name, bool isSystemNamed, bool caseSensitive)
        {
            Parent = parent;
            Name = name;
            SystemNamed = isSystemNamed;
            CaseSensitive = caseSensitive;
            Fields = new IndexFields(caseSensitive);
        }

        internal Index(Index index, Table newParent)
            : this(newParent, index.Name, index.SystemNamed, index.CaseSensitive)
        {
            SysobjectID = index.SysobjectID;
            FileGroupOrPartitionScheme = index.FileGroupOrPartitionScheme;
            Pad = index.Pad;
            FillFactor = index.FillFactor;
            AllowRowLocks = index.AllowRowLocks;
            AllowPageLocks = index.AllowPageLocks;
            Incremental = index.Incremental;
            foreach (var field in index.Fields)
                Fields.Add(field.Clone());
        }

        internal Index(OldDeserializationInfo info)
        {
            Name = info.Name;
            SystemNamed = info.IsSystemNamed;
            CaseSensitive = info.CaseSensitive;
            Fields = new IndexFields(info.CaseSensitive);
        }

        internal Index(NullableBinaryReader reader, float version)
        {
            Name = reader.ReadString();
            SystemNamed = reader.ReadBoolean();
            CaseSensitive = reader.ReadBoolean();
            SysobjectID = reader.ReadInt32();
            FileGroupOrPartitionScheme = reader.ReadString();
            Fields = new IndexFields(CaseSensitive);
            int count = reader.ReadInt32();
            m_FieldsFromSnapshot = new List<Tuple<string, bool, bool>>(count);
            for (int i = 0; i < count; i++)
                m_FieldsFromSnapshot.Add(Tuple.Create(reader.ReadString(), reader.ReadBoolean(), reader.ReadBoolean()));
            // Snapshots before 1.1 end the common part here, without the index options.
            if (version >= 1.1f)
            {
                Pad = reader.ReadBoolean();
                FillFactor = reader.ReadByte();
                AllowRowLocks = reader.ReadBoolean();
                AllowPageLocks = reader.ReadBoolean();
            }
            if (version >= 1.2f)
                Incremental = reader.ReadBoolean();
        }

        /// <summary>
        /// Reads an index written by <see cref="Serialize"/>, of the kind its first byte names.
        /// </summary>
        internal static Index DeserializeIndex(NullableBinaryReader reader)
        {
            var kind = reader.ReadByte();
            var version = reader.ReadSingle();
            switch (kind)
            {
                case c_Relational: return new RelationalIndex(reader, version);
                case c_Xml: return new XmlIndex(reader, version);
                case c_Spatial: return new SpatialIndex(reader, version);
                case c_Statistics: return new Statistics(reader, version);
                default: throw new DalbeBexException("The snapshot holds an index of unknown kind " + kind);
            }
        }

        internal virtual void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(this is RelationalIndex ? c_Relational : this is XmlIndex ? c_Xml : this is SpatialIndex ? c_Spatial : c_Statistics);
            writer.Write(1.3f);
            writer.Write(Name);
            writer.Write(SystemNamed);
            writer.Write(CaseSensitive);
            writer.Write(SysobjectID);
            writer.Write(FileGroupOrPartitionScheme);
            writer.Write(Fields.Count);
            foreach (var field in Fields)
            {
                writer.Write(field.Name);
                writer.Write(field.Included);
                writer.Write(field.Descending);
            }
            writer.Write(Pad);
            writer.Write(FillFactor);
            writer.Write(AllowRowLocks);
            writer.Write(AllowPageLocks);
            writer.Write(Incremental);
        }

        internal virtual void PatchUpAfterDeserialization(ViewTableSuperClass parent)
        {
            Parent = parent;
            Database = parent.Database;
            if (m_FieldsFromSnapshot == null)
                return;
            foreach (var stored in m_FieldsFromSnapshot)
            {
                var field = parent.FieldOrViewColumn(stored.Item1);
                if (field != null)
                    Fields.Add(new IndexField(field) { Included = stored.Item2, Descending = stored.Item3 });
            }
            m_FieldsFromSnapshot = null;
        }

        internal virtual void PatchUpAfterDeserialization2()
        {
        }

        public ViewTableSuperClass Parent { get; internal set; }

        public IndexFields Fields { get; internal set; }

        public bool SystemNamed { get; internal set; }

        /// <summary>Set once the deployment or folder scripter has written this index (shared state, reset by the scripter).</summary>
        public bool AlreadyDone { get; set; }

        public int SysobjectID
        {
            get { return ID; }
            internal set { ID = value; }
        }

        public string FileGroupOrPartitionScheme { get; internal set; }

        /// <summary>
        /// The script text that defines the index (its CREATE INDEX, or its part of the table's
        /// script), which is the index's own script source.
        /// </summary>
        public ScriptSource ScriptSourceForDefinition => ScriptSource;

        /// <summary>
        /// On a partition scheme rather than a file group (both are data spaces, with one namespace).
        /// </summary>
        public bool IsPartitioned => FileGroupOrPartitionScheme != null && Database?.PartitionSchemes[Utils.EncloseInSquareBrackets(FileGroupOrPartitionScheme)] != null;

        /// <summary>
        /// The index options: PAD_INDEX, FILLFACTOR (0 for the server default), and row and page
        /// locks, which are allowed unless switched off.
        /// </summary>
        public bool Pad { get; internal set; }

        public byte FillFactor { get; internal set; }

        public bool AllowRowLocks { get; internal set; } = true;

        public bool AllowPageLocks { get; internal set; } = true;

        /// <summary>
        /// STATISTICS_INCREMENTAL (INCREMENTAL for statistics): statistics kept per partition.
        /// </summary>
        public bool Incremental { get; internal set; }

        /// <summary>
        /// The unique index SQL Server makes itself on a graph node or edge table's $node_id or
        /// $edge_id column.
        /// </summary>
        public bool IsSystemGeneratedGraphIndex => SystemNamed && Parent is Table table && (table.IsNode || table.IsEdge) && Fields.Count == 1
            && (Fields[0].Field.GraphType == Model.DatabaseObjects.TablesViews.Enums.GraphType.GraphId || Fields[0].Field.GraphType == Model.DatabaseObjects.TablesViews.Enums.GraphType.GraphIdComputed);

        public bool Spatial => this is SpatialIndex;

        public bool Relational => this is RelationalIndex;

        public bool Xml => this is XmlIndex;

        public bool Statistics => this is Engine.Statistics;

        public bool IsDisabled { get; internal set; }

        public override string Owner => Parent?.Owner;

        public override string FullyQualifiedName => Utils.BuildFullyQualifiedName(Parent?.Owner, Name);

        public override ObjectType ObjectType => ObjectType.Index;

        /// <summary>
        /// Whether the comparison leaves this index out (indexes are ignored altogether when the
        /// options say so).
        /// </summary>
        internal virtual bool ShouldBeIgnored(Options options)
        {
            return options.AreAllEnabled(Options.IgnoreIndexes);
        }

        internal virtual bool IsIncrementalStatisticSupported(Options options, IFeatureChecker targetFeatures)
        {
            return false;
        }

        protected string GetQualifiedName(string name)
        {
            return Utils.EncloseInSquareBrackets(name);
        }

        protected internal EqualityDifference Difference(string name, object valueIn1 = null, object valueIn2 = null)
        {
            return new EqualityDifference(name, valueIn1, valueIn2);
        }

        internal abstract string GetSQL(Options options, bool includeConstraintNames, string supressedParentName,
            IFeatureChecker targetFeatures, string temporaryConstraintPrefix = null);

        internal abstract Index Clone(Table newParent);

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var index = target as Index;
            return index != null && !CompareWith(index, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable target, ComparisonContext context)
        {
            return CompareWith((Index)target, context);
        }

        /// <summary>
        /// The differences in name (unless system-named names are ignored) and in the columns,
        /// compared in order.
        /// </summary>
        internal virtual IEnumerable<EqualityDifference> CompareWith(Index target, ComparisonContext context)
        {
            var options = context.Options;
            bool ignoreName = options.AreAllEnabled(Options.IgnoreConstraintNames) ||
                              (SystemNamed && target.SystemNamed && options.AreAllEnabled(Options.IgnoreSystemNamedConstraintNames));
            if (!ignoreName && !Utils.IdenticalStrings(Name, target.Name, options))
                yield return Difference("Name", Name, target.Name);
            if (!options.AreAllEnabled(Options.IgnoreFillFactor) && (FillFactor != target.FillFactor || Pad != target.Pad))
                yield return Difference("Fill factor", FillFactor, target.FillFactor);
            if (AllowRowLocks != target.AllowRowLocks) yield return Difference("Allow row locks", AllowRowLocks, target.AllowRowLocks);
            if (AllowPageLocks != target.AllowPageLocks) yield return Difference("Allow page locks", AllowPageLocks, target.AllowPageLocks);
            foreach (var difference in ListComparisonUtils.CompareListsInOrder(Fields, target.Fields,
                         (x, y) => Utils.IdenticalStrings(x.Name, y.Name, options), x => x.Name, "Index column", context))
                yield return difference;
        }

        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var regions = new Regions();
            regions.Add(new Region("Index", GetStatementSql(options, targetFeatures) + "\r\nGO\r\n"));
            return regions;
        }

        /// <summary>
        /// GetSQL gives the part after CREATE (or, for a key, after ALTER TABLE … ADD), as its
        /// deployment callers write it; this is the whole statement.
        /// </summary>
        internal string GetStatementSql(Options options, IFeatureChecker targetFeatures)
        {
            var key = this as RelationalIndex;
            return (key != null && (key.PrimaryKey || key.UniqueConstraint) ? "ALTER TABLE " + Parent.FullyQualifiedName + " ADD " : "CREATE ")
                   + GetSQL(options, true, null, targetFeatures);
        }

        internal string FieldListSql(bool included)
        {
            return string.Join(", ", Fields.Where(f => f.Included == included)
                .Select(f => f.Field.QualifiedName + (!included && f.Descending ? " DESC" : "")));
        }

        /// <summary>
        /// The WITH options the index is scripted with; options at their defaults are left out.
        /// </summary>
        protected virtual void SqlAddIndexOptions(List<string> optionsList, Options options, IFeatureChecker targetFeatures)
        {
            if (Pad)
                optionsList.Add("PAD_INDEX = ON");
            if (FillFactor != 0 && !options.AreAllEnabled(Options.IgnoreFillFactor))
                optionsList.Add("FILLFACTOR = " + FillFactor);
            if (!AllowRowLocks)
                optionsList.Add("ALLOW_ROW_LOCKS = OFF");
            if (!AllowPageLocks)
                optionsList.Add("ALLOW_PAGE_LOCKS = OFF");
        }

        protected static void AppendWithClause(StringBuilder sb, List<string> optionsList)
        {
            if (optionsList.Count > 0)
                sb.Append(" WITH (").Append(string.Join(", ", optionsList)).Append(')');
        }
    }

    /// <summary>
    /// The columns of an index, looked up by column name.
    /// </summary>
    public sealed class IndexFields : KeyedCollection<IndexField>
    {
        public IndexFields(bool caseSensitive) : base(caseSensitive)
        {
        }

        protected internal override string GetKey(IndexField value)
        {
            return value.Name;
        }

        internal bool ContainsField(string name)
        {
            return ContainsKey(name);
        }

        internal bool HasAllFields(IEnumerable<string> names)
        {
            return names.All(ContainsKey);
        }
    }

    /// <summary>
    /// An ordinary (b-tree or columnstore) index, or the index behind a primary key or unique
    /// constraint.
    /// </summary>
    public sealed class RelationalIndex : Index, Model.ICompressionPartition
    {
        internal RelationalIndex(ViewTableSuperClass parent, string name, bool isSystemNamed, bool caseSensitive)
            : base(parent, name, isSystemNamed, caseSensitive)
        {
        }

        internal RelationalIndex(RelationalIndex index, Table newParent)
            : base(index, newParent)
        {
            Clustered = index.Clustered;
            Unique = index.Unique;
            PrimaryKey = index.PrimaryKey;
            UniqueConstraint = index.UniqueConstraint;
            Columnstore = index.Columnstore;
            Filter = index.Filter;
            IsDisabled = index.IsDisabled;
            IgnoreDuplicateKeys = index.IgnoreDuplicateKeys;
            NoRecompute = index.NoRecompute;
            IsKeyIndexForFullTextIndex = index.IsKeyIndexForFullTextIndex;
        }

        internal RelationalIndex(NullableBinaryReader reader, float version)
            : base(reader, version)
        {
            Clustered = reader.ReadBoolean();
            Unique = reader.ReadBoolean();
            PrimaryKey = reader.ReadBoolean();
            UniqueConstraint = reader.ReadBoolean();
            Columnstore = reader.ReadBoolean();
            Filter = reader.ReadString();
            IsDisabled = reader.ReadBoolean();
            if (version >= 1.1f)
            {
                IgnoreDuplicateKeys = reader.ReadBoolean();
                NoRecompute = reader.ReadBoolean();
            }
            if (version >= 1.3f)
                IsKeyIndexForFullTextIndex = reader.ReadBoolean();
        }

        internal override void Serialize(NullableBinaryWriter writer)
        {
            base.Serialize(writer);
            writer.Write(Clustered);
            writer.Write(Unique);
            writer.Write(PrimaryKey);
            writer.Write(UniqueConstraint);
            writer.Write(Columnstore);
            writer.Write(Filter);
            writer.Write(IsDisabled);
            writer.Write(IgnoreDuplicateKeys);
            writer.Write(NoRecompute);
            writer.Write(IsKeyIndexForFullTextIndex);
        }

        public bool Clustered { get; internal set; }

        /// <summary>
        /// IGNORE_DUP_KEY and STATISTICS_NORECOMPUTE.
        /// </summary>
        public bool IgnoreDuplicateKeys { get; internal set; }

        public bool NoRecompute { get; internal set; }

        /// <summary>
        /// The unique index a full-text index of the table or view is keyed on.
        /// </summary>
        public bool IsKeyIndexForFullTextIndex { get; internal set; }

        /// <summary>
        /// The DATA_COMPRESSION of each partition of the index, as for tables.
        /// </summary>
        public Model.DataCompressionPartitions DataCompressionPartitionsInternal { get; set; }

        public IDictionary<int, DataCompression> DataCompressionPartitions =>
            DataCompressionPartitionsInternal ?? (IDictionary<int, DataCompression>)Model.DataCompressionPartitions.DefaultDataCompression;

        /// <summary>
        /// The clustered index of a history table; it is dropped with its temporal table's system versioning.
        /// </summary>
        public bool IsHistoryTableClusteredIndex() => Clustered && (Parent as Table)?.TemporalType == Model.DatabaseObjects.TablesViews.Enums.TemporalType.HistoryTable;
        public bool Unique { get; internal set; }
        public bool PrimaryKey { get; internal set; }
        public bool UniqueConstraint { get; internal set; }
        public bool Columnstore { get; internal set; }
        public string Filter { get; internal set; }

        /// <summary>
        /// Primary keys and unique constraints are constraints of the table, so they are
        /// compared with it even when other indexes are ignored.
        /// </summary>
        internal override bool ShouldBeIgnored(Options options)
        {
            return !PrimaryKey && !UniqueConstraint && base.ShouldBeIgnored(options);
        }

        internal override IEnumerable<EqualityDifference> CompareWith(Index obj, ComparisonContext context)
        {
            var target = obj as RelationalIndex;
            if (target == null)
            {
                yield return Difference("Index kind", GetType().Name, obj?.GetType().Name);
                yield break;
            }
            foreach (var difference in base.CompareWith(target, context))
                yield return difference;
            if (Clustered != target.Clustered) yield return Difference("Clustered", Clustered, target.Clustered);
            if (Unique != target.Unique) yield return Difference("Unique", Unique, target.Unique);
            if (PrimaryKey != target.PrimaryKey) yield return Difference("Primary key", PrimaryKey, target.PrimaryKey);
            if (UniqueConstraint != target.UniqueConstraint) yield return Difference("Unique constraint", UniqueConstraint, target.UniqueConstraint);
            if (Columnstore != target.Columnstore) yield return Difference("Columnstore", Columnstore, target.Columnstore);
            if (!Utils.IdenticalFreeText(Filter, target.Filter, context.Options)) yield return Difference("Filter", Filter, target.Filter);
            if (IgnoreDuplicateKeys != target.IgnoreDuplicateKeys) yield return Difference("Ignore duplicate keys", IgnoreDuplicateKeys, target.IgnoreDuplicateKeys);
            if (NoRecompute != target.NoRecompute) yield return Difference("Statistics no recompute", NoRecompute, target.NoRecompute);
        }

        /// <summary>
        /// CONSTRAINT … for a key, else … INDEX: the callers put ALTER TABLE … ADD or CREATE before it.
        /// </summary>
        internal override string GetSQL(Options options, bool includeConstraintNames, string supressedParentName,
            IFeatureChecker targetFeatures, string temporaryConstraintPrefix = null)
        {
            var sb = new StringBuilder();
            var parentName = supressedParentName ?? Parent.FullyQualifiedName;
            var name = temporaryConstraintPrefix == null ? Name : temporaryConstraintPrefix + Name;
            if (PrimaryKey || UniqueConstraint)
            {
                if (includeConstraintNames)
                    sb.Append("CONSTRAINT ").Append(GetQualifiedName(name)).Append(' ');
                sb.Append(PrimaryKey ? "PRIMARY KEY" : "UNIQUE");
                sb.Append(Clustered ? " CLUSTERED" : " NONCLUSTERED");
                sb.Append(" (").Append(FieldListSql(false)).Append(')');
            }
            else
            {
                if (Unique) sb.Append("UNIQUE ");
                sb.Append(Clustered ? "CLUSTERED " : "NONCLUSTERED ");
                if (Columnstore) sb.Append("COLUMNSTORE ");
                sb.Append("INDEX ").Append(GetQualifiedName(name)).Append(" ON ").Append(parentName);
                if (!Columnstore || Fields.Count > 0)
                    sb.Append(" (").Append(FieldListSql(false)).Append(')');
                var included = FieldListSql(true);
                if (included.Length > 0)
                    sb.Append(" INCLUDE (").Append(included).Append(')');
                if (!string.IsNullOrEmpty(Filter))
                    sb.Append(" WHERE ").Append(Filter);
            }
            var optionsList = new List<string>();
            SqlAddIndexOptions(optionsList, options, targetFeatures);
            AppendWithClause(sb, optionsList);
            if (!string.IsNullOrEmpty(FileGroupOrPartitionScheme))
                sb.Append(" ON ").Append(GetQualifiedName(FileGroupOrPartitionScheme));
            return sb.ToString();
        }

        internal override Index Clone(Table newParent)
        {
            return new RelationalIndex(this, newParent);
        }

        protected override void SqlAddIndexOptions(List<string> optionsList, Options options, IFeatureChecker targetFeatures)
        {
            base.SqlAddIndexOptions(optionsList, options, targetFeatures);
            if (IgnoreDuplicateKeys)
                optionsList.Add("IGNORE_DUP_KEY = ON");
            if (NoRecompute)
                optionsList.Add("STATISTICS_NORECOMPUTE = ON");
        }
    }

    /// <summary>
    /// A spatial index on a geometry or geography column.
    /// </summary>
    public sealed class SpatialIndex : Index
    {
        internal SpatialIndex(Table parent, string name, bool caseSensitive)
            : base(parent, name, false, caseSensitive)
        {
        }

        private SpatialIndex(SpatialIndex index, Table newParent) : base(index, newParent)
        {
            TesselationScheme = index.TesselationScheme;
            BoundingBoxXMin = index.BoundingBoxXMin;
            BoundingBoxXMax = index.BoundingBoxXMax;
            BoundingBoxYMin = index.BoundingBoxYMin;
            BoundingBoxYMax = index.BoundingBoxYMax;
        }

        internal SpatialIndex(NullableBinaryReader reader, float version) : base(reader, version)
        {
        }

        /// <summary>
        /// How the index divides space (USING GEOMETRY_AUTO_GRID and the like), and for a geometry index
        /// its bounding box (BOUNDING_BOX = (xmin, ymin, xmax, ymax)), as whoever builds the index sets them.
        /// </summary>
        public TesselationScheme TesselationScheme { get; internal set; }

        public double BoundingBoxXMin { get; internal set; }

        public double BoundingBoxXMax { get; internal set; }

        public double BoundingBoxYMin { get; internal set; }

        public double BoundingBoxYMax { get; internal set; }

        internal override string GetSQL(Options options, bool includeConstraintNames, string supressedParentName,
            IFeatureChecker targetFeatures, string temporaryConstraintPrefix = null)
        {
            return string.Format("SPATIAL INDEX {0} ON {1} ({2})", GetQualifiedName(Name),
                supressedParentName ?? Parent.FullyQualifiedName, FieldListSql(false));
        }

        internal override Index Clone(Table newParent)
        {
            return new SpatialIndex(this, newParent);
        }
    }

    /// <summary>
    /// User-created statistics on columns of a table or view.
    /// </summary>
    public sealed class Statistics : Index
    {
        internal Statistics(ViewTableSuperClass parent, string name, bool caseSensitive)
            : base(parent, name, false, caseSensitive)
        {
        }

        private Statistics(Statistics index, Table newParent) : base(index, newParent)
        {
        }

        internal Statistics(NullableBinaryReader reader, float version) : base(reader, version)
        {
        }

        internal override bool ShouldBeIgnored(Options options)
        {
            return options.AreAllEnabled(Options.IgnoreStatistics) || base.ShouldBeIgnored(options);
        }

        internal override string GetSQL(Options options, bool includeConstraintNames, string supressedParentName,
            IFeatureChecker targetFeatures, string temporaryConstraintPrefix = null)
        {
            return string.Format("STATISTICS {0} ON {1} ({2})", GetQualifiedName(Name),
                supressedParentName ?? Parent.FullyQualifiedName, FieldListSql(false));
        }

        internal override Index Clone(Table newParent)
        {
            return new Statistics(this, newParent);
        }
    }

    internal static class IndexesExtensions
    {
        public static IEnumerable<RelationalIndex> Relational(IEnumerable<Index> indexes) => indexes.OfType<RelationalIndex>();

        public static IEnumerable<XmlIndex> Xml(IEnumerable<Index> indexes) => indexes.OfType<XmlIndex>();

        public static IEnumerable<SpatialIndex> Spatial(IEnumerable<Index> indexes) => indexes.OfType<SpatialIndex>();

        public static IEnumerable<RelationalIndex> ColumnstoreIndexes(IEnumerable<Index> indexes) => indexes.OfType<RelationalIndex>().Where(i => i.Columnstore);

        public static IEnumerable<Statistics> Statistics(IEnumerable<Index> indexes) => indexes.OfType<Statistics>();
    }
}
