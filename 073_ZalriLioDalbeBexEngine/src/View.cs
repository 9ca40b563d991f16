using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.Interfaces;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A view: its definition text (kept in the database's comments under <see cref="TextID"/>),
    /// the SET options it was created under, and the columns, indexes and triggers it has.
    /// </summary>
    public sealed class View : ViewTableSuperClass, ITextObject, ISessionSetObject, IHasLastModifiedDate, Model.ISqlComparable
    {
        internal View(string owner, string name, int sysobjectID, bool caseSensitive)
            : base(owner, name, sysobjectID, caseSensitive)
        {
        }

        internal View(NullableBinaryReader reader)
            : base(reader.ReadString(), reader.ReadString(), reader.ReadInt32(), reader.ReadCaseSensitivityBoolean())
        {
            TextID = reader.ReadInt32();
            AnsiNullsOn = reader.ReadBoolean();
            QuotedIdentifierOn = reader.ReadBoolean();
            Encrypted = reader.ReadBoolean();
            SchemaBound = reader.ReadBoolean();
            Authorization = reader.ReadString();
            Permissions = new Permissions(reader);
            ExtendedProperties = new ExtendedProperties(reader);
            Registration.ReadFromSnapshot.ScriptSourceFromSnapshot.Deserialize(reader);
            // The indexes and triggers are in snapshots from 13.33 on; the patch-up passes attach them.
            if (reader.Version >= 13.33f)
            {
                Indexes = new Indexes(reader);
                Triggers = new Triggers(reader);
            }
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
            writer.Write(SchemaBound);
            writer.Write(Authorization);
            Permissions.Serialize(writer);
            ExtendedProperties.Serialize(writer);
            Registration.ReadFromSnapshot.ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
            Indexes.Serialize(writer);
            Triggers.Serialize(writer);
        }

        /// <summary>
        /// The second pass, once every table and view is linked: the indexes are sorted, as a
        /// table's are.
        /// </summary>
        internal void PatchUpAfterDeserialization2(Database database)
        {
            Indexes.PatchUpAfterDeserialization2();
        }

        /// <summary>
        /// The definition as deployed, ALTER instead of CREATE when alter is true.
        /// </summary>
        internal string GetSql(Options options, bool targetIsEncrypted, bool alter = false)
        {
            return DatabaseObjects.ModuleText.ForDeployment(Text, options, targetIsEncrypted, alter);
        }

        public override ObjectType ObjectType => ObjectType.View;

        /// <summary>
        /// The id under which the definition text is kept.
        /// </summary>
        public int TextID { get; internal set; }

        public bool AnsiNullsOn { get; set; }

        public bool QuotedIdentifierOn { get; set; }

        public bool Encrypted { get; internal set; }

        public bool SchemaBound { get; internal set; }

        public DateTime LastModified { get; internal set; }

        /// <summary>
        /// An encrypted view's text cannot be read back, so it cannot be scripted or compared.
        /// </summary>
        public bool HasNonRecoverableContent => Encrypted && string.IsNullOrEmpty(Text);

        /// <summary>
        /// The definition (CREATE VIEW …) as registered.
        /// </summary>
        public string Text => Database?.Comments?.GetBlob(TextID);

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var view = target as View;
            return view != null && !CompareWith(view, context).Any();
        }

        IEnumerable<EqualityDifference> Model.ISqlComparable.CompareWith(Model.ISqlComparable target, ComparisonContext context)
        {
            return CompareWith((View)target, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(View target, ComparisonContext context)
        {
            if (!Utils.IdenticalFreeText(Text, target.Text, context.Options))
                yield return new EqualityDifference("Definition", Text, target.Text).AddContext(this, target);
            if (AnsiNullsOn != target.AnsiNullsOn)
                yield return new EqualityDifference("ANSI_NULLS", AnsiNullsOn, target.AnsiNullsOn).AddContext(this, target);
            if (QuotedIdentifierOn != target.QuotedIdentifierOn)
                yield return new EqualityDifference("QUOTED_IDENTIFIER", QuotedIdentifierOn, target.QuotedIdentifierOn).AddContext(this, target);
            foreach (var difference in CompareMembersWith(target, context))
                yield return difference.AddContext(this, target);
        }

        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var regions = new Regions();
            var sql = string.Format("SET QUOTED_IDENTIFIER {0}\r\nGO\r\nSET ANSI_NULLS {1}\r\nGO\r\n{2}\r\nGO\r\n",
                QuotedIdentifierOn ? "ON" : "OFF", AnsiNullsOn ? "ON" : "OFF", Text);
            regions.Add(new Region("View", sql));
            foreach (var index in Indexes)
                regions.Add(new Region("Index " + index.Name, index.GetStatementSql(options, targetFeatures) + "\r\nGO\r\n"));
            foreach (var trigger in Triggers)
                regions.AddRange(trigger.ScriptObject(sqlSetOptions, options, targetFeatures));
            regions.AddRange(Permissions.ScriptObjectPermissions(options, targetFeatures));
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }
}
