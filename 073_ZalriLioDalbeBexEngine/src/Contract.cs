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
    /// A Service Broker contract: the message types a conversation may carry and which side sends
    /// each.
    /// </summary>
    public sealed class Contract : DatabaseObjectWithAuthorizationAndExtendedProperties, IPatchUpAfterDeserialization, ISqlComparable, IIsSystemObject
    {
        /// <summary>
        /// The contracts every database has (DEFAULT and the http://schemas.microsoft.com/SQL/... ones).
        /// </summary>
        public bool IsSystemObject => Name == "DEFAULT" || (Name != null && Name.StartsWith("http://schemas.microsoft.com/SQL/", StringComparison.Ordinal));

        internal Contract(bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            Usages = new MessageUsages(caseSensitive);
            Services = new List<Service>();
            Permissions = new Permissions(this);
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal Contract(NullableBinaryReader reader)
        {
            reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            Usages = new MessageUsages(reader);
            Services = new List<Service>();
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
            Usages.Serialize(writer);
            Permissions.Serialize(writer);
            ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
            Usages.PatchUpAfterDeserialization(database);
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.Contract; }
        }

        public override string AlterAuthorizationClassType
        {
            get { return "CONTRACT"; }
        }

        /// <summary>
        /// The message types of the contract and who may send each.
        /// </summary>
        public MessageUsages Usages { get; private set; }

        /// <summary>
        /// The message entries of a contract read from scripts, kept until the message types
        /// they name have been read.
        /// </summary>
        public IEnumerable<ASTParser.Syntax.Statements.CreateOrAlter.ContractSentBy> ContractMessagesFromReadFromScripts { get; internal set; }

        /// <summary>
        /// The services that offer the contract, filled once services are read.
        /// </summary>
        public List<Service> Services { get; private set; }

        private string UsagesText
        {
            get
            {
                return string.Join(", ", Usages.Select(u => u.MessageType.FullyQualifiedName +
                    (u.SentByInitiator ? " initiator" : string.Empty) + (u.SentByTarget ? " target" : string.Empty)).ToArray());
            }
        }

        /// <summary>
        /// Links the contract to the services that offer it; runs after services are patched.
        /// </summary>
        internal void PatchUpAfterDeserialization2(Database database)
        {
            Services.Clear();
            foreach (Service service in database.Services)
            {
                if (service.Contracts.Contains(this))
                    Services.Add(service);
            }
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as Contract;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((Contract)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(Contract other, ComparisonContext context)
        {
            var options = context.Options;
            if (!options.AreAllEnabled(Options.IgnoreOwners) && !Utils.IdenticalStrings(Owner, other.Owner, options))
                yield return Difference(x => x.Owner, other);
            if (Usages.Count != other.Usages.Count || Usages.Any(u => !other.Usages.Contains(u, options)))
                yield return Difference("Message types", x => x.UsagesText, other);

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

        private EqualityDifference Difference<T>(Expression<Func<Contract, T>> expr, Contract other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<Contract, T>> expr, Contract other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, Contract other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Contract", this, other);
        }

        /// <summary>
        /// The CREATE statement, with an existence test when the options ask for one.
        /// </summary>
        internal string GetCreateSql(Options options)
        {
            var usages = Usages.Select(u => u.MessageType.FullyQualifiedName + " SENT BY " +
                (u.SentByInitiator && u.SentByTarget ? "ANY" : u.SentByInitiator ? "INITIATOR" : "TARGET")).ToArray();
            var sb = new System.Text.StringBuilder();
            sb.Append("CREATE CONTRACT " + FullyQualifiedName);
            if (!string.IsNullOrEmpty(Owner))
                sb.Append("\r\nAUTHORIZATION " + Utils.EncloseInSquareBrackets(Owner));
            sb.Append("\r\n(\r\n" + string.Join(",\r\n", usages) + "\r\n)");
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
            regions.Add(new Region("Contract", writer.ToString()));
            Permissions.ScriptObjectPermissions(writer, regions, options, targetFeatures);
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }
}
