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

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A full-text catalog: accent sensitivity, whether it is the default catalog, and (before SQL
    /// Server 2008) its filegroup and path.
    /// </summary>
    public sealed class FullTextCatalog : DatabaseObjectWithAuthorization, IHasPermissions, IPatchUpAfterDeserialization, ISqlComparable
    {
        internal FullTextCatalog(string name, bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            Name = name;
            ViewsAndTables = new ViewsAndTables(caseSensitive);
            Permissions = new Permissions(this);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal FullTextCatalog(NullableBinaryReader reader)
        {
            var version = reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            IsDefault = reader.ReadBoolean();
            IsAccentSensitive = reader.ReadBoolean();
            FileGroup = reader.ReadString();
            Path = reader.ReadString();
            ViewsAndTables = new ViewsAndTables(CaseSensitive);
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
            // The permissions on the catalog are in snapshots from 13.33 on.
            Permissions = version >= 13.33f ? new Permissions(reader) : new Permissions(this);
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(13.33f);
            writer.Write(Name);
            writer.Write(Owner);
            writer.Write(ID);
            writer.Write(CaseSensitive);
            writer.Write(IsDefault);
            writer.Write(IsAccentSensitive);
            writer.Write(FileGroup);
            writer.Write(Path);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
            Permissions.Serialize(writer);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
        }

        /// <summary>
        /// The permissions granted on the catalog.
        /// </summary>
        public Permissions Permissions { get; private set; }

        public override ObjectType ObjectType
        {
            get { return ObjectType.FullTextCatalog; }
        }

        /// <summary>
        /// The catalog's bare name, which the deployment's generators enclose in brackets.
        /// </summary>
        public override string FullyQualifiedName => Name;

        public override string AlterAuthorizationClassType
        {
            get { return "FULLTEXT CATALOG"; }
        }

        public bool IsDefault { get; internal set; }

        public bool IsAccentSensitive { get; internal set; }

        public string FileGroup { get; internal set; }

        public string Path { get; internal set; }

        /// <summary>
        /// The tables and indexed views whose full-text index is in the catalog.
        /// </summary>
        public ViewsAndTables ViewsAndTables { get; private set; }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as FullTextCatalog;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((FullTextCatalog)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(FullTextCatalog other, ComparisonContext context)
        {
            var options = context.Options;
            if (!options.AreAllEnabled(Options.IgnoreOwners) && !Utils.IdenticalStrings(Owner, other.Owner, options))
                yield return Difference(x => x.Owner, other);
            if (IsDefault != other.IsDefault)
                yield return Difference("Default catalog", x => x.IsDefault, other);
            if (IsAccentSensitive != other.IsAccentSensitive)
                yield return Difference("Accent sensitive", x => x.IsAccentSensitive, other);
            if (!options.AreAllEnabled(Options.IgnoreFileGroups) && !Utils.IdenticalStrings(FileGroup, other.FileGroup, options))
                yield return Difference("Filegroup", x => x.FileGroup, other);
            yield break;
        }

        private EqualityDifference Difference<T>(Expression<Func<FullTextCatalog, T>> expr, FullTextCatalog other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<FullTextCatalog, T>> expr, FullTextCatalog other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, FullTextCatalog other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Full-text catalog", this, other);
        }

        /// <summary>
        /// The CREATE statement, with an existence test when the options ask for one.
        /// </summary>
        internal string GetCreateSql(Options options)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("CREATE FULLTEXT CATALOG " + Utils.EncloseInSquareBrackets(Name));
            if (!options.AreAllEnabled(Options.IgnoreFileGroups) && !string.IsNullOrEmpty(FileGroup))
                sb.Append("\r\nON FILEGROUP " + Utils.EncloseInSquareBrackets(FileGroup));
            if (!string.IsNullOrEmpty(Path))
                sb.Append("\r\nIN PATH N'" + Path.Replace("'", "''") + "'");
            sb.Append("\r\nWITH ACCENT_SENSITIVITY = " + (IsAccentSensitive ? "ON" : "OFF"));
            if (IsDefault)
                sb.Append("\r\nAS DEFAULT");
            if (!string.IsNullOrEmpty(Owner))
                sb.Append("\r\nAUTHORIZATION " + Utils.EncloseInSquareBrackets(Owner));
            return sb.ToString();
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
            regions.Add(new Region("Full-text catalog", writer.ToString()));
            return regions;
        }
    }

    /// <summary>
    /// Collection of <see cref="FullTextCatalog"/> objects
    /// </summary>
    public sealed class FullTextCatalogs : SerializableDatabaseObjectCollection<FullTextCatalog>, IPatchUpAfterDeserialization
    {
        internal FullTextCatalogs(NullableBinaryReader reader) : base(reader) { }

        internal FullTextCatalogs(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        protected internal override void SerializeItem(FullTextCatalog value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override FullTextCatalog DeserializeItem(NullableBinaryReader reader)
        {
            return new FullTextCatalog(reader);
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
