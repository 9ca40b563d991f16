using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.Interfaces;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A DML trigger on a table or view: its definition text (kept in the database's comments
    /// under <see cref="TextID"/>), or the assembly method of a CLR trigger.
    /// </summary>
    public sealed class Trigger : ScriptableDatabaseObject, ISysobjectIdentifiable, ISessionSetObject, IHasLastModifiedDate, Model.ISqlComparable
    {
        internal Trigger(ViewTableSuperClass parent, string owner, string name, int sysobjectID, bool caseSensitive)
        {
            Parent = parent;
            Owner = owner;
            Name = name;
            SysobjectID = sysobjectID;
            CaseSensitive = caseSensitive;
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        internal Trigger(NullableBinaryReader reader)
        {
            Owner = reader.ReadString();
            Name = reader.ReadString();
            SysobjectID = reader.ReadInt32();
            CaseSensitive = reader.ReadBoolean();
            TextID = reader.ReadInt32();
            AnsiNullsOn = reader.ReadBoolean();
            QuotedIdentifierOn = reader.ReadBoolean();
            Encrypted = reader.ReadBoolean();
            IsDisabled = reader.ReadBoolean();
            CLRObject = reader.ReadBoolean();
            ExtendedProperties = new ExtendedProperties(reader);
            ScriptSource = Registration.ReadFromSnapshot.ScriptSourceFromSnapshot.Deserialize(reader);
            // The firing order is in snapshots from 13.33 on.
            if (reader.Version >= 13.33f)
                for (int count = reader.ReadInt32(); count > 0; count--)
                    Order[reader.ReadString()] = reader.ReadString();
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(Owner);
            writer.Write(Name);
            writer.Write(SysobjectID);
            writer.Write(CaseSensitive);
            writer.Write(TextID);
            writer.Write(AnsiNullsOn);
            writer.Write(QuotedIdentifierOn);
            writer.Write(Encrypted);
            writer.Write(IsDisabled);
            writer.Write(CLRObject);
            ExtendedProperties.Serialize(writer);
            Registration.ReadFromSnapshot.ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
            writer.Write(Order.Count);
            foreach (var order in Order)
            {
                writer.Write(order.Key);
                writer.Write(order.Value);
            }
        }

        internal void PatchUpAfterDeserialization(ViewTableSuperClass parent, Database database)
        {
            Parent = parent;
            Database = database;
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
        }

        public override ObjectType ObjectType => ObjectType.Trigger;

        public override string FullyQualifiedName => Utils.BuildFullyQualifiedName(Owner, Name);

        public int SysobjectID
        {
            get { return ID; }
            internal set { ID = value; }
        }

        public ViewTableSuperClass Parent { get; internal set; }

        /// <summary>
        /// The table or view named by a trigger read from scripts, until post-processing attaches
        /// the trigger to it (<see cref="Parent"/>).
        /// </summary>
        public ASTParser.Syntax.Name ParentFromDeserialization { get; internal set; }

        /// <summary>
        /// Where the ENABLE/DISABLE TRIGGER statement of the trigger was read in scripts.
        /// </summary>
        public ScriptSource EnableDisableStatementSource { get; internal set; }

        /// <summary>
        /// The user named by EXECUTE AS 'user'; null when the trigger runs as caller, self or owner.
        /// </summary>
        public User ExecuteAs { get; internal set; }

        public int TextID { get; internal set; }

        public bool AnsiNullsOn { get; set; }

        public bool QuotedIdentifierOn { get; set; }

        public bool Encrypted { get; internal set; }

        public bool IsDisabled { get; internal set; }
        public bool Delete { get; internal set; } // fires on DELETE: the data generator disables these while it clears a table

        /// <summary>
        /// True for a trigger implemented by a method of a CLR assembly.
        /// </summary>
        public bool CLRObject { get; internal set; }

        public ClrAssembly Assembly { get; internal set; }

        public DateTime LastModified { get; internal set; }

        public ExtendedProperties ExtendedProperties { get; internal set; }

        /// <summary>
        /// The firing order set by sp_settriggerorder ('First' or 'Last'), by statement type (INSERT, UPDATE, DELETE).
        /// </summary>
        public SortedDictionary<string, string> Order { get; } = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Text => Database?.Comments?.GetBlob(TextID);

        /// <summary>
        /// An EXEC sp_settriggerorder statement of a scripts folder naming the trigger: a folder
        /// synchronization removes it with the trigger's own statement (ScriptSources).
        /// </summary>
        internal void AddOrderScriptSource(ScriptSource scriptSource)
        {
            m_ScriptSources["Order" + m_ScriptSources.Count] = scriptSource;
        }

        /// <summary>
        /// An encrypted trigger whose text could not be read cannot be scripted or compared.
        /// </summary>
        public bool HasNonRecoverableContent => Encrypted && string.IsNullOrEmpty(Text);

        /// <summary>
        /// The trigger's definition, one batch; the deployment script sets QUOTED_IDENTIFIER and
        /// ANSI_NULLS before it (CreateTriggerStatement.RequiredSqlSetOptions).
        /// </summary>
        internal string GetSql(Options options, bool targetIsEncrypted)
        {
            return Text;
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var trigger = target as Trigger;
            return trigger != null && !CompareWith(trigger, context).Any();
        }

        IEnumerable<EqualityDifference> Model.ISqlComparable.CompareWith(Model.ISqlComparable target, ComparisonContext context)
        {
            return CompareWith((Trigger)target, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(Trigger target, ComparisonContext context)
        {
            if (!Utils.IdenticalFreeText(Text, target.Text, context.Options))
                yield return new EqualityDifference("Definition", Text, target.Text).AddContext(this, target);
            if (IsDisabled != target.IsDisabled)
                yield return new EqualityDifference("Disabled", IsDisabled, target.IsDisabled).AddContext(this, target);
            var order = string.Join(", ", Order.Select(o => o.Key + " " + o.Value));
            var targetOrder = string.Join(", ", target.Order.Select(o => o.Key + " " + o.Value));
            if (!context.Options.AreAllEnabled(Options.IgnoreTriggerOrder) && !string.Equals(order, targetOrder, StringComparison.OrdinalIgnoreCase))
                yield return new EqualityDifference("Order", order, targetOrder).AddContext(this, target);
            foreach (var difference in ExtendedProperties.CompareWith(ExtendedProperties, target.ExtendedProperties, context))
                yield return difference.AddContext(this, target);
        }

        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var regions = new Regions();
            regions.Add(new Region("Trigger", string.Format("SET QUOTED_IDENTIFIER {0}\r\nGO\r\nSET ANSI_NULLS {1}\r\nGO\r\n{2}\r\nGO\r\n",
                QuotedIdentifierOn ? "ON" : "OFF", AnsiNullsOn ? "ON" : "OFF", GetSql(options, false))));
            var writer = new StringWriter(options, targetFeatures, sqlSetOptions);
            foreach (var order in Order)
                writer.AddBatch(new Deployment.SyncScriptGeneration.SqlScriptStatements.SetTriggerOrderStatement(this, order.Value, order.Key, options));
            if (Order.Count > 0)
                regions.Add(new Region("Trigger order", writer.ToString()));
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }

    /// <summary>
    /// The DML triggers of one table or view, or of the whole database.
    /// </summary>
    public sealed class Triggers : SerializableDatabaseObjectCollection<Trigger>
    {
        private ViewTableSuperClass m_Parent;

        internal Triggers(bool caseSensitive) : base(caseSensitive)
        {
        }

        internal Triggers(ViewTableSuperClass parent, bool caseSensitive) : base(caseSensitive)
        {
            m_Parent = parent;
        }

        internal Triggers(NullableBinaryReader reader) : base(reader)
        {
        }

        protected internal override void SerializeItem(Trigger value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override Trigger DeserializeItem(NullableBinaryReader reader)
        {
            return new Trigger(reader);
        }

        public override void Add(Trigger value)
        {
            if (m_Parent != null && value.Parent == null)
                value.Parent = m_Parent;
            base.Add(value);
        }

        internal void PatchUpAfterDeserialization(ViewTableSuperClass parent, Database database)
        {
            m_Parent = parent;
            foreach (var trigger in this)
                trigger.PatchUpAfterDeserialization(parent, database);
            PatchUpAfterDeserialization();
        }
    }
}
