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
    /// A Service Broker queue, with its status, retention, activation and poison message settings.
    /// </summary>
    public sealed class Queue : SchemaObjectWithAuthorization, IPatchUpAfterDeserialization, ISqlComparable, IExecuteAs, IIsSystemObject
    {
        internal Queue(bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            Services = new Services(caseSensitive);
            EventNotifications = new EventNotifications(caseSensitive);
            ExecuteAsType = global::ZalriLio.DalbeBex.Engine.ExecuteAs.Dbo;
            PoisonMessageHandling = true;
            Permissions = new Permissions(this);
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal Queue(NullableBinaryReader reader)
        {
            reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            ExecuteAsType = (ExecuteAs)reader.ReadInt32();
            ActivationEnabled = reader.ReadBoolean();
            EnqueueEnabled = reader.ReadBoolean();
            ReceiveEnabled = reader.ReadBoolean();
            RetentionEnabled = reader.ReadBoolean();
            PoisonMessageHandling = reader.ReadBoolean();
            MaxReaders = reader.ReadInt16();
            FileGroup = reader.ReadString();
            ActivationProcedure = reader.ReadString();
            ExecuteAsNameFromDeserialization = reader.ReadString();
            Authorization = reader.ReadString();
            Services = new Services(CaseSensitive);
            EventNotifications = new EventNotifications(reader);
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
            writer.Write((int)ExecuteAsType);
            writer.Write(ActivationEnabled);
            writer.Write(EnqueueEnabled);
            writer.Write(ReceiveEnabled);
            writer.Write(RetentionEnabled);
            writer.Write(PoisonMessageHandling);
            writer.Write(MaxReaders);
            writer.Write(FileGroup);
            writer.Write(ActivationProcedure);
            writer.Write(ExecuteAs != null ? ExecuteAs.FullyQualifiedName : ExecuteAsNameFromDeserialization);
            writer.Write(Authorization);
            EventNotifications.Serialize(writer);
            Permissions.Serialize(writer);
            ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
            ((IPatchUpAfterDeserialization)EventNotifications).PatchUpAfterDeserialization(database);
            foreach (var notification in EventNotifications)
                notification.Parent = this;
            if (ExecuteAsType == global::ZalriLio.DalbeBex.Engine.ExecuteAs.User && ExecuteAsNameFromDeserialization != null && database.Users != null)
            {
                ExecuteAs = database.Users[ExecuteAsNameFromDeserialization];
                if (ExecuteAs != null)
                    ExecuteAsNameFromDeserialization = null;
            }
        }

        /// <summary>
        /// The name a service uses for its queue: the linked queue's, or before it is linked, the
        /// name read from the snapshot.
        /// </summary>
        internal static string BuildQueueName(Queue queue, string queueNameFromDeserialization)
        {
            return queue != null ? queue.FullyQualifiedName : queueNameFromDeserialization;
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.Queue; }
        }

        protected override string AuthType
        {
            get { return "OBJECT"; }
        }

        public ExecuteAs ExecuteAsType { get; internal set; }

        public bool ActivationEnabled { get; internal set; }

        public bool EnqueueEnabled { get; internal set; }

        public bool ReceiveEnabled { get; internal set; }

        public bool RetentionEnabled { get; internal set; }

        public bool PoisonMessageHandling { get; internal set; }

        public short MaxReaders { get; internal set; }

        public string FileGroup { get; internal set; }

        public string ActivationProcedure { get; internal set; }

        public User ExecuteAs { get; internal set; }
        internal string ExecuteAsNameFromDeserialization { get; set; }

        /// <summary>
        /// The services on the queue, filled when services are read.
        /// </summary>
        public Services Services { get; private set; }

        /// <summary>
        /// Event notifications that post to this queue.
        /// </summary>
        public EventNotifications EventNotifications { get; private set; }

        /// <summary>
        /// The queues SQL Server creates in every database (QueryNotificationErrorsQueue,
        /// EventNotificationErrorsQueue, ServiceBrokerQueue) in schema sys.
        /// </summary>
        public bool IsSystemObject
        {
            get { return string.Equals(Owner, "sys", StringComparison.OrdinalIgnoreCase); }
        }

        private string ExecuteAsClause
        {
            get
            {
                switch (ExecuteAsType)
                {
                    case global::ZalriLio.DalbeBex.Engine.ExecuteAs.Owner:
                        return "OWNER";
                    case global::ZalriLio.DalbeBex.Engine.ExecuteAs.User:
                        var name = ExecuteAs != null ? ExecuteAs.Name : ExecuteAsNameFromDeserialization;
                        return "N'" + (name ?? string.Empty).Replace("'", "''") + "'";
                    default:
                        return "SELF";
                }
            }
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as Queue;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((Queue)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(Queue other, ComparisonContext context)
        {
            var options = context.Options;
            if (EnqueueEnabled != other.EnqueueEnabled)
                yield return Difference("Status", x => x.EnqueueEnabled, other);
            if (RetentionEnabled != other.RetentionEnabled)
                yield return Difference("Retention", x => x.RetentionEnabled, other);
            if (PoisonMessageHandling != other.PoisonMessageHandling)
                yield return Difference("Poison message handling", x => x.PoisonMessageHandling, other);
            if (ActivationEnabled != other.ActivationEnabled)
                yield return Difference("Activation", x => x.ActivationEnabled, other);
            if (!Utils.IdenticalStrings(ActivationProcedure, other.ActivationProcedure, options))
                yield return Difference("Activation procedure", x => x.ActivationProcedure, other);
            if (ActivationProcedure != null && MaxReaders != other.MaxReaders)
                yield return Difference("Max queue readers", x => x.MaxReaders, other);
            if (ActivationProcedure != null && ExecuteAsType != other.ExecuteAsType)
                yield return Difference("Execute as", x => x.ExecuteAsType, other);
            if (!options.AreAllEnabled(Options.IgnoreFileGroups) && !Utils.IdenticalStrings(FileGroup, other.FileGroup, options))
                yield return Difference("Filegroup", x => x.FileGroup, other);
            if (!options.AreAnyEnabled(Options.IgnoreSchemaObjectAuthorization) && !AuthorizationEquals(other, options))
                yield return Difference(x => x.Authorization, other);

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

        private EqualityDifference Difference<T>(Expression<Func<Queue, T>> expr, Queue other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<Queue, T>> expr, Queue other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, Queue other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Queue", this, other);
        }

        /// <summary>
        /// The CREATE statement, with an existence test when the options ask for one.
        /// </summary>
        internal string GetCreateSql(Options options)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("CREATE QUEUE " + FullyQualifiedName);
            sb.Append("\r\nWITH STATUS=" + (EnqueueEnabled ? "ON" : "OFF"));
            sb.Append(",\r\nRETENTION=" + (RetentionEnabled ? "ON" : "OFF"));
            if (ActivationProcedure != null)
            {
                sb.Append(",\r\nACTIVATION (STATUS=" + (ActivationEnabled ? "ON" : "OFF"));
                sb.Append(", PROCEDURE_NAME=" + ActivationProcedure);
                sb.Append(", MAX_QUEUE_READERS=" + MaxReaders);
                sb.Append(", EXECUTE AS " + ExecuteAsClause + ")");
            }
            sb.Append(",\r\nPOISON_MESSAGE_HANDLING (STATUS=" + (PoisonMessageHandling ? "ON" : "OFF") + ")");
            if (!options.AreAllEnabled(Options.IgnoreFileGroups) && FileGroup != null)
                sb.Append("\r\nON " + Utils.EncloseInSquareBrackets(FileGroup));
            return sb.ToString();
        }

        internal void GetSql(ISqlSectionBuilder sqlBuilder, Options options)
        {
            sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddCreateTestIfNeeded(this, GetCreateSql(options), options), BatchType.DataDefinition, ObjectType));
            sqlBuilder.AddErrorHandling(options);
            GetAlterAuthSql(sqlBuilder, options);
        }

        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var regions = new Regions();
            var writer = new StringWriter(options, targetFeatures, sqlSetOptions);
            GetSql(writer, options);
            regions.Add(new Region("Queue", writer.ToString()));
            Permissions.ScriptObjectPermissions(writer, regions, options, targetFeatures);
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }
}
