using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A foreign key: columns of the defining table that must match a key of the referenced
    /// table, with what happens on delete and update.
    /// </summary>
    public sealed class ForeignKey : ScriptableDatabaseObject, ISysobjectIdentifiable, ISystemNameable, Model.ISqlComparable
    {
        // Names read from a snapshot until the tables are known.
        private string m_ReferencedTableName;
        private List<string> m_FieldNames;

        internal ForeignKey(Table definedTable, string name, bool isSystemNamed, bool caseSensitive)
        {
            DefinedTable = definedTable;
            Owner = definedTable?.Owner;
            Name = name;
            SystemNamed = isSystemNamed;
            CaseSensitive = caseSensitive;
            Fields = new List<IField>();
            ReferencedFields = new List<IField>();
        }

        internal ForeignKey(NullableBinaryReader reader)
        {
            Owner = reader.ReadString();
            Name = reader.ReadString();
            SystemNamed = reader.ReadBoolean();
            SysobjectID = reader.ReadInt32();
            m_ReferencedTableName = reader.ReadString();
            int count = reader.ReadInt32();
            m_FieldNames = new List<string>();
            for (int i = 0; i < count; i++)
                m_FieldNames.Add(reader.ReadString());
            ReferencedFieldNames = new List<string>();
            for (int i = 0; i < count; i++)
                ReferencedFieldNames.Add(reader.ReadString());
            DeleteAction = (ReferentialAction)reader.ReadByte();
            UpdateAction = (ReferentialAction)reader.ReadByte();
            NoCheck = reader.ReadBoolean();
            Disabled = reader.ReadBoolean();
            NotForReplication = reader.ReadBoolean();
            Fields = new List<IField>();
            ReferencedFields = new List<IField>();
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(Owner);
            writer.Write(Name);
            writer.Write(SystemNamed);
            writer.Write(SysobjectID);
            writer.Write(ReferencedTable?.FullyQualifiedName ?? m_ReferencedTableName);
            writer.Write(Fields.Count);
            foreach (var field in Fields)
                writer.Write(field.Name);
            foreach (var field in ReferencedFields)
                writer.Write(field.Name);
            writer.Write((byte)DeleteAction);
            writer.Write((byte)UpdateAction);
            writer.Write(NoCheck);
            writer.Write(Disabled);
            writer.Write(NotForReplication);
        }

        /// <summary>
        /// A key read from a script keeps its column and referenced table names until every file
        /// is read; PatchUpAfterDeserialization then joins them.
        /// </summary>
        internal void SetNamesFromScript(IEnumerable<string> fieldNames, string referencedTableName)
        {
            m_FieldNames = fieldNames.ToList();
            m_ReferencedTableName = referencedTableName;
        }

        internal void PatchUpAfterDeserialization(Table definedTable)
        {
            DefinedTable = definedTable;
            Database = definedTable.Database;
            if (m_FieldNames == null)
                return;
            Fields = m_FieldNames.Select(n => definedTable.Fields[n]).Where(f => f != null).ToList();
            ReferencedTable = Database?.Tables[m_ReferencedTableName];
            if (ReferencedTable != null)
                ReferencedFields = ReferencedFieldNames.Select(n => ReferencedTable.Fields[n]).Where(f => f != null).ToList();
            m_FieldNames = null;
        }

        public override ObjectType ObjectType => ObjectType.ForeignKey;

        public override string FullyQualifiedName => Utils.BuildFullyQualifiedName(Owner, Name);

        public int SysobjectID
        {
            get { return ID; }
            internal set { ID = value; }
        }

        public bool SystemNamed { get; internal set; }

        public Table DefinedTable { get; internal set; }

        public Table ReferencedTable { get; internal set; }

        public string ReferencedTableFullyQualifiedName => ReferencedTable?.FullyQualifiedName ?? m_ReferencedTableName;

        public IList<IField> Fields { get; internal set; }

        public IList<IField> ReferencedFields { get; internal set; }

        /// <summary>
        /// The referenced columns' names, known before the referenced table has been read.
        /// </summary>
        public List<string> ReferencedFieldNames { get; internal set; }

        public ReferentialAction DeleteAction { get; internal set; }

        public ReferentialAction UpdateAction { get; internal set; }

        public bool NoCheck { get; internal set; }

        public bool Disabled { get; internal set; }

        public bool NotForReplication { get; internal set; }

        public ScriptSource ScriptSourceNocheck { get; internal set; }

        internal bool IsReferencedTableSelectedOrDependent(Differences differences)
        {
            return ReferencedTable != null && differences.IsSelectedOrIsDependent(ReferencedTable);
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var key = target as ForeignKey;
            return key != null && !CompareWith(key, context).Any();
        }

        IEnumerable<EqualityDifference> Model.ISqlComparable.CompareWith(Model.ISqlComparable target, ComparisonContext context)
        {
            return CompareWith((ForeignKey)target, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(ForeignKey target, ComparisonContext context)
        {
            var options = context.Options;
            bool ignoreName = options.AreAllEnabled(Options.IgnoreConstraintNames) ||
                              (SystemNamed && target.SystemNamed && options.AreAllEnabled(Options.IgnoreSystemNamedConstraintNames));
            if (!ignoreName && !Utils.IdenticalStrings(Name, target.Name, options))
                yield return new EqualityDifference("Name", Name, target.Name);
            if (!Utils.IdenticalStrings(ReferencedTable?.FullyQualifiedName, target.ReferencedTable?.FullyQualifiedName, options))
                yield return new EqualityDifference("Referenced table", ReferencedTable?.FullyQualifiedName, target.ReferencedTable?.FullyQualifiedName);
            var columns = string.Join(",", Fields.Select(f => f.Name));
            var targetColumns = string.Join(",", target.Fields.Select(f => f.Name));
            if (!Utils.IdenticalStrings(columns, targetColumns, options))
                yield return new EqualityDifference("Columns", columns, targetColumns);
            var referenced = string.Join(",", ReferencedFields.Select(f => f.Name));
            var targetReferenced = string.Join(",", target.ReferencedFields.Select(f => f.Name));
            if (!Utils.IdenticalStrings(referenced, targetReferenced, options))
                yield return new EqualityDifference("Referenced columns", referenced, targetReferenced);
            if (DeleteAction != target.DeleteAction)
                yield return new EqualityDifference("ON DELETE", DeleteAction, target.DeleteAction);
            if (UpdateAction != target.UpdateAction)
                yield return new EqualityDifference("ON UPDATE", UpdateAction, target.UpdateAction);
            if (!options.AreAllEnabled(Options.IgnoreWithNocheck) && NoCheck != target.NoCheck)
                yield return new EqualityDifference("WITH NOCHECK", NoCheck, target.NoCheck);
        }

        /// <summary>
        /// CONSTRAINT … FOREIGN KEY … REFERENCES …: the callers put ALTER TABLE … [WITH NOCHECK] ADD before it.
        /// </summary>
        internal string GetSQL(Options options, bool includeConstraintName)
        {
            var sql = new StringBuilder();
            if (includeConstraintName)
                sql.Append("CONSTRAINT ").Append(Utils.EncloseInSquareBrackets(Name)).Append(' ');
            sql.Append("FOREIGN KEY (").Append(string.Join(", ", Fields.Select(f => f.QualifiedName))).Append(") REFERENCES ");
            sql.Append(ReferencedTable != null ? ReferencedTable.FullyQualifiedName : m_ReferencedTableName);
            sql.Append(" (").Append(string.Join(", ", ReferencedFields.Select(f => f.QualifiedName))).Append(')');
            if (DeleteAction != ReferentialAction.NoAction)
                sql.Append(" ON DELETE ").Append(ActionSql(DeleteAction));
            if (UpdateAction != ReferentialAction.NoAction)
                sql.Append(" ON UPDATE ").Append(ActionSql(UpdateAction));
            if (NotForReplication)
                sql.Append(" NOT FOR REPLICATION");
            return sql.ToString();
        }

        private static string ActionSql(ReferentialAction action)
        {
            switch (action)
            {
                case ReferentialAction.Cascade: return "CASCADE";
                case ReferentialAction.SetNull: return "SET NULL";
                case ReferentialAction.SetDefault: return "SET DEFAULT";
                default: return "NO ACTION";
            }
        }

        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var regions = new Regions();
            regions.Add(new Region("Foreign key " + Name, "ALTER TABLE " + DefinedTable.FullyQualifiedName +
                (NoCheck && !options.AreAllEnabled(Options.IgnoreWithNocheck) ? " WITH NOCHECK" : "") + " ADD " + GetSQL(options, true) + "\r\nGO\r\n"));
            return regions;
        }
    }

    /// <summary>
    /// The foreign keys of one table, or of the whole database.
    /// </summary>
    public sealed class ForeignKeys : SerializableDatabaseObjectCollection<ForeignKey>
    {
        private Table m_Parent;

        internal ForeignKeys(bool caseSensitive) : base(caseSensitive)
        {
        }

        internal ForeignKeys(Table parent, bool caseSensitive) : base(caseSensitive)
        {
            m_Parent = parent;
        }

        internal ForeignKeys(NullableBinaryReader reader) : base(reader)
        {
        }

        protected internal override void SerializeItem(ForeignKey value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override ForeignKey DeserializeItem(NullableBinaryReader reader)
        {
            return new ForeignKey(reader);
        }

        public override void Add(ForeignKey value)
        {
            if (m_Parent != null && value.DefinedTable == null)
                value.DefinedTable = m_Parent;
            base.Add(value);
        }

        /// <summary>
        /// A key of the table can also be found by its name alone.
        /// </summary>
        public override ForeignKey this[string key]
        {
            get { return base[key] ?? (m_Parent != null ? base[Utils.BuildFullyQualifiedName(m_Parent.Owner, key)] : default(ForeignKey)); }
        }

        internal void PatchUpAfterDeserialization(Table parent)
        {
            m_Parent = parent;
            foreach (var key in this)
                key.PatchUpAfterDeserialization(parent);
            PatchUpAfterDeserialization();
        }

        /// <summary>
        /// The database-wide list, gathered from the linked tables: a key whose column names were
        /// not yet resolved with its table is resolved now; resolved keys are left as they are.
        /// </summary>
        internal void ParseFields()
        {
            foreach (var key in this.Where(k => k.DefinedTable != null))
                key.PatchUpAfterDeserialization(key.DefinedTable);
        }

        /// <summary>
        /// The keys whose own or referenced columns include the column.
        /// </summary>
        internal ForeignKeys GetForeignKeysReferencingField(IField field)
        {
            var result = new ForeignKeys(CaseSensitive);
            foreach (var key in this.Where(k => k.Fields.Contains(field) || k.ReferencedFields.Contains(field)))
                result.Add(key);
            return result;
        }

        internal void Sort()
        {
            InnerList.Sort((x, y) => Utils.GetStringComparer(CaseSensitive).Compare(x.FullyQualifiedName, y.FullyQualifiedName));
        }

        internal IEnumerable<EqualityDifference> CompareWith(ForeignKeys targetKeys, ComparisonContext context)
        {
            foreach (var key in this)
            {
                var target = targetKeys.GetMatchForSystemNameableObject(key, context.Options);
                if (target == null)
                    yield return new EqualityDifference("Foreign key", key.Name, null);
                else
                    foreach (var difference in key.CompareWith(target, context))
                        yield return difference.AddContext("Foreign key", key.Name, target.Name);
            }
            foreach (var target in targetKeys)
            {
                if (this.GetMatchForSystemNameableObject(target, context.Options) == null)
                    yield return new EqualityDifference("Foreign key", null, target.Name);
            }
        }
    }
}
