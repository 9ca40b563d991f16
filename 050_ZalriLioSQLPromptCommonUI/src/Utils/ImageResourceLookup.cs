/*
 * Maps warning severities and database object types to the names of their image resources. Null
 * means no image applies. Unknown is mapped to null explicitly, and any value absent from a
 * dictionary also gives null.
 */
using System.Collections.Generic;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    public static class ImageResourceLookup
    {
        /// <summary>
        /// Only these four severity levels have an image name.
        /// </summary>
        private static readonly Dictionary<WarningSeverity, string> s_WarningSeverityResourceStrings = new Dictionary<WarningSeverity, string>
        {
            { WarningSeverity.Info, "Warning_Info16" },
            { WarningSeverity.Low, "Warning_Low16" },
            { WarningSeverity.Medium, "Warning_Med16" },
            { WarningSeverity.High, "Warning_High16" }
        };

        /// <summary>
        /// Names are mostly the plural of the type, but Column maps to Fields and Function to
        /// UserDefinedFunctions. So a name cannot be derived from the enum value and must be listed
        /// here.
        /// </summary>
        private static readonly Dictionary<ObjectType, string> s_ObjectTypeResourceStrings = new Dictionary<ObjectType, string>
        {
            { ObjectType.Unknown , null },
            { ObjectType.Table , "Tables" },
            { ObjectType.StoredProcedure , "StoredProcedures" },
            { ObjectType.View , "Views" },
            { ObjectType.Default , "Defaults" },
            { ObjectType.FullTextCatalog , "FullTextCatalogs" },
            { ObjectType.Function , "UserDefinedFunctions" },
            { ObjectType.Role , "Roles" },
            { ObjectType.Rule , "Rules" },
            { ObjectType.User , "Users" },
            { ObjectType.CompositeType , "UserDefinedTypes" },
            { ObjectType.Trigger , "Triggers" },
            { ObjectType.DdlTrigger , "DdlTriggers" },
            { ObjectType.Assembly , "Assemblies" },
            { ObjectType.Synonym , "Synonyms" },
            { ObjectType.XmlSchemaCollection , "XmlSchemaCollections" },
            { ObjectType.MessageType , "MessageTypes" },
            { ObjectType.Contract , "Contracts" },
            { ObjectType.Queue , "Queues" },
            { ObjectType.Service , "Services" },
            { ObjectType.Routes , "Routes" },
            { ObjectType.EventNotification , "EventNotifications" },
            { ObjectType.PartitionScheme , "PartitionSchemes" },
            { ObjectType.PartitionFunction , "PartitionFunctions" },
            { ObjectType.Column , "Fields" },
            { ObjectType.Index , "Indexs" },
            { ObjectType.Schema , "Schemas" },
            { ObjectType.ServiceBinding , "ServiceBindings" },
            { ObjectType.Certificate , "Certificates" },
            { ObjectType.SymmetricKey , "SymmetricKeys" },
            { ObjectType.AsymmetricKey , "AsymmetricKeys" }
        };

        public static string GetImageName(ObjectType objectType)
        {
            // TryGetValue keeps an unmapped enum value from throwing KeyNotFoundException; it
            // returns null just as Unknown does.
            return s_ObjectTypeResourceStrings.TryGetValue(objectType, out var result) ? result : null;
        }

        public static string GetImageName(WarningSeverity severity)
        {
            // Same lookup for severities; a level outside the four mapped ones gives null.
            return s_WarningSeverityResourceStrings.TryGetValue(severity, out var result) ? result : null;
        }
    }
}
