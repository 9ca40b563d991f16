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
    /// A Service Broker message type and the validation SQL Server applies to its messages.
    /// </summary>
    public sealed class MessageType : DatabaseObjectWithAuthorizationAndExtendedProperties, IPatchUpAfterDeserialization, ISqlComparable, IIsSystemObject
    {
        internal MessageType(bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            Contracts = new List<Contract>();
            Permissions = new Permissions(this);
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal MessageType(NullableBinaryReader reader)
        {
            reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            Validation = (MessageTypeValidation)reader.ReadInt32();
            XmlCollectionNameFromDeserialization = reader.ReadString();
            Contracts = new List<Contract>();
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
            writer.Write((int)Validation);
            writer.Write(XmlCollection != null ? XmlCollection.FullyQualifiedName : XmlCollectionNameFromDeserialization);
            Permissions.Serialize(writer);
            ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
            if (XmlCollectionNameFromDeserialization != null && database.XmlSchemaCollections != null)
                XmlCollection = database.XmlSchemaCollections[XmlCollectionNameFromDeserialization];
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.MessageType; }
        }

        public override string AlterAuthorizationClassType
        {
            get { return "MESSAGE TYPE"; }
        }

        public MessageTypeValidation Validation { get; internal set; }

        public XmlSchemaCollection XmlCollection { get; internal set; }
        internal string XmlCollectionNameFromDeserialization { get; set; }

        /// <summary>
        /// The contracts that use the message type, filled once contracts are read.
        /// </summary>
        public List<Contract> Contracts { get; private set; }

        internal string XmlCollectionName
        {
            get { return XmlCollection != null ? XmlCollection.FullyQualifiedName : XmlCollectionNameFromDeserialization; }
        }

        /// <summary>
        /// The types every database has (DEFAULT and the http://schemas.microsoft.com/SQL/... ones).
        /// </summary>
        public bool IsSystemObject
        {
            get { return Name == "DEFAULT" || (Name != null && Name.StartsWith("http://schemas.microsoft.com/SQL/", StringComparison.Ordinal)); }
        }

        /// <summary>
        /// Links the message type to the contracts that name it; runs after contracts are patched.
        /// </summary>
        internal void PatchUpAfterDeserializationAfterContracts(Database database)
        {
            Contracts.Clear();
            foreach (Contract contract in database.Contracts)
            {
                if (contract.Usages.Any(u => ReferenceEquals(u.MessageType, this)))
                    Contracts.Add(contract);
            }
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as MessageType;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((MessageType)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(MessageType other, ComparisonContext context)
        {
            var options = context.Options;
            if (!options.AreAllEnabled(Options.IgnoreOwners) && !Utils.IdenticalStrings(Owner, other.Owner, options))
                yield return Difference(x => x.Owner, other);
            if (Validation != other.Validation)
                yield return Difference(x => x.Validation, other);
            if (!Utils.IdenticalStrings(XmlCollectionName, other.XmlCollectionName, options))
                yield return Difference("XML schema collection", x => x.XmlCollectionName, other);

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

        private EqualityDifference Difference<T>(Expression<Func<MessageType, T>> expr, MessageType other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<MessageType, T>> expr, MessageType other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, MessageType other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Message type", this, other);
        }

        /// <summary>
        /// The CREATE statement, with an existence test when the options ask for one.
        /// </summary>
        internal string GetCreateSql(Options options)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("CREATE MESSAGE TYPE " + FullyQualifiedName);
            if (!string.IsNullOrEmpty(Owner))
                sb.Append("\r\nAUTHORIZATION " + Utils.EncloseInSquareBrackets(Owner));
            switch (Validation)
            {
                case MessageTypeValidation.Empty:
                    sb.Append("\r\nVALIDATION = EMPTY");
                    break;
                case MessageTypeValidation.Xml:
                    sb.Append(XmlCollectionName != null
                        ? "\r\nVALIDATION = VALID_XML WITH SCHEMA COLLECTION " + XmlCollectionName
                        : "\r\nVALIDATION = WELL_FORMED_XML");
                    break;
                default:
                    sb.Append("\r\nVALIDATION = NONE");
                    break;
            }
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
            regions.Add(new Region("Message type", writer.ToString()));
            Permissions.ScriptObjectPermissions(writer, regions, options, targetFeatures);
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }
}
