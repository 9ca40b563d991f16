/*
 * Maps the ObjectType enum to schema membership, display text and sp_rename keywords, and exposes
 * the list of distinct enum values. Each method is a switch over the enum, and the only shared
 * state is the one array cached at type initialisation. GetLowercaseTextForObjectType builds on
 * GetTextForObjectType, which spells out irregular plurals and otherwise appends "s" to the
 * private singular name. Values with no explicit name fall back to the enum's own identifier.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.DalbeBex.Engine
{
    public static class ObjectTypeHelper
    {
        /// <summary>
        /// Wraps the cached array in a new read-only view on each call, so callers cannot change
        /// the shared list; Add or Remove on the result throws NotSupportedException.
        /// </summary>
        public static ICollection<ObjectType> ObjectTypes
        {
            get { return new ReadOnlyCollection<ObjectType>(s_ObjectTypes); }
        }

        /// <summary>
        /// Computed once from the enum, so it holds every defined ObjectType value in enum order,
        /// each once although other versions' names stand for some of them.
        /// </summary>
        private readonly static ObjectType[] s_ObjectTypes = ((ObjectType[])Enum.GetValues(typeof(ObjectType))).Distinct().ToArray();

        /// <summary>
        /// Return true if the object type is one that is contained in a schema.
        /// </summary>
        public static bool IsSchemaObject(ObjectType type)
        {
            // Listed types report true, and any value not matched falls through to false.
            switch (type)
            {
                // The enum's zero value, whatever it is named, is also treated as contained in a
                // schema.
                case default(ObjectType):
                    return true;
                case ObjectType.Table:
                    return true;
                case ObjectType.StoredProcedure:
                    return true;
                case ObjectType.View:
                    return true;
                case ObjectType.Default:
                    return true;
                case ObjectType.Function:
                    return true;
                case ObjectType.Rule:
                    return true;
                case ObjectType.UserDataType:
                    return true;
                case ObjectType.Synonym:
                    return true;
                case ObjectType.XmlSchemaCollection:
                    return true;
                case ObjectType.Queue:
                    return true;
                case ObjectType.Sequence:
                    return true;
                case ObjectType.SecurityPolicy:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Return the lower case text for the corresponding object type.
        /// </summary>
        public static string GetLowercaseTextForObjectType(ObjectType objectType, bool plural)
        {
            // Only these two types need special cases, because lowercasing their mixed-case names
            // would also lowercase the acronyms DDL and XML.
            switch (objectType)
            {
                case ObjectType.DDLTrigger:
                    {
                        if (plural)
                        {
                            return "DDL triggers";
                        }
                        return "DDL trigger";
                    }

                case ObjectType.XmlSchemaCollection:
                    {
                        if (plural)
                        {
                            return "XML schema collections";
                        }
                        return "XML schema collection";
                    }

                default:
                    {
                        // Every other type is lowercased whole, e.g. StoredProcedure with plural
                        // gives "Stored Procedures" and then "stored procedures".
                        return GetTextForObjectType(objectType, plural).ToLowerInvariant();
                    }
            }
        }

        /// <summary>
        /// Get the name for the specified object type.
        /// </summary>
        public static string GetTextForObjectType(ObjectType type, bool plural)
        {
            // Plural forms that plain suffixing would get wrong are spelled out first: Assembly
            // would otherwise become "Assemblys" and Index "Indexs".
            if (plural)
            {
                switch (type)
                {
                    case ObjectType.Assembly:
                        return "Assemblies";
                    case ObjectType.Index:
                        return "Indexes";
                    case ObjectType.ExtendedProperty:
                        return "Extended Properties";
                    case ObjectType.SecurityPolicy:
                        return "Security Policies";
                }
                // All remaining types take the singular text plus "s", e.g. "Full Text Catalog"
                // becomes "Full Text Catalogs"; a type with no name in the singular switch yields
                // its enum identifier plus "s".
                return GetSingularTextForObjectType(type) + "s";
            }
            return GetSingularTextForObjectType(type);
        }

        /// <summary>
        /// Returns spaced, user-facing names, some of which differ from the enum name: Asymmetric
        /// gives "Asymmetric Key", Event gives "Event Notification" and Binding gives "Service
        /// Binding".
        /// </summary>
        private static string GetSingularTextForObjectType(ObjectType objectType)
        {
            switch (objectType)
            {
                case ObjectType.Table:
                    return "Table";
                case ObjectType.View:
                    return "View";
                case ObjectType.StoredProcedure:
                    return "Stored Procedure";
                case ObjectType.User:
                    return "User";
                case ObjectType.Role:
                    return "Role";
                case ObjectType.Rule:
                    return "Rule";
                case ObjectType.Default:
                    return "Default";
                case ObjectType.UserDataType:
                    return "User Defined Type";
                case ObjectType.Function:
                    return "Function";
                case ObjectType.FullTextCatalog:
                    return "Full Text Catalog";
                case ObjectType.Column:
                    return "Column";
                case ObjectType.Trigger:
                    return "Trigger";
                case ObjectType.CheckConstraint:
                    return "Check Constraint";
                case ObjectType.Assembly:
                    return "Assembly";
                case ObjectType.Asymmetric:
                    return "Asymmetric Key";
                case ObjectType.Certificate:
                    return "Certificate";
                case ObjectType.Contract:
                    return "Contract";
                case ObjectType.DDLTrigger:
                    return "DDL Trigger";
                case ObjectType.Event:
                    return "Event Notification";
                case ObjectType.Index:
                    return "Index";
                case ObjectType.MessageType:
                    return "Message Type";
                case ObjectType.PartitionFunction:
                    return "Partition Function";
                case ObjectType.PartitionScheme:
                    return "Partition Scheme";
                case ObjectType.Queue:
                    return "Queue";
                case ObjectType.Route:
                    return "Route";
                case ObjectType.Schema:
                    return "Schema";
                case ObjectType.Service:
                    return "Service";
                case ObjectType.Binding:
                    return "Service Binding";
                case ObjectType.Symmetric:
                    return "Symmetric Key";
                case ObjectType.Synonym:
                    return "Synonym";
                case ObjectType.XmlSchemaCollection:
                    return "XML Schema Collection";
                case ObjectType.FullTextStoplist:
                    return "Full Text Stoplist";
                case ObjectType.ExtendedProperty:
                    return "Extended Property";
                case ObjectType.Sequence:
                    return "Sequence";
                case ObjectType.SearchPropertyList:
                    return "Search Property List";
                case ObjectType.SecurityPolicy:
                    return "Security Policy";
            }
            // Unlisted values fall back to Enum.ToString, which gives the identifier of a defined
            // value without added spacing.
            return objectType.ToString();
        }

        /// <summary>
        /// Convert an Engine object type into the equivalent string literal 
        /// that can be passed into sp_rename.
        /// 
        /// If there are no appropriate object types, OBJECT is returned.
        /// </summary>
        public static string GetRenameObjectType(ObjectType objectType)
        {
            // Only columns, indexes and user data types get their own sp_rename keyword here;
            // every other type is renamed as OBJECT.
            switch (objectType)
            {
                case ObjectType.Column:
                    return "COLUMN";
                case ObjectType.Index:
                    return "INDEX";
                case ObjectType.UserDataType:
                    return "USERDATATYPE";
                default:
                    return "OBJECT";
            }
        }
    }
}
