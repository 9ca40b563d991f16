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
    /// An event notification: sends a message to a Service Broker service when the events happen in
    /// the database or on a queue.
    /// </summary>
    public sealed class EventNotification : ScriptableDatabaseObject, IPatchUpAfterDeserialization, ISqlComparable
    {
        internal EventNotification(bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            EventTypes = new List<EventType>();
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal EventNotification(NullableBinaryReader reader)
        {
            reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            ServiceName = reader.ReadString();
            BrokerInstance = reader.ReadString();
            FanIn = reader.ReadBoolean();
            EventTypes = global::ZalriLio.DalbeBex.Engine.EventTypes.Deserialize(reader);
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
            ExtendedProperties = new ExtendedProperties(reader);
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(13.32f);
            writer.Write(Name);
            writer.Write(Owner);
            writer.Write(ID);
            writer.Write(CaseSensitive);
            writer.Write(ServiceName);
            writer.Write(BrokerInstance);
            writer.Write(FanIn);
            global::ZalriLio.DalbeBex.Engine.EventTypes.Serialize(EventTypes, writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
            ExtendedProperties.Serialize(writer);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.EventNotification; }
        }

        public string ServiceName { get; internal set; }

        public string BrokerInstance { get; internal set; }

        public bool FanIn { get; internal set; }

        public ExtendedProperties ExtendedProperties { get; private set; }

        /// <summary>
        /// The events, groups expanded.
        /// </summary>
        public List<EventType> EventTypes { get; private set; }

        /// <summary>
        /// The queue of a queue-scoped notification; null for one on the database.
        /// </summary>
        public Queue Parent { get; internal set; }

        private string ParentName
        {
            get { return Parent != null ? Parent.FullyQualifiedName : null; }
        }

        private string EventTypesText
        {
            get { return global::ZalriLio.DalbeBex.Engine.EventTypes.ToSqlList(EventTypes); }
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as EventNotification;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((EventNotification)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(EventNotification other, ComparisonContext context)
        {
            var options = context.Options;
            if (!string.Equals(ServiceName, other.ServiceName, StringComparison.Ordinal))
                yield return Difference("Service", x => x.ServiceName, other);
            if (!string.Equals(BrokerInstance, other.BrokerInstance, StringComparison.OrdinalIgnoreCase))
                yield return Difference("Broker instance", x => x.BrokerInstance, other);
            if (FanIn != other.FanIn)
                yield return Difference("Fan in", x => x.FanIn, other);
            if (!global::ZalriLio.DalbeBex.Engine.EventTypes.SameEvents(EventTypes, other.EventTypes))
                yield return Difference("Events", x => x.EventTypesText, other);
            if (!Utils.IdenticalStrings(ParentName, other.ParentName, options))
                yield return Difference("Queue", x => x.ParentName, other);
            if (!options.AreAllEnabled(Options.IgnoreExtendedProperties))
                foreach (var diff in ExtendedProperties.CompareWith(ExtendedProperties, other.ExtendedProperties, context))
                    yield return diff;
            yield break;
        }

        private EqualityDifference Difference<T>(Expression<Func<EventNotification, T>> expr, EventNotification other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<EventNotification, T>> expr, EventNotification other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, EventNotification other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Event notification", this, other);
        }

        /// <summary>
        /// The CREATE statement, with an existence test when the options ask for one.
        /// </summary>
        internal string GetCreateSql(Options options)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("CREATE EVENT NOTIFICATION " + FullyQualifiedName);
            sb.Append("\r\nON " + (Parent != null ? "QUEUE " + Parent.FullyQualifiedName : "DATABASE"));
            if (FanIn)
                sb.Append("\r\nWITH FAN_IN");
            sb.Append("\r\nFOR " + global::ZalriLio.DalbeBex.Engine.EventTypes.ToSqlList(EventTypes));
            sb.Append("\r\nTO SERVICE N'" + (ServiceName ?? string.Empty).Replace("'", "''") + "', " +
                (BrokerInstance != null ? "N'" + BrokerInstance.Replace("'", "''") + "'" : "N'current database'"));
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
            regions.Add(new Region("Event notification", writer.ToString()));
            return regions;
        }
    }

    /// <summary>
    /// Collection of <see cref="EventNotification"/> objects
    /// </summary>
    public sealed class EventNotifications : SerializableDatabaseObjectCollection<EventNotification>, IPatchUpAfterDeserialization
    {
        internal EventNotifications(NullableBinaryReader reader) : base(reader) { }

        internal EventNotifications(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        protected internal override void SerializeItem(EventNotification value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override EventNotification DeserializeItem(NullableBinaryReader reader)
        {
            return new EventNotification(reader);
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
