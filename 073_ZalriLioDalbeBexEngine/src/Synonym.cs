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
    /// A synonym: another name for an object, possibly on another database or server.
    /// </summary>
    public sealed class Synonym : SchemaObjectWithAuthorization, IPatchUpAfterDeserialization, ISqlComparable
    {
        internal Synonym(bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            ExtendedProperties = new ExtendedProperties(caseSensitive);
            Permissions = new Permissions(this);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal Synonym(NullableBinaryReader reader)
        {
            var version = reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            ReferencedName = reader.ReadString();
            ExtendedProperties = new ExtendedProperties(reader);
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
            // Permissions and the owner are in snapshots from 13.33 on.
            if (version >= 13.33f)
            {
                Permissions = new Permissions(reader);
                Authorization = reader.ReadString();
            }
            else
                Permissions = new Permissions(this);
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(13.33f);
            writer.Write(Name);
            writer.Write(Owner);
            writer.Write(ID);
            writer.Write(CaseSensitive);
            writer.Write(ReferencedName);
            ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
            Permissions.Serialize(writer);
            writer.Write(Authorization);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.Synonym; }
        }

        public string ReferencedName { get; internal set; }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as Synonym;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((Synonym)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(Synonym other, ComparisonContext context)
        {
            var options = context.Options;
            if (!Utils.IdenticalStrings(ReferencedName, other.ReferencedName, options))
                yield return Difference("Referenced object", x => x.ReferencedName, other);

            if (!AuthorizationEquals(other, options) && !options.AreAnyEnabled(Options.IgnoreSchemaObjectAuthorization))
                yield return Difference("Authorization", x => x.Authorization, other);

            if (!options.AreAllEnabled(Options.IgnoreExtendedProperties))
            {
                foreach (var diff in global::ZalriLio.DalbeBex.Engine.ExtendedProperties.CompareWith(ExtendedProperties, other.ExtendedProperties, context))
                    yield return AddContext(diff, other);
            }
            foreach (var diff in Permissions.CompareWith(other.Permissions, context))
                yield return AddContext(diff, other);
        }

        private EqualityDifference Difference<T>(Expression<Func<Synonym, T>> expr, Synonym other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<Synonym, T>> expr, Synonym other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, Synonym other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Synonym", this, other);
        }

        /// <summary>
        /// The CREATE statement, with an existence test when the options ask for one.
        /// </summary>
        internal string GetCreateSql(Options options)
        {
            return "CREATE SYNONYM " + FullyQualifiedName + " FOR " + ReferencedName;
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
            GetAlterAuthSql(writer, options);
            regions.Add(new Region("Synonym", writer.ToString()));
            Permissions.ScriptObjectPermissions(writer, regions, options, targetFeatures);
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }
}
