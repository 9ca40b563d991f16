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
    /// A Service Broker service: a queue and the contracts conversations with it may follow.
    /// </summary>
    public sealed class Service : DatabaseObjectWithAuthorizationAndExtendedProperties, IPatchUpAfterDeserialization, ISqlComparable, IIsSystemObject
    {
        /// <summary>
        /// The services every database has (the http://schemas.microsoft.com/SQL/... ones).
        /// </summary>
        public bool IsSystemObject => Name != null && Name.StartsWith("http://schemas.microsoft.com/SQL/", StringComparison.Ordinal);

        internal Service(bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            Contracts = new Contracts(caseSensitive);
            EventNotifications = new EventNotifications(caseSensitive);
            Permissions = new Permissions(this);
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal Service(NullableBinaryReader reader)
        {
            reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            QueueNameFromDeserialization = reader.ReadString();
            Contracts = new Contracts(CaseSensitive);
            EventNotifications = new EventNotifications(CaseSensitive);
            int contractCount = reader.ReadInt32();
            ContractNamesFromDeserialization = new List<string>(contractCount);
            for (int i = 0; i < contractCount; i++)
                ContractNamesFromDeserialization.Add(reader.ReadString());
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
            writer.Write(Queue != null ? Queue.FullyQualifiedName : QueueNameFromDeserialization);
            var contractNames = ContractNames.ToList();
            writer.Write(contractNames.Count);
            foreach (var contractName in contractNames)
                writer.Write(contractName);
            Permissions.Serialize(writer);
            ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
            if (QueueNameFromDeserialization != null && database.Queues != null)
            {
                Queue = database.Queues[QueueNameFromDeserialization];
                if (Queue != null)
                {
                    Queue.Services.AddIfNotExists(this);
                    QueueNameFromDeserialization = null;
                }
            }
            if (ContractNamesFromDeserialization != null && database.Contracts != null)
            {
                foreach (var contractName in ContractNamesFromDeserialization)
                {
                    var contract = database.Contracts[Utils.BuildFullyQualifiedName(null, contractName)] ?? database.Contracts[contractName];
                    if (contract != null)
                        Contracts.AddIfNotExists(contract);
                }
                if (Contracts.Count == ContractNamesFromDeserialization.Count)
                    ContractNamesFromDeserialization = null;
            }
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.Service; }
        }

        public override string AlterAuthorizationClassType
        {
            get { return "SERVICE"; }
        }

        public Queue Queue { get; internal set; }
        internal string QueueNameFromDeserialization { get; set; }

        public Contracts Contracts { get; private set; }

        /// <summary>
        /// Contract names read from scripts or a snapshot, until the contracts are found.
        /// </summary>
        internal List<string> ContractNamesFromDeserialization { get; set; }

        public EventNotifications EventNotifications { get; private set; }

        internal string QueueName
        {
            get { return Queue != null ? Queue.FullyQualifiedName : QueueNameFromDeserialization; }
        }

        private IEnumerable<string> ContractNames
        {
            get
            {
                if (Contracts.Count > 0 || ContractNamesFromDeserialization == null)
                    return Contracts.Select(c => c.FullyQualifiedName);
                return ContractNamesFromDeserialization.Select(n => n.StartsWith("[", StringComparison.Ordinal) ? n : Utils.EncloseInSquareBrackets(n));
            }
        }

        private string ContractNamesText
        {
            get { return string.Join(", ", ContractNames.ToArray()); }
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as Service;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((Service)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(Service other, ComparisonContext context)
        {
            var options = context.Options;
            if (!options.AreAllEnabled(Options.IgnoreOwners) && !Utils.IdenticalStrings(Owner, other.Owner, options))
                yield return Difference(x => x.Owner, other);
            if (!Utils.IdenticalStrings(QueueName, other.QueueName, options))
                yield return Difference(x => x.QueueName, other);
            var contracts = ContractNames.OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray();
            var otherContracts = other.ContractNames.OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray();
            if (contracts.Length != otherContracts.Length || contracts.Where((n, i) => !Utils.IdenticalStrings(n, otherContracts[i], options)).Any())
                yield return Difference(x => x.ContractNamesText, other);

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

        private EqualityDifference Difference<T>(Expression<Func<Service, T>> expr, Service other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<Service, T>> expr, Service other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, Service other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Service", this, other);
        }

        /// <summary>
        /// The CREATE statement, with an existence test when the options ask for one.
        /// </summary>
        internal string GetCreateSql(Options options)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("CREATE SERVICE " + FullyQualifiedName);
            if (!string.IsNullOrEmpty(Owner))
                sb.Append("\r\nAUTHORIZATION " + Utils.EncloseInSquareBrackets(Owner));
            sb.Append("\r\nON QUEUE " + QueueName);
            var contracts = ContractNames.ToArray();
            if (contracts.Length > 0)
                sb.Append("\r\n(\r\n" + string.Join(",\r\n", contracts) + "\r\n)");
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
            regions.Add(new Region("Service", writer.ToString()));
            Permissions.ScriptObjectPermissions(writer, regions, options, targetFeatures);
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }
}
