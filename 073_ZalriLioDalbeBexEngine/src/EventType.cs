using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A DDL event a DDL trigger or event notification fires on, or one of the two events of a
    /// queue (QUEUE_ACTIVATION, BROKER_QUEUE_DISABLED). The names follow SQL Server's
    /// event names (CREATE_TABLE is CreateTable). Stored as an integer in snapshots: add new
    /// members at the end.
    /// </summary>
    public enum EventType
    {
        CreateTable,
        AlterTable,
        DropTable,
        CreateView,
        AlterView,
        DropView,
        CreateProcedure,
        AlterProcedure,
        DropProcedure,
        CreateFunction,
        AlterFunction,
        DropFunction,
        CreateTrigger,
        AlterTrigger,
        DropTrigger,
        CreateIndex,
        AlterIndex,
        DropIndex,
        CreateStatistics,
        UpdateStatistics,
        DropStatistics,
        CreateSynonym,
        DropSynonym,
        CreateType,
        DropType,
        CreateDefault,
        DropDefault,
        CreateRule,
        DropRule,
        CreateSequence,
        AlterSequence,
        DropSequence,
        CreateSchema,
        AlterSchema,
        DropSchema,
        CreateUser,
        AlterUser,
        DropUser,
        CreateRole,
        AlterRole,
        DropRole,
        CreateApplicationRole,
        AlterApplicationRole,
        DropApplicationRole,
        CreateAssembly,
        AlterAssembly,
        DropAssembly,
        CreateXmlSchemaCollection,
        AlterXmlSchemaCollection,
        DropXmlSchemaCollection,
        CreatePartitionFunction,
        AlterPartitionFunction,
        DropPartitionFunction,
        CreatePartitionScheme,
        AlterPartitionScheme,
        DropPartitionScheme,
        CreateFulltextCatalog,
        AlterFulltextCatalog,
        DropFulltextCatalog,
        CreateFulltextIndex,
        AlterFulltextIndex,
        DropFulltextIndex,
        CreateMessageType,
        AlterMessageType,
        DropMessageType,
        CreateContract,
        DropContract,
        CreateQueue,
        AlterQueue,
        DropQueue,
        CreateService,
        AlterService,
        DropService,
        CreateRoute,
        AlterRoute,
        DropRoute,
        CreateEventNotification,
        DropEventNotification,
        CreateCertificate,
        AlterCertificate,
        DropCertificate,
        CreateAsymmetricKey,
        AlterAsymmetricKey,
        DropAsymmetricKey,
        CreateSymmetricKey,
        AlterSymmetricKey,
        DropSymmetricKey,
        GrantDatabase,
        DenyDatabase,
        RevokeDatabase,
        AlterAuthorizationDatabase,
        Rename,
        QueueActivation,
        BrokerQueueDisabled
    }

    /// <summary>
    /// Turns the event and event group names of a DDL trigger or event notification into event
    /// types.
    /// </summary>
    public static class EventTypes
    {
        private static readonly Dictionary<string, EventType> s_ByName = BuildNames();
        private static readonly Dictionary<string, string[]> s_Groups = BuildGroups();

        private static Dictionary<string, EventType> BuildNames()
        {
            var names = new Dictionary<string, EventType>(StringComparer.OrdinalIgnoreCase);
            foreach (EventType eventType in Enum.GetValues(typeof(EventType)))
                names[ToSqlName(eventType)] = eventType;
            return names;
        }

        /// <summary>
        /// CreateXmlSchemaCollection gives CREATE_XML_SCHEMA_COLLECTION.
        /// </summary>
        internal static string ToSqlName(EventType eventType)
        {
            var name = eventType.ToString();
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]))
                    sb.Append('_');
                sb.Append(char.ToUpperInvariant(name[i]));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The event groups: each names its events and smaller groups.
        /// </summary>
        private static Dictionary<string, string[]> BuildGroups()
        {
            var groups = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            Action<string, string> objectGroup = (group, objectName) =>
                groups[group] = Enum.GetValues(typeof(EventType)).Cast<EventType>()
                    .Select(ToSqlName)
                    .Where(n => n.EndsWith("_" + objectName, StringComparison.Ordinal) && n.IndexOf('_') == n.Length - objectName.Length - 1)
                    .ToArray();
            objectGroup("DDL_TABLE_EVENTS", "TABLE");
            objectGroup("DDL_VIEW_EVENTS", "VIEW");
            objectGroup("DDL_INDEX_EVENTS", "INDEX");
            objectGroup("DDL_STATISTICS_EVENTS", "STATISTICS");
            objectGroup("DDL_PROCEDURE_EVENTS", "PROCEDURE");
            objectGroup("DDL_FUNCTION_EVENTS", "FUNCTION");
            objectGroup("DDL_TRIGGER_EVENTS", "TRIGGER");
            objectGroup("DDL_SYNONYM_EVENTS", "SYNONYM");
            objectGroup("DDL_TYPE_EVENTS", "TYPE");
            objectGroup("DDL_DEFAULT_EVENTS", "DEFAULT");
            objectGroup("DDL_RULE_EVENTS", "RULE");
            objectGroup("DDL_SEQUENCE_EVENTS", "SEQUENCE");
            objectGroup("DDL_SCHEMA_EVENTS", "SCHEMA");
            objectGroup("DDL_USER_EVENTS", "USER");
            objectGroup("DDL_ROLE_EVENTS", "ROLE");
            objectGroup("DDL_ASSEMBLY_EVENTS", "ASSEMBLY");
            groups["DDL_XML_SCHEMA_COLLECTION_EVENTS"] = new[] { "CREATE_XML_SCHEMA_COLLECTION", "ALTER_XML_SCHEMA_COLLECTION", "DROP_XML_SCHEMA_COLLECTION" };
            groups["DDL_APPLICATION_ROLE_EVENTS"] = new[] { "CREATE_APPLICATION_ROLE", "ALTER_APPLICATION_ROLE", "DROP_APPLICATION_ROLE" };
            groups["DDL_PARTITION_FUNCTION_EVENTS"] = new[] { "CREATE_PARTITION_FUNCTION", "ALTER_PARTITION_FUNCTION", "DROP_PARTITION_FUNCTION" };
            groups["DDL_PARTITION_SCHEME_EVENTS"] = new[] { "CREATE_PARTITION_SCHEME", "ALTER_PARTITION_SCHEME", "DROP_PARTITION_SCHEME" };
            groups["DDL_FULLTEXT_CATALOG_EVENTS"] = new[] { "CREATE_FULLTEXT_CATALOG", "ALTER_FULLTEXT_CATALOG", "DROP_FULLTEXT_CATALOG" };
            groups["DDL_FULLTEXT_INDEX_EVENTS"] = new[] { "CREATE_FULLTEXT_INDEX", "ALTER_FULLTEXT_INDEX", "DROP_FULLTEXT_INDEX" };
            groups["DDL_MESSAGE_TYPE_EVENTS"] = new[] { "CREATE_MESSAGE_TYPE", "ALTER_MESSAGE_TYPE", "DROP_MESSAGE_TYPE" };
            groups["DDL_CONTRACT_EVENTS"] = new[] { "CREATE_CONTRACT", "DROP_CONTRACT" };
            groups["DDL_QUEUE_EVENTS"] = new[] { "CREATE_QUEUE", "ALTER_QUEUE", "DROP_QUEUE" };
            groups["DDL_SERVICE_EVENTS"] = new[] { "CREATE_SERVICE", "ALTER_SERVICE", "DROP_SERVICE" };
            groups["DDL_ROUTE_EVENTS"] = new[] { "CREATE_ROUTE", "ALTER_ROUTE", "DROP_ROUTE" };
            groups["DDL_EVENT_NOTIFICATION_EVENTS"] = new[] { "CREATE_EVENT_NOTIFICATION", "DROP_EVENT_NOTIFICATION" };
            groups["DDL_CERTIFICATE_EVENTS"] = new[] { "CREATE_CERTIFICATE", "ALTER_CERTIFICATE", "DROP_CERTIFICATE" };
            groups["DDL_ASYMMETRIC_KEY_EVENTS"] = new[] { "CREATE_ASYMMETRIC_KEY", "ALTER_ASYMMETRIC_KEY", "DROP_ASYMMETRIC_KEY" };
            groups["DDL_SYMMETRIC_KEY_EVENTS"] = new[] { "CREATE_SYMMETRIC_KEY", "ALTER_SYMMETRIC_KEY", "DROP_SYMMETRIC_KEY" };
            groups["DDL_GDR_DATABASE_EVENTS"] = new[] { "GRANT_DATABASE", "DENY_DATABASE", "REVOKE_DATABASE" };
            groups["DDL_TABLE_VIEW_EVENTS"] = new[] { "DDL_TABLE_EVENTS", "DDL_VIEW_EVENTS", "DDL_INDEX_EVENTS", "DDL_STATISTICS_EVENTS" };
            groups["DDL_SSB_EVENTS"] = new[] { "DDL_MESSAGE_TYPE_EVENTS", "DDL_CONTRACT_EVENTS", "DDL_QUEUE_EVENTS", "DDL_SERVICE_EVENTS", "DDL_ROUTE_EVENTS" };
            groups["DDL_PARTITION_EVENTS"] = new[] { "DDL_PARTITION_FUNCTION_EVENTS", "DDL_PARTITION_SCHEME_EVENTS" };
            groups["DDL_CRYPTO_EVENTS"] = new[] { "DDL_CERTIFICATE_EVENTS", "DDL_ASYMMETRIC_KEY_EVENTS", "DDL_SYMMETRIC_KEY_EVENTS" };
            groups["DDL_DATABASE_SECURITY_EVENTS"] = new[] { "DDL_USER_EVENTS", "DDL_ROLE_EVENTS", "DDL_APPLICATION_ROLE_EVENTS", "DDL_CRYPTO_EVENTS", "DDL_GDR_DATABASE_EVENTS", "ALTER_AUTHORIZATION_DATABASE" };
            groups["DDL_DATABASE_LEVEL_EVENTS"] = new[]
            {
                "DDL_TABLE_VIEW_EVENTS", "DDL_PROCEDURE_EVENTS", "DDL_FUNCTION_EVENTS", "DDL_TRIGGER_EVENTS", "DDL_SYNONYM_EVENTS",
                "DDL_TYPE_EVENTS", "DDL_DEFAULT_EVENTS", "DDL_RULE_EVENTS", "DDL_SEQUENCE_EVENTS", "DDL_SCHEMA_EVENTS",
                "DDL_ASSEMBLY_EVENTS", "DDL_XML_SCHEMA_COLLECTION_EVENTS", "DDL_PARTITION_EVENTS", "DDL_FULLTEXT_CATALOG_EVENTS",
                "DDL_FULLTEXT_INDEX_EVENTS", "DDL_SSB_EVENTS", "DDL_EVENT_NOTIFICATION_EVENTS", "DDL_DATABASE_SECURITY_EVENTS", "RENAME"
            };
            return groups;
        }

        /// <summary>
        /// The events named, with each group replaced by all the events it holds; each event
        /// once, in the order first met. Names SQL Server has but this list lacks are skipped.
        /// </summary>
        public static EventType[] ExpandGroups(IEnumerable<string> names)
        {
            var result = new List<EventType>();
            if (names != null)
            {
                foreach (var name in names)
                    Expand(name, result);
            }
            return result.ToArray();
        }

        private static void Expand(string name, List<EventType> result)
        {
            string[] members;
            EventType eventType;
            if (s_Groups.TryGetValue(name, out members))
            {
                foreach (var member in members)
                    Expand(member, result);
            }
            else if (s_ByName.TryGetValue(name, out eventType) && !result.Contains(eventType))
            {
                result.Add(eventType);
            }
        }

        internal static void Serialize(IList<EventType> eventTypes, NullableBinaryWriter writer)
        {
            writer.Write(eventTypes.Count);
            foreach (var eventType in eventTypes)
                writer.Write((int)eventType);
        }

        internal static List<EventType> Deserialize(NullableBinaryReader reader)
        {
            int count = reader.ReadInt32();
            var eventTypes = new List<EventType>(count);
            for (int i = 0; i < count; i++)
                eventTypes.Add((EventType)reader.ReadInt32());
            return eventTypes;
        }

        /// <summary>
        /// The same events, in any order.
        /// </summary>
        internal static bool SameEvents(IList<EventType> first, IList<EventType> second)
        {
            return first.Count == second.Count && !first.Except(second).Any();
        }

        internal static string ToSqlList(IEnumerable<EventType> eventTypes)
        {
            return string.Join(", ", eventTypes.Select(ToSqlName).ToArray());
        }
    }
}
