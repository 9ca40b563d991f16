using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot;
using ZalriLio.DalbeBex.Engine.DatabaseObjects;
namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A default created with CREATE DEFAULT (the old-style bindable kind): its definition text,
    /// bound to columns and types with sp_bindefault.
    /// </summary>
    public sealed class Default : SchemaObject, IPatchUpAfterDeserialization, ISqlComparable, ISysobjectIdentifiable, ITextObject
    {
        internal Default(string owner, string name, int id, bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            Owner = owner;
            Name = name;
            ID = id;
            SysobjectID = id;
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal Default(NullableBinaryReader reader)
        {
            reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            Text = reader.ReadString();
            SysobjectID = reader.ReadInt32();
            QuotedIdentifierOn = reader.ReadBoolean();
            ExtendedProperties = new ExtendedProperties(reader);
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(13.32f);
            writer.Write(Name);
            writer.Write(Owner);
            writer.Write(ID);
            writer.Write(CaseSensitive);
            writer.Write(Text);
            writer.Write(SysobjectID);
            writer.Write(QuotedIdentifierOn);
            ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.Default; }
        }

        public string Text { get; internal set; }


        public bool QuotedIdentifierOn { get; internal set; }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as Default;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((Default)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(Default other, ComparisonContext context)
        {
            var options = context.Options;
            if (!ModuleText.Identical(Text, other.Text, options))
                yield return Difference(x => x.Text, other);

            if (!options.AreAllEnabled(Options.IgnoreExtendedProperties))
            {
                foreach (var diff in global::ZalriLio.DalbeBex.Engine.ExtendedProperties.CompareWith(ExtendedProperties, other.ExtendedProperties, context))
                    yield return AddContext(diff, other);
            }
            yield break;
        }

        /// <summary>
        /// A column's default value (the text of its DEFAULT constraint), compared as SQL text
        /// without the parentheses the server wraps it in.
        /// </summary>
        internal static bool DefaultTextEquals(string text1, string text2, Options options)
        {
            return ParserHelper.TextEqualWithExtraParantheses(text1, text2, options);
        }

        private EqualityDifference Difference<T>(Expression<Func<Default, T>> expr, Default other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<Default, T>> expr, Default other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, Default other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Default", this, other);
        }

        /// <summary>
        /// The CREATE statement, with an existence test when the options ask for one.
        /// </summary>
        internal string GetCreateSql(Options options)
        {
            return Text;
        }

        internal void GetSql(ISqlSectionBuilder sqlBuilder, Options options)
        {
            sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddCreateTestIfNeeded(this, GetCreateSql(options), options), BatchType.DataDefinition, ObjectType));
            sqlBuilder.AddErrorHandling(options);
        }

        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var regions = new Regions();
            var writer = new StringWriter(options, targetFeatures, sqlSetOptions);
            GetSql(writer, options);
            regions.Add(new Region("Default", writer.ToString()));
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }

    /// <summary>
    /// Collection of <see cref="Default"/> objects
    /// </summary>
    public sealed class Defaults : SerializableDatabaseObjectCollection<Default>, IPatchUpAfterDeserialization
    {
        internal Defaults(NullableBinaryReader reader) : base(reader) { }

        internal Defaults(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        protected internal override void SerializeItem(Default value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override Default DeserializeItem(NullableBinaryReader reader)
        {
            return new Default(reader);
        }

        /// <summary>
        /// Each item is patched before the collection rebuilds its keys.
        /// </summary>
        void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
        {
            foreach (var value in this)
                value.PatchUpAfterDeserialization(database);
            PatchUpAfterDeserialization();
        }
    }
}
