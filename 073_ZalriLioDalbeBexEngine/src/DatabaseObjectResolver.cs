/*
 * Resolves SQL object references from parsed scripts against an IDatabase model, and lists the
 * columns of tables, views and table functions. Both public lookups ask ContextResolver first and
 * only search the database model when it returns null. ObjectForName works through a fixed order:
 * cross-database or remote-server names, the "sys" schema, schema-scoped or database-scoped
 * categories chosen by a type hint from the context node, triggers, bare-name scans, and a list of
 * legacy system view names. When nothing matches it still returns an UnknownObject instead of
 * null. Server and database names come from metadata on the model, and case sensitivity comes from
 * the database's CaseSensitive flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Meta;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// This class is used to resolve objects with respect to their SQL type.
    /// </summary>
    /// <remarks>
    /// This resolver must be given a valid IDatabase instance.
    /// </remarks>
    public sealed class DatabaseObjectResolver : IResolver
    {
        /// <summary>
        /// Backing field for Database; it is never null after construction because both the
        /// constructor and the setter reject null.
        /// </summary>
        private IDatabase m_Database;

        /// <summary>
        /// Every lower-casing in this class uses the invariant culture, so case-insensitive matches
        /// do not change with the current thread culture.
        /// </summary>
        private static readonly CultureInfo s_CultureInfo = CultureInfo.InvariantCulture;

        /// <summary>
        /// Database
        /// An IDatabase instance.
        /// </summary>
        /// <remarks>The default implementation throws an ArgumentNullException if passed a null in its constructor for this parameter.</remarks>
        public DatabaseObjectResolver(IDatabase database)
        {
            // By default system objects are not looked up: names in the "sys" schema come back
            // typed only by the context hint.
            ResolveSystemObjects = false;
            // The constructor checks first so that the exception names the "database" parameter
            // rather than the setter's "value".
            if (database == null)
            {
                throw new ArgumentNullException("database", "Database must not be null.");
            }
            Database = database;
        }

        /// <summary>
        /// Database, passed in a constructor.
        /// </summary>
        /// <remarks>The default implementation throws an ArgumentNullException if passed a null for this property.</remarks>
        public IDatabase Database
        {
            get { return m_Database; }
            set
            {
                // Callers that reassign Database later get the same null guard, which keeps
                // m_Database non-null for every lookup below.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Database must not be null in DatabaseResolver.");
                }
                m_Database = value;
            }
        }

        /// <summary>
        /// Whether system objects should be resolved
        /// </summary>
        public bool ResolveSystemObjects { get; set; }

        /// <summary>
        /// Provides a definitive list of the columns an object references.
        /// </summary>
        /// <param name="obj">The object to resolve.</param>
        /// <returns>An array containing the names of the columns in the given object.</returns>
        /// <remarks>
        /// Obviously, this is for tables and, to a lesser extent, for views and table-values
        /// functions.
        /// </remarks>
        public ICollection<string> ColumnsInObject(ISqlObject obj)
        {
            // A non-null answer from the context resolver wins outright, even if it is empty, so
            // the model is only consulted for names the context cannot answer.
            var contextColumns = ContextResolver.ColumnsInObject(obj);
            if (contextColumns != null)
            {
                return contextColumns;
            }
            // Tables and views need an exact type match, while table functions are tested as a
            // flag bit below; an UnknownObject tries all three in the order table, view, function,
            // and the first hit wins.
            if ((long) obj.Type == (long) SqlObjectType.Table || obj.Type == SqlObjectType.UnknownObject)
            {
                // The same qualified name is built from schema and object for each category and
                // used as the collection key.
                var parsedName = Utils.BuildFullyQualifiedName(obj.Schema, obj.Object);
                var table = m_Database.Tables[parsedName];
                if (table != null)
                {
                    // The array is sized to the field count and filled in enumeration order, so a
                    // table with fields Id and Name yields ["Id", "Name"].
                    var members = new string[table.Fields.Count];
                    var index = 0;
                    foreach (IField field in table.Fields)
                    {
                        members[index++] = field.Name;
                    }
                    return members;
                }
            }
            // Reached when the object is a view, or when an UnknownObject was not found among the
            // tables.
            if ((long) obj.Type == (long) SqlObjectType.View || obj.Type == SqlObjectType.UnknownObject)
            {
                var parsedName = Utils.BuildFullyQualifiedName(obj.Schema, obj.Object);
                var view = m_Database.Views[parsedName];
                if (view != null)
                {
                    var members = new string[view.Fields.Count];
                    var index = 0;
                    foreach (IField field in view.Fields)
                    {
                        members[index++] = field.Name;
                    }
                    return members;
                }
            }
            // Any type carrying the TableFunction bit qualifies here, and functions whose
            // ReturnFields is null are skipped.
            if (((long) obj.Type & (long) SqlObjectType.TableFunction) != 0 || obj.Type == SqlObjectType.UnknownObject)
            {
                var parsedName = Utils.BuildFullyQualifiedName(obj.Schema, obj.Object);
                var function = m_Database.Functions[parsedName];
                if (function != null && function.ReturnFields != null)
                {
                    var columns = new string[function.ReturnFields.Count];
                    var index = 0;
                    foreach (IField field in function.ReturnFields)
                    {
                        columns[index++] = field.Name;
                    }
                    return columns;
                }
            }
            // Reaching this point means no category matched; callers get an empty array rather
            // than null, and the warning records type, schema and name.
            EngineLogger.Engine.LogWarning("DBOResolver: Failed to resolve {0}-{1}.{2}", obj.Type, obj.Schema, obj.Object);
            return new string[0];
        }

        /// <summary>
        /// Returns the object for a qualified name.
        /// </summary>
        /// <param name="context">The tree node from which to determine scope for this name.</param>
        /// <param name="schema">The schema of the named object, as a string.</param>
        /// <param name="name">The simple name of the name of the object.</param>
        /// <param name="server">The name of the server on which the object belongs.</param>
        /// <param name="database">The name of the database in which the object belongs.</param>
        /// <returns></returns>
        public ISqlObject ObjectForName(Element context, string schema, string name, string server, string database)
        {
            // The context resolver is asked first, so names it defines in the script override
            // model objects that share the same name.
            var resolvedObject = ContextResolver.ObjectForName(context, schema, name, server, database);
            if (resolvedObject != null)
                return resolvedObject;

            // A null name ends resolution with null, without the UnknownObject placeholder used in
            // later branches.
            if (name == null)
                return null;

            // Any non-null database qualifier enters this check; it is compared with the model's
            // database name without regard to case.
            if (database != null && database.Length >= 0)
            {
                if (database.ToLower(s_CultureInfo) != DatabaseName?.Name.ToLower(s_CultureInfo))
                {
                    // A name qualified with a different database is not searched for in this
                    // model; it becomes an UnknownObject in that database, with schema defaulting
                    // to "dbo".
                    var result = new BasicSqlObject(schema ?? "dbo", name, server ?? string.Empty, database,
                        SqlObjectType.UnknownObject, Database.CaseSensitive, false);
                    return result;
                }
            }

            if (server != null && server.Length >= 0)
            {
                // The remote check runs only when the model knows its server name; "(local)" and
                // "local" always count as this server.
                var dbName = ServerName?.Name;
                if (dbName != null && server.ToLower(s_CultureInfo) != dbName.ToLower(s_CultureInfo) && server != "(local)" && server != "local")
                {
                    return new BasicSqlObject(schema ?? "dbo", name, server, database ?? string.Empty, SqlObjectType.UnknownObject, Database.CaseSensitive, false);
                }
            }

            // The hint is the object type the context node expects, such as a table in a FROM
            // clause; it chooses which categories are searched below.
            var sqlTypeHint = ContextResolver.SuggestedTypeForNode(context);

            // The schema comparison is exact, so only lowercase "sys" skips the model; the object
            // is typed by the hint and not by any model entry.
            if (schema == "sys" && !ResolveSystemObjects)
            {
                return new BasicSqlObject(schema, name, server ?? string.Empty, database ?? string.Empty, sqlTypeHint,
                    m_Database.CaseSensitive);
            }

            var fullName = Utils.BuildFullyQualifiedName(schema, name);
            // The context node's schema property, when it is a string, is tried as the owner for
            // unqualified names before "dbo".
            var ownerHint = context.ValueForProperty(SchemaProperty.Value) as string;

            // An unknown hint, or one with any schema-scoped bit, takes the schema-scoped path;
            // any other hint searches database-scoped objects such as users and roles.
            if (sqlTypeHint == SqlObjectType.UnknownObject || (sqlTypeHint & SqlObjectType.SchemaScopedObjectTypes) != SqlObjectType.UnknownObject)
            {
                // Each category is searched by qualified key in a fixed order, procedures, tables,
                // views, functions, defaults, types, rules and XML schema collections; the first
                // category with a hit decides the type of the result.
                var result = ResolveSchemaScopedObjectFromCategory(SqlObjectType.StoredProcedure, fullName, sqlTypeHint, name, Database.StoredProcedures, ownerHint, schema);
                if (result != null)
                    return result;

                result = ResolveSchemaScopedObjectFromCategory(SqlObjectType.Table, fullName, sqlTypeHint, name, Database.Tables, ownerHint, schema);
                if (result != null)
                    return result;

                result = ResolveSchemaScopedObjectFromCategory(SqlObjectType.View, fullName, sqlTypeHint, name, Database.Views, ownerHint, schema);
                if (result != null)
                    return result;

                // Functions are searched under the combined scalar and table function flags, so a
                // hit reports both bits and not the function's actual kind.
                result = ResolveSchemaScopedObjectFromCategory((SqlObjectType.ScalarFunction | SqlObjectType.TableFunction), fullName, sqlTypeHint, name, Database.Functions, ownerHint, schema);
                if (result != null)
                    return result;

                result = ResolveSchemaScopedObjectFromCategory(SqlObjectType.Default, fullName, sqlTypeHint, name, Database.Defaults, ownerHint, schema);
                if (result != null)
                    return result;

                result = ResolveSchemaScopedObjectFromCategory(SqlObjectType.UserDefinedType, fullName, sqlTypeHint, name, Database.UserDefinedTypes, ownerHint, schema);
                if (result != null)
                    return result;

                result = ResolveSchemaScopedObjectFromCategory(SqlObjectType.Rule, fullName, sqlTypeHint, name, Database.Rules, ownerHint, schema);
                if (result != null)
                    return result;

                result = ResolveSchemaScopedObjectFromCategory(SqlObjectType.XmlSchemaCollection, fullName, sqlTypeHint, name, Database.XmlSchemaCollections, ownerHint, schema);
                if (result != null)
                    return result;

                // A synonym is accepted for hints on synonyms or on the object kinds a synonym can
                // point to, and the result carries that whole combined flag value as its type.
                result = ResolveSchemaScopedObjectFromCategory(SqlObjectType.Synonym | SqlObjectType.Table | SqlObjectType.View | (SqlObjectType.ScalarFunction | SqlObjectType.TableFunction) | SqlObjectType.StoredProcedure, fullName, sqlTypeHint, name, Database.Synonyms, ownerHint, schema);
                if (result != null)
                    return result;

                // Triggers are attached to tables, so they need the table-by-table search in
                // ResolveTrigger and not a keyed lookup.
                if (sqlTypeHint == SqlObjectType.UnknownObject || (sqlTypeHint & SqlObjectType.Trigger) != 0)
                {
                    result = ResolveTrigger(name, ownerHint, schema);
                    if (result != null)
                        return result;
                }
                // For unknown hints and hints with the scalar-function bit, any name not yet found
                // becomes a ScalarFunction with the given schema or "dbo", so the bare-name scans
                // below run only for hints without that bit.
                if (sqlTypeHint == SqlObjectType.UnknownObject || (sqlTypeHint & SqlObjectType.ScalarFunction) != 0)
                {
                    return new BasicSqlObject(schema ?? "dbo", name, server ?? string.Empty, database ?? string.Empty, SqlObjectType.ScalarFunction, Database.CaseSensitive, false);
                }
                // The scans below ignore schema and match on bare name only, returning the first
                // object in enumeration order with its own owner; for example, a reference
                // x.Orders that missed every keyed lookup can resolve to sales.Orders.
                if (sqlTypeHint == SqlObjectType.UnknownObject || (sqlTypeHint & SqlObjectType.StoredProcedure) != 0)
                {
                    foreach (var storedProc in Database.StoredProcedures)
                    {
                        // In a case-sensitive database the comparison adds the case-sensitive
                        // option; otherwise the default options are used.
                        if (Utils.IdenticalStrings(storedProc.Name, name,
                            Database.CaseSensitive ?
                                Options.Default.Plus(Options.CaseSensitiveObjectDefinition) :
                                Options.Default))
                        {
                            return new BasicSqlObject(storedProc.Owner, storedProc.Name, ServerName.Name,
                                DatabaseName.Name, SqlObjectType.StoredProcedure, Database.CaseSensitive);
                        }
                    }
                }
                if (sqlTypeHint == SqlObjectType.UnknownObject || (sqlTypeHint & SqlObjectType.View) != 0)
                {
                    foreach (var view in Database.Views)
                    {
                        if (Utils.IdenticalStrings(view.Name, name,
                            Database.CaseSensitive ?
                                Options.Default.Plus(Options.CaseSensitiveObjectDefinition) : Options.Default))
                        {
                            return new BasicSqlObject(view.Owner, view.Name, ServerName.Name, DatabaseName.Name,
                                SqlObjectType.View, Database.CaseSensitive);
                        }
                    }
                }
                if (sqlTypeHint == SqlObjectType.UnknownObject || (sqlTypeHint & SqlObjectType.Table) != 0)
                {
                    foreach (var table in Database.Tables)
                    {
                        if (Utils.IdenticalStrings(table.Name, name,
                            Database.CaseSensitive ?
                                Options.Default.Plus(Options.CaseSensitiveObjectDefinition) : Options.Default))
                        {
                            return new BasicSqlObject(table.Owner, table.Name, ServerName.Name, DatabaseName.Name,
                                SqlObjectType.Table, Database.CaseSensitive);
                        }
                    }
                }
                if (sqlTypeHint == SqlObjectType.UnknownObject || (sqlTypeHint & (SqlObjectType.ScalarFunction | SqlObjectType.TableFunction)) != 0)
                {
                    foreach (var function in Database.Functions)
                    {
                        if (Utils.IdenticalStrings(function.Name, name,
                            Database.CaseSensitive ?
                                Options.Default.Plus(Options.CaseSensitiveObjectDefinition) : Options.Default))
                        {
                            SqlObjectType type;
                            // Inline and multi-statement table functions both map to
                            // TableFunction; Scalar and any other FunctionType map to
                            // ScalarFunction.
                            switch (function.FunctionType)
                            {
                                case FunctionType.Inline:
                                case FunctionType.Table:
                                    type = SqlObjectType.TableFunction;
                                    break;
                                case FunctionType.Scalar:
                                    type = SqlObjectType.ScalarFunction;
                                    break;
                                default:
                                    type = SqlObjectType.ScalarFunction;
                                    break;
                            }
                            return new BasicSqlObject(function.Owner, function.Name, ServerName.Name,
                                DatabaseName.Name, type, Database.CaseSensitive);
                        }
                    }
                }
                if (sqlTypeHint == SqlObjectType.UnknownObject || (sqlTypeHint & SqlObjectType.Default) != 0)
                {
                    foreach (var defaultObject in Database.Defaults)
                    {
                        if (Utils.IdenticalStrings(
                            defaultObject.Name, name, Database.CaseSensitive ?
                                Options.Default.Plus(Options.CaseSensitiveObjectDefinition) : Options.Default))
                        {
                            return new BasicSqlObject(defaultObject.Owner, defaultObject.Name, ServerName.Name,
                                DatabaseName.Name, SqlObjectType.Default, Database.CaseSensitive);
                        }
                    }
                }
                if (sqlTypeHint == SqlObjectType.UnknownObject || (sqlTypeHint & SqlObjectType.UserDefinedType) != 0)
                {
                    foreach (var udt in Database.UserDefinedTypes)
                    {
                        if (Utils.IdenticalStrings(
                            udt.Name, name, Database.CaseSensitive ?
                                Options.Default.Plus(Options.CaseSensitiveObjectDefinition) : Options.Default))
                        {
                            return new BasicSqlObject(udt.Owner, udt.Name, ServerName.Name, DatabaseName.Name,
                                SqlObjectType.UserDefinedType, Database.CaseSensitive);
                        }
                    }
                }
                if (sqlTypeHint == SqlObjectType.UnknownObject || (sqlTypeHint & SqlObjectType.Rule) != 0)
                {
                    foreach (var rule in Database.Rules)
                    {
                        if (Utils.IdenticalStrings(rule.Name, name,
                            Database.CaseSensitive ?
                                Options.Default.Plus(Options.CaseSensitiveObjectDefinition) : Options.Default))
                        {
                            return new BasicSqlObject(rule.Owner, rule.Name, ServerName.Name, DatabaseName.Name,
                                SqlObjectType.Rule, Database.CaseSensitive);
                        }
                    }
                }
                if (sqlTypeHint == SqlObjectType.UnknownObject || (sqlTypeHint & SqlObjectType.XmlSchemaCollection) != 0)
                {
                    foreach (var collection in Database.XmlSchemaCollections)
                    {
                        if (Utils.IdenticalStrings(collection.Name, name,
                            Database.CaseSensitive ?
                                Options.Default.Plus(Options.CaseSensitiveObjectDefinition) : Options.Default))
                        {
                            return new BasicSqlObject(collection.Owner, collection.Name, ServerName.Name,
                                DatabaseName.Name, SqlObjectType.XmlSchemaCollection, Database.CaseSensitive);
                        }
                    }
                }
            }
            else
            {
                // Database-scoped objects are looked up by the same qualified key, but the result
                // always has an empty schema.
                var result = ResolveDBScopedObjectFromCategory(SqlObjectType.User, fullName, sqlTypeHint, name, Database.Users);
                if (result != null)
                    return result;

                result = ResolveDBScopedObjectFromCategory<Role>(SqlObjectType.Role, fullName, sqlTypeHint, name, Database.Roles);
                if (result != null)
                    return result;

                result = ResolveDBScopedObjectFromCategory<Schema>(SqlObjectType.Schema, fullName, sqlTypeHint, name, Database.Schemas);
                if (result != null)
                    return result;

                result = ResolveDBScopedObjectFromCategory<ClrAssembly>(SqlObjectType.Assembly,fullName,sqlTypeHint,name,Database.Assemblies);
                if (result != null)
                    return result;

                result = ResolveDBScopedObjectFromCategory<FullTextCatalog>(SqlObjectType.FullTextCatalog, fullName, sqlTypeHint, name,Database.FullTextCatalogs);
                if (result != null)
                    return result;

                result = ResolveDBScopedObjectFromCategory<ClrAssembly>(SqlObjectType.Assembly,fullName,sqlTypeHint,name,Database.Assemblies);
                if (result != null)
                    return result;

                result = ResolveDBScopedObjectFromCategory<MessageType>(SqlObjectType.MessageType,fullName,sqlTypeHint,name,Database.MessageTypes);
                if (result != null)
                    return result;

                result = ResolveDBScopedObjectFromCategory<PartitionScheme>(SqlObjectType.PartitionScheme,fullName,sqlTypeHint,name,Database.PartitionSchemes);
                if (result != null)
                    return result;

                result = ResolveDBScopedObjectFromCategory<ClrAssembly>(SqlObjectType.Assembly,fullName,sqlTypeHint,name,Database.Assemblies);
                if (result != null)
                    return result;

                // DDL triggers are looked up by bare name, not by the qualified key used for the
                // other categories.
                result = ResolveDBScopedObjectFromCategory<DdlTrigger>(SqlObjectType.DDLTrigger,name,sqlTypeHint,name,Database.DdlTriggers);
                if (result != null)
                    return result;

                result = ResolveDBScopedObjectFromCategory<Contract>(SqlObjectType.Contract, fullName,sqlTypeHint,name,Database.Contracts);
                if (result != null)
                    return result;

                result = ResolveDBScopedObjectFromCategory<Route>(SqlObjectType.Route, fullName,sqlTypeHint,name,Database.Routes);
                if (result != null)
                    return result;

                result = ResolveDBScopedObjectFromCategory<EventNotification>(SqlObjectType.EventNotification, fullName,sqlTypeHint,name,Database.EventNotifications);
                if (result != null)
                    return result;

                result = ResolveDBScopedObjectFromCategory<Service>(SqlObjectType.Service, fullName,sqlTypeHint,name,Database.Services);
                if (result != null)
                    return result;
            }
            // The warning is logged before the legacy system view fallback, so names found by that
            // fallback are also logged.
            EngineLogger.Engine.LogWarning("DBOResolver: Failed to resolve {0}-{1}.{2}", sqlTypeHint, schema, name);

            //some system tables are accessors to internal things, they are exposed as tables in the system schema, but are hidden when you ask for tables so you need to special-case for them.
            if (string.IsNullOrEmpty(schema))
            {
                // For example, "sysobjects" with a view hint comes back as sys.sysobjects typed as
                // a View.
                var result2000 = Resolve2kCompatSystemViews(name, sqlTypeHint);
                if (result2000 != null)
                    return result2000;
            }

            // Every other name that could not be resolved still gets an object, typed
            // UnknownObject with schema defaulting to "dbo", so callers can tell it apart from a
            // null name.
            var unresolved = new BasicSqlObject(schema ?? "dbo", name, server ?? string.Empty, database ?? string.Empty,
                    SqlObjectType.UnknownObject, Database.CaseSensitive, false);
            return unresolved;
        }

        /// <summary>
        /// Maps a fixed set of legacy system table names to views in the "sys" schema, because the
        /// database model does not hold them.
        /// </summary>
        private static ISqlObject Resolve2kCompatSystemViews(string name, SqlObjectType hint)
        {
            //in 2k, these used to be master.dbo tables, now we have them as system "things"
            //They are _NOT_ present in the database model so cannot be validly referenced

            if ((hint & SqlObjectType.View) == 0)
            {
                return null;
            }

            // The switch compares strings exactly, so case matters: "sysobjects" matches but
            // "SysObjects" does not, and the SYSREMOTE_ names match only in upper case.
            switch (name)
            {
                case "syscomments":
                case "sysobjects":
                case "sysreferences":
                case "sysindexes":
                case "syscolumns":
                case "sysxlogins":
                case "sysforeignkeys":
                case "sysindexkeys":
                case "sysconstraints":
                case "sysconfigures":
                case "syscursors":
                case "systypes":
                case "sysperfinfo":
                case "sysdepends":
                case "sysremotelogins":
                case "sysservers":
                case "syscurconfigs":
                case "syslanguages":
                case "sysmessages":
                case "syslocks":
                case "syscacheobjects":
                case "syslockinfo":
                case "syscharsets":
                case "syslogins":
                case "sysfulltextcatalogs":
                case "syspermissions":
                case "sysfilegroups":
                case "syssegments":
                case "sysusers":
                case "sysproperties":
                case "syscursorcolumns":
                case "syscursorrefs":
                case "syscursortables":
                case "sysfulltextnotify":
                case "sysoledbusers":
                case "sysfiles1":
                case "sysopentapes":
                case "SYSREMOTE_CATALOGS":
                case "SYSREMOTE_COLUMNS":
                case "SYSREMOTE_COLUMN_PRIVILEGES":
                case "SYSREMOTE_FOREIGN_KEYS":
                case "SYSREMOTE_INDEXES":
                case "SYSREMOTE_PRIMARY_KEYS":
                case "SYSREMOTE_PROVIDER_TYPES":
                case "SYSREMOTE_SCHEMATA":
                case "SYSREMOTE_STATISTICS":
                case "SYSREMOTE_TABLE_PRIVILEGES":
                case "SYSREMOTE_TABLES":
                case "SYSREMOTE_VIEWS":
                case "sysprocesses":
                case "sysmembers":
                case "sysprotects":
                case "sysdatabases":
                case "sysfiles":
                case "sysdevices":
                case "sysaltfiles":
                    // The short constructor is used here, so no server, database or
                    // case-sensitivity value is attached to these views.
                    return new BasicSqlObject("sys", name, SqlObjectType.View);
            }
            return null;
        }

        /// <summary>
        /// Looks up one category of schema-scoped objects by key, provided the hint is unknown or
        /// shares a bit with the category; it returns null when the category is filtered out or
        /// nothing is found.
        /// </summary>
        private ISqlObject ResolveSchemaScopedObjectFromCategory<T>(SqlObjectType category, string fullName,
                                                                    SqlObjectType sqlTypeHint, string name,
                                                                    KeyedCollection<T> objectCollection,
                                                                    string ownerHint, string schema)
        {
            if (sqlTypeHint == SqlObjectType.UnknownObject || (sqlTypeHint & category) != SqlObjectType.UnknownObject)
            {
                // With no schema written, the owner hint is tried first and then "dbo"; for
                // example, ownerHint "sales" and name "Orders" checks the sales key, then the dbo
                // key.
                if (string.IsNullOrEmpty(schema))
                {
                    if (ownerHint != null && objectCollection.ContainsKey(Utils.BuildFullyQualifiedName(ownerHint, name)))
                    {
                        // The result uses the requested casing of owner and name, not the casing
                        // stored in the collection, and is typed with the category passed in.
                        return new BasicSqlObject(ownerHint, name, ServerName.Name, DatabaseName.Name, category, Database.CaseSensitive);
                    }
                    if (objectCollection.ContainsKey(Utils.BuildFullyQualifiedName("dbo", name)))
                    {
                        return  new BasicSqlObject("dbo", name, ServerName.Name, DatabaseName.Name, category, Database.CaseSensitive);
                    }
                }
                else
                {
                    // When a schema is written, only that exact qualified key is tried, with no
                    // fallback to the owner hint or "dbo".
                    if (objectCollection.ContainsKey(fullName))
                    {
                        return new BasicSqlObject(schema, name, ServerName.Name, DatabaseName.Name, category, Database.CaseSensitive);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches every table's triggers by name, first under the written schema or else the
        /// owner hint, then under "dbo" when no schema was written.
        /// </summary>
        private ISqlObject ResolveTrigger(string name, string ownerHint, string schema)
        {
            foreach (var table in m_Database.Tables)
            {
                var triggers = table.Triggers;
                if (triggers.Count > 0)
                {
                    // If there is no schema and the owner hint is null, null is passed as the
                    // schema, so the first pass matches on trigger name alone.
                    var trigger = FindTriggerInCollection(string.IsNullOrEmpty(schema) ? ownerHint : schema, name, triggers);
                    if (trigger != null)
                    {
                        // The first pass reports the trigger's own owner; the "dbo" pass below
                        // reports "dbo".
                        return new BasicSqlObject(trigger.Owner, name, ServerName.Name, DatabaseName.Name, SqlObjectType.Trigger, Database.CaseSensitive);
                    }
                }
            }
            // The "dbo" fallback is skipped when a schema was written, so a trigger under an
            // explicit schema must be found in the first pass.
            if (string.IsNullOrEmpty(schema))
            {
                foreach (var table in m_Database.Tables)
                {
                    var triggers = table.Triggers;
                    if (triggers.Count > 0)
                    {
                        var trigger = FindTriggerInCollection("dbo", name, triggers);
                        if (trigger != null)
                        {
                            return new BasicSqlObject("dbo", name, ServerName.Name, DatabaseName.Name, SqlObjectType.Trigger, Database.CaseSensitive);
                        }
                    }
                }
            }
            return null;
        }

        private DatabaseName DatabaseName
        {
            get
            {
                // Metadata is fetched on every access; a model without DatabaseName metadata falls
                // back to a name built from an empty string.
                return Database.GetMetadata<DatabaseName>() ?? new DatabaseName("");
            }
        }

        private ServerName ServerName
        {
            get
            {
                // Same fallback as DatabaseName, applied to the server name metadata.
                return Database.GetMetadata<ServerName>() ?? new ServerName("");
            }
        }

        /// <summary>
        /// Returns the first trigger in the collection whose name matches and, when a schema is
        /// given, whose owner also matches; a null or empty schema matches any owner.
        /// </summary>
        private Trigger FindTriggerInCollection(string schema, string triggerName, Triggers triggers)
        {
            // A null trigger name returns null here, before ToLower could be called on it.
            if (triggerName == null)
                return null;
            var triggerSearchKey = triggerName.ToLower(s_CultureInfo);
            foreach (Trigger trigger in triggers)
            {
                // Case-sensitive databases use exact ordinal string equality for both name and
                // owner.
                if (m_Database.CaseSensitive)
                {
                    if (trigger.Name.Equals(triggerName) && (string.IsNullOrEmpty(schema) || trigger.Owner.Equals(schema)))
                    {
                        return trigger;
                    }
                }
                else
                {
                    // Otherwise both sides are lower-cased with the invariant culture, so
                    // "TrgAudit" matches "trgaudit" and owner "Dbo" matches "dbo".
                    var triggerKey = trigger.Name.ToLower(s_CultureInfo);
                    if (triggerKey.Equals(triggerSearchKey))
                    {
                        if (string.IsNullOrEmpty(schema) || trigger.Owner.ToLower(s_CultureInfo).Equals(schema.ToLower(s_CultureInfo)))
                        {
                            return trigger;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Database-scoped counterpart of the schema-scoped lookup: it uses one keyed lookup with
        /// no owner or "dbo" fallback, and an empty schema on the result.
        /// </summary>
        private ISqlObject ResolveDBScopedObjectFromCategory<T>(SqlObjectType category, string fullName,
                                                                    SqlObjectType sqlTypeHint, string name,
                                                                    IKeyedCollection<T> objectCollection)
        {
            // The category filter matches the one in ResolveSchemaScopedObjectFromCategory, so an
            // unknown hint checks every category in the order ObjectForName calls them.
            if (sqlTypeHint == SqlObjectType.UnknownObject || (sqlTypeHint & category) != SqlObjectType.UnknownObject)
            {
                if (objectCollection.ContainsKey(fullName))
                {
                    return new BasicSqlObject(string.Empty, name, ServerName.Name, DatabaseName.Name, category, Database.CaseSensitive);
                }
            }
            return null;
        }
    }
}
