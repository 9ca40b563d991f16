using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// What tables and views share: columns, indexes, DML triggers, permissions and extended
    /// properties.
    /// </summary>
    public abstract class ViewTableSuperClass : SchemaObjectWithAuthorization, ISysobjectIdentifiable, IPatchUpAfterDeserialization
    {
        private Fields m_Fields;
        private Indexes m_Indexes;

        internal ViewTableSuperClass(string owner, string name, int sysobjectID, bool caseSensitive)
        {
            Owner = owner;
            Name = name;
            SysobjectID = sysobjectID;
            CaseSensitive = caseSensitive;
            m_Fields = new Fields(caseSensitive);
            m_Indexes = new Indexes(this, caseSensitive);
            Triggers = new Triggers(this, caseSensitive);
            Permissions = new Permissions(this);
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        internal ViewTableSuperClass()
        {
        }

        public virtual Fields Fields
        {
            get { return m_Fields; }
            protected internal set { m_Fields = value; }
        }

        /// <summary>
        /// The column of that name. A view read from scripts has no columns of its own, so its
        /// indexes and statistics are given a column of each name they list.
        /// </summary>
        internal IField FieldOrViewColumn(string name)
        {
            return Fields[name] ?? (this is View ? new Field(name) { Database = Database, TableOrView = this } : null);
        }

        public virtual Indexes Indexes
        {
            get { return m_Indexes; }
            protected internal set { m_Indexes = value; }
        }

        public Triggers Triggers { get; protected internal set; }

        /// <summary>
        /// The file group the data (or the clustered index) is on; null when not known.
        /// </summary>
        public string FileGroup { get; internal set; }

        /// <summary>
        /// The full-text index: its catalog (null when there is none), its key index, file group,
        /// change tracking, stoplist and search property list.
        /// </summary>
        public FullTextCatalog CatalogUsedForFullTextIndex { get; internal set; }

        public RelationalIndex KeyIndexForFullTextIndex => Indexes?.Relational.FirstOrDefault(i => i.IsKeyIndexForFullTextIndex);

        public string FullTextFileGroup { get; internal set; }

        public FullTextChangeTracking FullTextChangeTracking { get; internal set; }

        public FullTextStoplistType FullTextStoplistType { get; internal set; }

        public FullTextStoplist FullTextStoplist { get; internal set; }

        public SearchPropertyList FullTextSearchPropertyList { get; internal set; }

        public bool HasFullTextIndex { get; internal set; }

        /// <summary>
        /// Where the full-text index (CREATE FULLTEXT INDEX or sp_fulltext_table) was read in scripts.
        /// </summary>
        public ScriptSource ScriptSourceForFullTextTable { get; internal set; }

        /// <summary>
        /// The schema-bound functions and views that depend on this table or view.
        /// </summary>
        public List<Function> SchemaBoundFunctions { get; } = new List<Function>();

        public List<View> SchemaBoundViews { get; } = new List<View>();

        /// <summary>
        /// CREATE FULLTEXT INDEX in T-SQL syntax (every target from SQL Server 2005 on takes it),
        /// with the stoplist and search property list where the target has them.
        /// </summary>
        internal Deployment.SyncScriptGeneration.SqlScriptStatements.FullText.CreateFullTextIndexStatement GetCreateFullTextIndexStatement(Options options, IFeatureChecker targetFeatures)
        {
            return new Deployment.SyncScriptGeneration.SqlScriptStatements.FullText.CreateFullTextIndexStatement(
                this, true, targetFeatures.SupportsFulltextStoplists, targetFeatures.SupportsSearchPropertyLists, options);
        }

        /// <summary>
        /// Snapshots do not store the owning database, nor the parents of columns, indexes and
        /// triggers; they are restored once the whole model has been read.
        /// </summary>
        public virtual void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            foreach (var field in Fields.OfType<Field>())
            {
                field.TableOrView = this;
                field.Database = database;
            }
            Indexes.PatchUpAfterDeserialization(this);
            Triggers.PatchUpAfterDeserialization(this, database);
            Permissions.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
        }

        protected IEnumerable<EqualityDifference> CompareMembersWith(ViewTableSuperClass target, ComparisonContext context)
        {
            foreach (var field in Fields)
            {
                var targetField = target.Fields.FirstOrDefault(f => Utils.IdenticalStrings(f.Name, field.Name, context.Options));
                if (targetField == null)
                {
                    yield return new EqualityDifference("Column", field.Name, null);
                    continue;
                }
                foreach (var difference in field.CompareWith(targetField, context))
                    yield return difference.AddContext("Column", field.Name, targetField.Name);
            }
            foreach (var targetField in target.Fields.Where(tf => !Fields.Any(f => Utils.IdenticalStrings(f.Name, tf.Name, context.Options))))
                yield return new EqualityDifference("Column", null, targetField.Name);
            foreach (var difference in Indexes.CompareWith(target.Indexes, context))
                yield return difference;
            foreach (var difference in ListComparisonUtils.CompareLists(Triggers, target.Triggers, t => t.FullyQualifiedName, "Trigger", context))
                yield return difference;
            foreach (var difference in Permissions.CompareWith(target.Permissions, context))
                yield return difference;
            foreach (var difference in ExtendedProperties.CompareWith(ExtendedProperties, target.ExtendedProperties, context))
                yield return difference;
        }
    }
}
