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
    /// A Service Broker route: where messages to a remote service are sent.
    /// </summary>
    public sealed class Route : DatabaseObjectWithAuthorizationAndExtendedProperties, IPatchUpAfterDeserialization, ISqlComparable, IIsSystemObject
    {
        internal Route(bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            Permissions = new Permissions(this);
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal Route(NullableBinaryReader reader)
        {
            reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            RemoteServiceName = reader.ReadString();
            BrokerInstance = reader.ReadString();
            Address = reader.ReadString();
            MirrorAddress = reader.ReadString();
            Lifetime = reader.ReadInt32();
            Permissions = new Permissions(reader);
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
            writer.Write(RemoteServiceName);
            writer.Write(BrokerInstance);
            writer.Write(Address);
            writer.Write(MirrorAddress);
            writer.Write(Lifetime);
            Permissions.Serialize(writer);
            ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.Route; }
        }

        public override string AlterAuthorizationClassType
        {
            get { return "ROUTE"; }
        }

        public string RemoteServiceName { get; internal set; }

        public string BrokerInstance { get; internal set; }

        public string Address { get; internal set; }

        public string MirrorAddress { get; internal set; }

        public int Lifetime { get; internal set; }

        /// <summary>
        /// A lifetime of 0 means the route never expires.
        /// </summary>
        public bool HasLifeTime
        {
            get { return Lifetime > 0; }
        }

        /// <summary>
        /// The route of the built-in AutoCreatedLocal, which every database has.
        /// </summary>
        public bool IsSystemObject
        {
            get { return string.Equals(Name, "AutoCreatedLocal", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// ALTER ROUTE cannot remove a clause, so a route that loses its service name, broker
        /// instance, lifetime or mirror address must be dropped and created again.
        /// </summary>
        internal bool RequiresRebuildFrom(Route target)
        {
            return (RemoteServiceName == null && target.RemoteServiceName != null) ||
                   (BrokerInstance == null && target.BrokerInstance != null) ||
                   (!HasLifeTime && target.HasLifeTime) ||
                   (MirrorAddress == null && target.MirrorAddress != null);
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as Route;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((Route)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(Route other, ComparisonContext context)
        {
            var options = context.Options;
            if (!options.AreAllEnabled(Options.IgnoreOwners) && !Utils.IdenticalStrings(Owner, other.Owner, options))
                yield return Difference(x => x.Owner, other);
            if (!string.Equals(RemoteServiceName, other.RemoteServiceName, StringComparison.Ordinal))
                yield return Difference("Remote service name", x => x.RemoteServiceName, other);
            if (!string.Equals(BrokerInstance, other.BrokerInstance, StringComparison.OrdinalIgnoreCase))
                yield return Difference("Broker instance", x => x.BrokerInstance, other);
            if (!string.Equals(Address, other.Address, StringComparison.OrdinalIgnoreCase))
                yield return Difference(x => x.Address, other);
            if (!string.Equals(MirrorAddress, other.MirrorAddress, StringComparison.OrdinalIgnoreCase))
                yield return Difference("Mirror address", x => x.MirrorAddress, other);
            if (Lifetime != other.Lifetime)
                yield return Difference(x => x.Lifetime, other);

            if (!options.AreAllEnabled(Options.IgnoreExtendedProperties))
            {
                foreach (var diff in global::ZalriLio.DalbeBex.Engine.ExtendedProperties.CompareWith(ExtendedProperties, other.ExtendedProperties, context))
                    yield return AddContext(diff, other);
            }

            if (!options.AreAllEnabled(Options.IgnorePermissions))
            {
                foreach (var diff in Permissions.CompareWith(other.Permissions, context))
                    yield return AddContext(diff, other);
            }
            yield break;
        }

        private EqualityDifference Difference<T>(Expression<Func<Route, T>> expr, Route other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<Route, T>> expr, Route other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, Route other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Route", this, other);
        }

        /// <summary>
        /// The CREATE statement, with an existence test when the options ask for one.
        /// </summary>
        internal string GetCreateSql(Options options)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("CREATE ROUTE " + FullyQualifiedName);
            if (!string.IsNullOrEmpty(Owner))
                sb.Append("\r\nAUTHORIZATION " + Utils.EncloseInSquareBrackets(Owner));
            var with = new List<string>();
            if (RemoteServiceName != null)
                with.Add("SERVICE_NAME = N'" + RemoteServiceName.Replace("'", "''") + "'");
            if (BrokerInstance != null)
                with.Add("BROKER_INSTANCE = N'" + BrokerInstance.Replace("'", "''") + "'");
            if (HasLifeTime)
                with.Add("LIFETIME = " + Lifetime);
            with.Add("ADDRESS = N'" + (Address ?? string.Empty).Replace("'", "''") + "'");
            if (MirrorAddress != null)
                with.Add("MIRROR_ADDRESS = N'" + MirrorAddress.Replace("'", "''") + "'");
            sb.Append("\r\nWITH " + string.Join(",\r\n", with.ToArray()));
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
            regions.Add(new Region("Route", writer.ToString()));
            Permissions.ScriptObjectPermissions(writer, regions, options, targetFeatures);
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }

    /// <summary>
    /// Collection of <see cref="Route"/> objects
    /// </summary>
    public sealed class Routes : SerializableDatabaseObjectCollection<Route>, IPatchUpAfterDeserialization
    {
        internal Routes(NullableBinaryReader reader) : base(reader) { }

        internal Routes(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        protected internal override void SerializeItem(Route value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override Route DeserializeItem(NullableBinaryReader reader)
        {
            return new Route(reader);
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
