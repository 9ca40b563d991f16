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
    /// A symmetric key. Its key material never leaves the server, so it is described in a comment
    /// and not synchronized.
    /// </summary>
    public sealed class SymmetricKey : DatabaseObjectWithAuthorization, IHasPermissions, IPatchUpAfterDeserialization, ISqlComparable
    {
        internal SymmetricKey(bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            Permissions = new Permissions(this);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal SymmetricKey(NullableBinaryReader reader)
        {
            reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            KeyAlgorithm = reader.ReadString();
            KeyLength = reader.ReadInt32();
            KeyGuid = reader.ReadString();
            Permissions = new Permissions(reader);
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(13.32f);
            writer.Write(Name);
            writer.Write(Owner);
            writer.Write(ID);
            writer.Write(CaseSensitive);
            writer.Write(KeyAlgorithm);
            writer.Write(KeyLength);
            writer.Write(KeyGuid);
            Permissions.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.SymmetricKey; }
        }

        public override string AlterAuthorizationClassType
        {
            get { return "SYMMETRIC KEY"; }
        }

        public string KeyAlgorithm { get; internal set; }

        public int KeyLength { get; internal set; }

        public string KeyGuid { get; internal set; }

        public Permissions Permissions { get; private set; }

        /// <summary>
        /// A comment batch describing the key, ending with a note that it cannot be synchronized.
        /// </summary>
        internal void GetSql(ISqlSectionBuilder sqlBuilder, Options options)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("-- Symmetric key " + FullyQualifiedName);
            sb.Append("\r\n--   Authorization: " + Owner);
            sb.Append("\r\n--   Algorithm: " + KeyAlgorithm);
            sb.Append("\r\n--   Key length: " + KeyLength);
            sb.Append("\r\n-- This symmetric key cannot be synchronized.");
            sqlBuilder.AddBatch(new ArbitrarySqlStatement(sb.ToString(), BatchType.Comment, ObjectType));
            sqlBuilder.AddErrorHandling(options);
        }

        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var regions = new Regions();
            var writer = new StringWriter(options, targetFeatures, sqlSetOptions);
            GetSql(writer, options);
            regions.Add(new Region("Symmetric key", writer.ToString()));
            Permissions.ScriptObjectPermissions(writer, regions, options, targetFeatures);
            return regions;
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as SymmetricKey;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((SymmetricKey)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(SymmetricKey other, ComparisonContext context)
        {
            var options = context.Options;
            if (!options.AreAllEnabled(Options.IgnoreOwners) && !Utils.IdenticalStrings(Owner, other.Owner, options))
                yield return Difference(x => x.Owner, other);
            if (!string.Equals(KeyAlgorithm, other.KeyAlgorithm, StringComparison.OrdinalIgnoreCase))
                yield return Difference("Algorithm", x => x.KeyAlgorithm, other);
            if (KeyLength != other.KeyLength)
                yield return Difference("Key length", x => x.KeyLength, other);

            if (!options.AreAllEnabled(Options.IgnorePermissions))
            {
                foreach (var diff in Permissions.CompareWith(other.Permissions, context))
                    yield return AddContext(diff, other);
            }
            yield break;
        }

        private EqualityDifference Difference<T>(Expression<Func<SymmetricKey, T>> expr, SymmetricKey other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<SymmetricKey, T>> expr, SymmetricKey other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, SymmetricKey other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Symmetric key", this, other);
        }
    }

    /// <summary>
    /// Collection of <see cref="SymmetricKey"/> objects
    /// </summary>
    public sealed class SymmetricKeys : SerializableDatabaseObjectCollection<SymmetricKey>, IPatchUpAfterDeserialization
    {
        internal SymmetricKeys(NullableBinaryReader reader) : base(reader) { }

        internal SymmetricKeys(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        protected internal override void SerializeItem(SymmetricKey value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override SymmetricKey DeserializeItem(NullableBinaryReader reader)
        {
            return new SymmetricKey(reader);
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
