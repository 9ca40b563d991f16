/*
 * Describes one schema object found by comparing two databases: its type, its name, its kind of
 * difference, and whether it and its data go into the package. The comparison constructor decides
 * once whether data copying is allowed, from the object's type, the difference kind and whether an
 * existing database is being upgraded. After that, the flag can be read but not set. Static
 * helpers turn object types into localized display text and into fixed English names and back, and
 * map the engine's difference kinds onto the unqualified DifferenceType this class stores.
 * IsEqualTo and Clone back the equality and deep copying done by the DatabaseObjects collection.
 */
using System;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLPackager.Common
{
    /// <summary>
    /// Represents a database object. Used by <c>Project</c>.
    /// </summary>
    [Serializable]
    public class DatabaseObject : ICloneable
    {
        /// <summary>
        /// Options value passed to Table.Equals when an unchanged table is checked before its data
        /// may be copied. It decides how strictly the two sides of that table are compared.
        /// </summary>
        private const Options TableComparisonOptions = (Options)317002946838538L;

        private ZalriLio.DalbeBex.Engine.ObjectType _objectType;
        private string _name;
        /// <summary>
        /// Held as the unqualified DifferenceType, converted from the engine's value. The property
        /// has no setter, so only the comparison constructor or Clone assigns it; a
        /// default-constructed object keeps the enum's zero value.
        /// </summary>
        private DifferenceType _differenceType;
        private bool _includeInPackage;
        private bool _includeDataInPackage;
        /// <summary>
        /// Set only by the comparison constructor and copied by Clone. It stays false on objects
        /// made with the parameterless constructor.
        /// </summary>
        private bool _isDataCopyAllowed;

        /// <summary>
        /// Instantiates a new instance of the <c>DatabaseObject</c> class.
        /// </summary>
        public DatabaseObject() { }

        /// <summary>
        /// Instantiates a new instance of the <c>DatabaseObject</c> class from the specified 
        /// <c>ZalriLio.DalbeBex.Engine.Difference</c>.
        /// </summary>
        /// <param name="difference">The difference to use to create the <c>DatabaseObject</c>.</param>
        /// <param name="upgradeExistingDatabase">Whether the target database already exists.</param>
        public DatabaseObject(Difference difference, bool upgradeExistingDatabase)
        {
            // Every object, table or not, starts included together with its data. Callers clear
            // these flags through IncludeInPackage and IncludeDataInPackage.
            _includeInPackage = true;
            _includeDataInPackage = true;
            _objectType = difference.DatabaseObjectType;
            _name = difference.Name;
            // Throws ArgumentException for any engine difference kind other than Alter, Equal,
            // Create or Drop, so a difference of another kind cannot be wrapped in a
            // DatabaseObject.
            _differenceType = GetDifferenceTypeFromDalbeBexDifferenceType(difference.Type);

            // Data copying starts disallowed and is turned on only in the two table cases below.
            // Views, procedures and every other object type keep false.
            _isDataCopyAllowed = false;
            if (difference.DatabaseObjectType == ZalriLio.DalbeBex.Engine.ObjectType.Table)
            {
                // When upgrading, only a table reported Equal can qualify, so a table being
                // created during an upgrade stays false. Without an upgrade, the Equal branch is
                // skipped and only Create qualifies.
                if (upgradeExistingDatabase)
                {
                    if (difference.Type == ZalriLio.DalbeBex.Engine.DifferenceType.Equal)
                    {
                        // The as casts give null for a side that is missing or is not a Table, and
                        // the check below rejects such a pair before anything else is read.
                        Table table1 = difference.ObjectIn1 as Table;
                        Table table2 = difference.ObjectIn2 as Table;
                        // The engine has already reported Equal, but this second comparison uses
                        // TableComparisonOptions. A table that passes the first test can still
                        // fail here and keep copying disallowed.
                        if (table1 != null && table2 != null && table1.Equals(table2, TableComparisonOptions))
                        {
                            // One unique index is enough and the loop stops at the first one.
                            // Example: a table with a non-unique index followed by a unique one
                            // allows copying when it reaches the second index, while a table with
                            // no indexes never does.
                            foreach (Index index in table1.Indexes)
                            {
                                if (index.Unique)
                                {
                                    _isDataCopyAllowed = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (difference.Type == ZalriLio.DalbeBex.Engine.DifferenceType.Create)
                {
                    // A table created in a fresh build needs no equality or index check to allow
                    // copying.
                    _isDataCopyAllowed = true;
                }
            }
        }

        /// <summary>
        /// Whether data for this database object may be included in the package.
        /// </summary>
        public bool IsDataCopyAllowed { get { return _isDataCopyAllowed; } }

        /// <summary>
        /// The name of the database object.
        /// </summary>
        public string Name
        {
            get { return _name; }
            // The DatabaseObjects collection builds its lookup key from ObjectType and Name when
            // an object is added. Changing either property afterwards does not update a key
            // already stored there.
            set { _name = value; }
        }

        /// <summary>
        /// The SQL Compare type of the database object.
        /// </summary>
        public ZalriLio.DalbeBex.Engine.ObjectType ObjectType
        {
            get { return _objectType; }
            set { _objectType = value; }
        }

        /// <summary>
        /// The type of difference from this object from the same object in the other database.
        /// </summary>
        public DifferenceType DifferenceType { get { return _differenceType; } }

        /// <summary>
        /// Whether to include the object in the created package.
        /// </summary>
        public bool IncludeInPackage
        {
            get { return _includeInPackage; }
            set { _includeInPackage = value; }
        }

        /// <summary>
        /// Whether to include data in the created package for this object.
        /// </summary>
        public bool IncludeDataInPackage
        {
            get { return _includeDataInPackage; }
            set { _includeDataInPackage = value; }
        }

        /// <summary>
        /// Compares name, object type and both include flags. DifferenceType and IsDataCopyAllowed
        /// are not compared, so objects that differ only in those count as equal. The name test
        /// uses string equality, which is ordinal and case sensitive. DatabaseObjects.IsEqualTo
        /// calls this for each position in order.
        /// </summary>
        public bool IsEqualTo(DatabaseObject databaseObject)
        {
            if (databaseObject == null)
                return false;
            if (databaseObject._name != this._name)
                return false;
            if (databaseObject._objectType != _objectType)
                return false;
            if (databaseObject._includeInPackage != this._includeInPackage)
                return false;
            if (databaseObject._includeDataInPackage != this._includeDataInPackage)
                return false;
            return true;
        }

        /// <summary>
        /// Builds the copy through the parameterless constructor, then copies all six fields,
        /// including the two that have no public setter. Every field is a value type or a string,
        /// so changing one object's flags never affects the other. DatabaseObjects.Clone relies on
        /// this for its deep copy.
        /// </summary>
        public object Clone()
        {
            DatabaseObject databaseObject = new DatabaseObject();
            databaseObject._objectType = _objectType;
            databaseObject._name = _name;
            databaseObject._differenceType = _differenceType;
            databaseObject._includeInPackage = _includeInPackage;
            databaseObject._includeDataInPackage = _includeDataInPackage;
            databaseObject._isDataCopyAllowed = _isDataCopyAllowed;
            return databaseObject;
        }
        /// <summary>
        /// Returns the string representation of the database object.
        /// </summary>
        public static string GetUITextFromObjectType(ZalriLio.DalbeBex.Engine.ObjectType objectType)
        {
            ZalriLio.DalbeBex.Engine.ObjectType dataType = (ZalriLio.DalbeBex.Engine.ObjectType)objectType;
            // Each known type maps to its own TextResources key, so the returned text follows the
            // loaded resources. Any other value returns an empty string rather than throwing.
            switch (dataType)
            {
                case ZalriLio.DalbeBex.Engine.ObjectType.Table:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_TABLE);
                case ZalriLio.DalbeBex.Engine.ObjectType.View:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_VIEW);
                case ZalriLio.DalbeBex.Engine.ObjectType.StoredProcedure:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_STORED_PROCEDURE);
                case ZalriLio.DalbeBex.Engine.ObjectType.User:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_USER);
                case ZalriLio.DalbeBex.Engine.ObjectType.Role:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_ROLE);
                case ZalriLio.DalbeBex.Engine.ObjectType.Rule:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_RULE);
                case ZalriLio.DalbeBex.Engine.ObjectType.Default:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_DEFAULT);
                case ZalriLio.DalbeBex.Engine.ObjectType.UserDefinedDataType:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_USER_DEFINED);
                case ZalriLio.DalbeBex.Engine.ObjectType.Function:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_FUNCTION);
                case ZalriLio.DalbeBex.Engine.ObjectType.FullTextCatalog:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_FULL_TEXT_CATALOG);
                case ZalriLio.DalbeBex.Engine.ObjectType.Trigger:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_TRIGGER);
                case ZalriLio.DalbeBex.Engine.ObjectType.DdlTrigger:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_DDL_TRIGGER);
                case ZalriLio.DalbeBex.Engine.ObjectType.Assembly:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_ASSEMBLY);
                case ZalriLio.DalbeBex.Engine.ObjectType.Synonym:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_SYNONYM);
                case ZalriLio.DalbeBex.Engine.ObjectType.XmlSchemaCollection:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_XML_SCHEMA_COLLECTION);
                case ZalriLio.DalbeBex.Engine.ObjectType.MessageType:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_MESSAGE_TYPE);
                case ZalriLio.DalbeBex.Engine.ObjectType.Contract:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_CONTRACT);
                case ZalriLio.DalbeBex.Engine.ObjectType.Queue:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_QUEUE);
                case ZalriLio.DalbeBex.Engine.ObjectType.Service:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_SERVICE);
                case ZalriLio.DalbeBex.Engine.ObjectType.Route:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_ROUTE);
                case ZalriLio.DalbeBex.Engine.ObjectType.EventNotification:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_EVENT_NOTIFICATION);
                case ZalriLio.DalbeBex.Engine.ObjectType.PartitionScheme:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_PARTIAL_SCHEME);
                case ZalriLio.DalbeBex.Engine.ObjectType.PartitionFunction:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_PARTIAL_FUNCTION);
                case ZalriLio.DalbeBex.Engine.ObjectType.Field:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_FIELD);
                case ZalriLio.DalbeBex.Engine.ObjectType.Index:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_INDEX);
                case ZalriLio.DalbeBex.Engine.ObjectType.Schema:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_SCHEMA);
                case ZalriLio.DalbeBex.Engine.ObjectType.ServiceBinding:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_SERVICE_BINDING);
                case ZalriLio.DalbeBex.Engine.ObjectType.Certificate:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_CERTITIFCATE);
                case ZalriLio.DalbeBex.Engine.ObjectType.SymmetricKey:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_SYMMETRIC_KEY);
                case ZalriLio.DalbeBex.Engine.ObjectType.AsymmetricKey:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_ASYMMETRIC_KEY);
                case ZalriLio.DalbeBex.Engine.ObjectType.FullTextStopList:
                    return TextResources.GetText(RESOURCES.OBJECT_TYPE_FULL_TEXT_STOP_LIST);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns the fixed text name of the SQL Compare object type.
        /// </summary>
        public static string GetTextFromObjectType(ZalriLio.DalbeBex.Engine.ObjectType objectType)
        {
            ZalriLio.DalbeBex.Engine.ObjectType dataType = objectType;
            // Unlike GetUITextFromObjectType, these names are fixed and not localized, and
            // GetObjectTypeFromText reads them back. For example, StoredProcedure gives "Stored
            // Procedure", which is lowercased to "stored procedure" and maps back to
            // StoredProcedure.
            switch (dataType)
            {
                case ZalriLio.DalbeBex.Engine.ObjectType.Table:
                    return "Table";
                case ZalriLio.DalbeBex.Engine.ObjectType.View:
                    return "View";
                case ZalriLio.DalbeBex.Engine.ObjectType.StoredProcedure:
                    return "Stored Procedure";
                case ZalriLio.DalbeBex.Engine.ObjectType.User:
                    return "User";
                case ZalriLio.DalbeBex.Engine.ObjectType.Role:
                    return "Role";
                case ZalriLio.DalbeBex.Engine.ObjectType.Rule:
                    return "Rule";
                case ZalriLio.DalbeBex.Engine.ObjectType.Default:
                    return "Default";
                case ZalriLio.DalbeBex.Engine.ObjectType.UserDefinedDataType:
                    return "User Defined Type";
                case ZalriLio.DalbeBex.Engine.ObjectType.Function:
                    return "Function";
                case ZalriLio.DalbeBex.Engine.ObjectType.FullTextCatalog:
                    return "Full Text Catalog";
                case ZalriLio.DalbeBex.Engine.ObjectType.Trigger:
                    return "Trigger";
                case ZalriLio.DalbeBex.Engine.ObjectType.DdlTrigger:
                    return "Ddl Trigger";
                case ZalriLio.DalbeBex.Engine.ObjectType.Assembly:
                    return "Assembly";
                case ZalriLio.DalbeBex.Engine.ObjectType.Synonym:
                    return "Synonym";
                case ZalriLio.DalbeBex.Engine.ObjectType.XmlSchemaCollection:
                    return "Xml Schema Collection";
                case ZalriLio.DalbeBex.Engine.ObjectType.MessageType:
                    return "Message Type";
                case ZalriLio.DalbeBex.Engine.ObjectType.Contract:
                    return "Contract";
                case ZalriLio.DalbeBex.Engine.ObjectType.Queue:
                    return "Queue";
                case ZalriLio.DalbeBex.Engine.ObjectType.Service:
                    return "Service";
                case ZalriLio.DalbeBex.Engine.ObjectType.Route:
                    return "Route";
                case ZalriLio.DalbeBex.Engine.ObjectType.EventNotification:
                    return "Event Notification";
                case ZalriLio.DalbeBex.Engine.ObjectType.PartitionScheme:
                    return "Partition Scheme";
                case ZalriLio.DalbeBex.Engine.ObjectType.PartitionFunction:
                    return "Partition Function";
                case ZalriLio.DalbeBex.Engine.ObjectType.Field:
                    return "Field";
                case ZalriLio.DalbeBex.Engine.ObjectType.Index:
                    return "Index";
                case ZalriLio.DalbeBex.Engine.ObjectType.Schema:
                    return "Schema";
                case ZalriLio.DalbeBex.Engine.ObjectType.ServiceBinding:
                    return "Service Binding";
                case ZalriLio.DalbeBex.Engine.ObjectType.Certificate:
                    return "Certificate";
                case ZalriLio.DalbeBex.Engine.ObjectType.SymmetricKey:
                    return "Symmetric Key";
                case ZalriLio.DalbeBex.Engine.ObjectType.AsymmetricKey:
                    return "Asymmetric Key";
                case ZalriLio.DalbeBex.Engine.ObjectType.FullTextStopList:
                    // This entry's spelling and capitals differ from the pattern of the others.
                    // The reverse lookup still matches it, because input there is lowercased to
                    // "fulltext stoplists".
                    return "FullText StopLists";
                default:
                    // A type without an entry gives an empty string. GetObjectTypeFromText maps
                    // that empty string to 0, so such a type does not survive a round trip.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns the SQL Compare object type from its string representation.
        /// </summary>
        public static ZalriLio.DalbeBex.Engine.ObjectType GetObjectTypeFromText(string text)
        {
            // A null argument skips normalizing and reaches the switch as null, which matches no
            // string case and falls to the default.
            if (text != null)
            {
                // Lowercasing and trimming make the match ignore case and surrounding spaces, so "
                // Table " and "TABLE" both give Table. Inner spacing must still match exactly:
                // "stored  procedure" with two spaces is not found.
                text = text.ToLower().Trim();
            }

            switch (text)
            {
                case "table":
                    return ObjectType.Table;
                case "view":
                    return ObjectType.View;
                case "stored procedure":
                    return ObjectType.StoredProcedure;
                case "user":
                    return ObjectType.User;
                case "role":
                    return ObjectType.Role;
                case "rule":
                    return ObjectType.Rule;
                case "default":
                    return ObjectType.Default;
                case "user defined type":
                    return ObjectType.UserDefinedDataType;
                case "function":
                    return ObjectType.Function;
                case "full text catalog":
                    return ObjectType.FullTextCatalog;
                case "trigger":
                    return ObjectType.Trigger;
                case "ddl trigger":
                    return ObjectType.DdlTrigger;
                case "assembly":
                    return ObjectType.Assembly;
                case "synonym":
                    return ObjectType.Synonym;
                case "xml schema collection":
                    return ObjectType.XmlSchemaCollection;
                case "message type":
                    return ObjectType.MessageType;
                case "contract":
                    return ObjectType.Contract;
                case "queue":
                    return ObjectType.Queue;
                case "service":
                    return ObjectType.Service;
                case "route":
                    return ObjectType.Route;
                case "event notification":
                    return ObjectType.EventNotification;
                case "partition scheme":
                    return ObjectType.PartitionScheme;
                case "partition function":
                    return ObjectType.PartitionFunction;
                case "field":
                    return ObjectType.Field;
                case "index":
                    return ObjectType.Index;
                case "schema":
                    return ObjectType.Schema;
                case "service binding":
                    return ObjectType.ServiceBinding;
                case "certificate":
                    return ObjectType.Certificate;
                case "symmetric key":
                    return ObjectType.SymmetricKey;
                case "asymmetric key":
                    return ObjectType.AsymmetricKey;
                case "fulltext stoplists":
                    return ObjectType.FullTextStopList;
                default:
                    // Unknown, empty or null text returns the enum's zero value instead of
                    // throwing, so callers see 0 rather than an exception.
                    return 0;
            }
        }

        /// <summary>
        /// Maps the engine's four difference kinds one to one onto the unqualified DifferenceType.
        /// Only the comparison constructor calls it.
        /// </summary>
        private static DifferenceType GetDifferenceTypeFromDalbeBexDifferenceType(ZalriLio.DalbeBex.Engine.DifferenceType differenceType)
        {
            ZalriLio.DalbeBex.Engine.DifferenceType diType = (ZalriLio.DalbeBex.Engine.DifferenceType)differenceType;

            switch (diType)
            {
                case ZalriLio.DalbeBex.Engine.DifferenceType.Alter:
                    return DifferenceType.Alter;
                case ZalriLio.DalbeBex.Engine.DifferenceType.Equal:
                    return DifferenceType.Equal;
                case ZalriLio.DalbeBex.Engine.DifferenceType.Create:
                    return DifferenceType.Create;
                case ZalriLio.DalbeBex.Engine.DifferenceType.Drop:
                    return DifferenceType.Drop;
                default:
                    // Reached for any engine kind beyond the four mapped ones. The constructor
                    // does not catch it, so the exception propagates to whoever built the
                    // DatabaseObject.
                    throw new ArgumentException(TextResources.GetText(RESOURCES.EXCEPTION_UNKNOWN_DIFFERENCE_TYPE), differenceType.ToString());
            }
        }

        /// <summary>
        /// Returns the string representation of the difference type [create|amend|drop|equal].
        /// </summary>
        public static string GetTextFromDifferenceType(DifferenceType differenceType)
        {
            DifferenceType diType = (DifferenceType)differenceType;

            // Unlike the engine mapping above, an unmapped value here returns an empty string
            // instead of throwing.
            switch (diType)
            {
                case DifferenceType.Alter:
                    return TextResources.GetText(RESOURCES.DIFFERENCE_TYPE_ALTER);
                case DifferenceType.Equal:
                    return TextResources.GetText(RESOURCES.DIFFERENCE_TYPE_EQUAL);
                case DifferenceType.Create:
                    return TextResources.GetText(RESOURCES.DIFFERENCE_TYPE_CREATE);
                case DifferenceType.Drop:
                    return TextResources.GetText(RESOURCES.DIFFERENCE_TYPE_DROP);
                default:
                    return string.Empty;
            }
        }
    }
}
