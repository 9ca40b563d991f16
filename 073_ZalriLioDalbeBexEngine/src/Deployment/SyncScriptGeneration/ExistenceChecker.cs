/*
 * Wraps generated SQL statements in T-SQL IF guards, so that a deployment script skips a step when
 * the object it targets is already absent or already present. Each public Add…IfNeeded method
 * first checks whether the ObjectExistenceChecks options are enabled and, if not, returns the SQL
 * text unchanged. Otherwise it builds a condition through an overloaded private GetTest (or a
 * specialised builder) and returns "IF <condition>\r\n<sql>". The CheckType value picks the
 * polarity: CREATE tests for absence, while ALTER and DROP test for presence. Names put into SQL
 * literals have their single quotes doubled first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
    ///<summary>
    /// A class that generates the relevant tests that will ensure a generated script doesn't fail if
    /// the required objects do not exist.
    ///</summary>
    internal static class ExistenceChecker
    {
        // Table mapping database objects to their system type code.
        private static readonly Dictionary<Type, string> ObjectCodes = new Dictionary<Type, string>
                                                                           {
                                                                               {typeof (Table), "U"},
                                                                               {typeof (FileTable), "U"},
                                                                               {typeof (View), "V"},
                                                                               {typeof (StoredProcedure), "P"},
                                                                               {typeof (Trigger), "TR"},
                                                                               {typeof (ForeignKey), "F"},
                                                                               {typeof (CheckConstraint), "C"},
                                                                               {typeof (FieldBinding), "D"},
                                                                               {typeof (Default), "D"},
                                                                               {typeof (UDTBinding), "D"},
                                                                               {typeof (Synonym), "SN"},
                                                                               {typeof (Rule), "R"},
                                                                               {typeof (Queue), "SQ"},
                                                                               {typeof (Sequence), "SO"}
                                                                           };

        /// <summary>
        /// Controls the polarity of each generated test: GetNullType and GetExistsType turn CREATE
        /// into "IS NULL" / "NOT EXISTS" and turn both ALTER and DROP into "IS NOT NULL" /
        /// "EXISTS".
        /// </summary>
        private enum CheckType
        {
            CREATE,
            ALTER,
            DROP
        }

        // Appends a drop test (!) to the script, and optionally guards it with a test for the (sub) object first,
        // in case we're dealing with a sub object (e.g. removing trigger would check for the triggering table's existence).
        // In this case the subobject must have the code check built-in
        internal static string AddDropTestIfNeeded(ICanExistenceCheck obj, string sqlText, Options options)
        {
            // With checks enabled, the result is the DROP test on its own line followed by the
            // original statement, so the statement runs only when the object exists; e.g. a view
            // test yields "IF OBJECT_ID(N'...', 'V') IS NOT NULL" and then the DROP text.
            if (options.AreAnyEnabled(Options.ObjectExistenceChecks))
                return string.Format("IF {0}\r\n{1}", GetTest(obj, options, CheckType.DROP), sqlText);
            return sqlText;
        }

        /// <summary>
        /// Pair overload for a sub-object inside a parent, such as a constraint on a table. The
        /// pair goes to the two-argument GetTest, which throws InvalidStateException for any
        /// combination it does not list.
        /// </summary>
        internal static string AddDropTestIfNeeded(ICanExistenceCheck parent, ICanExistenceCheck subObject, string sqlText, Options options)
        {
            if (options.AreAnyEnabled(Options.ObjectExistenceChecks))
                return string.Format("IF {0}\r\n{1}", GetTest(parent, subObject, CheckType.DROP), sqlText);
            return sqlText;
        }

        // Appends a creation existence test (for verify trigger removal)
        internal static string AddCreateTestIfNeeded(ICanExistenceCheck obj, string sqlText, Options options)
        {
            // When checks are off, the SQL text comes back untouched and no object type is
            // examined.
            if (options.AreAnyEnabled(Options.ObjectExistenceChecks))
            {
                // In T-SQL, statements like CREATE VIEW, PROCEDURE, FUNCTION, TRIGGER, SCHEMA,
                // DEFAULT and RULE must start their own batch, so they cannot follow an IF
                // directly; for these types the statement is run as dynamic SQL instead.
                if ((obj is View) || (obj is Schema) || (obj is StoredProcedure)
                    || (obj is DdlTrigger) || (obj is Function) || (obj is Trigger)
                    || (obj is Default) || (obj is Rule))
                {
                    // Doubling every single quote lets the statement sit inside the N'...' literal
                    // passed to sp_executesql; e.g. a body containing 'a' becomes ''a'' inside the
                    // literal, and the server reads it back as 'a'.
                    return string.Format("IF {0}\r\n{1}", GetTest(obj, options, CheckType.CREATE),
                                         string.Format("EXEC sp_executesql N'{0}'",
                                                       sqlText.Replace("'", "''")));
                }

                // All other types take the statement directly after the IF, so the guarded
                // statement runs only when the CREATE test finds the object missing.
                return string.Format("IF {0}\r\n{1}", GetTest(obj, options, CheckType.CREATE), sqlText);
            }
            return sqlText;
        }

        // Appends a creation existence test (for verify trigger removal)
        internal static string AddCreateTestIfNeeded(ExtendedProperty obj, string sqlText, Options options)
        {
            // Extended properties take a dedicated overload, but the wrapping is the same: they
            // are routed to the ExtendedProperty test through the general dispatcher.
            if (options.AreAnyEnabled(Options.ObjectExistenceChecks))
                return string.Format("IF {0}\r\n{1}", GetTest(obj, options, CheckType.CREATE), sqlText);
            return sqlText;
        }

        internal static string AddCreateTestIfNeeded(ICanExistenceCheck parent, ICanExistenceCheck subObject, string sqlText, Options options)
        {
            // Same parent/sub-object dispatch as the DROP pair overload, with the polarity flipped
            // so the statement runs only when the pairing is not yet present.
            if (options.AreAnyEnabled(Options.ObjectExistenceChecks))
                return string.Format("IF {0}\r\n{1}", GetTest(parent, subObject, CheckType.CREATE), sqlText);
            return sqlText;
        }

        // Creates a single existence check from multiple field ones
        internal static string AddCreateTestIfNeeded(IEnumerable<IField> fields, string sqlText, Options options)
        {
            // Unlike the other methods, this one returns early and then builds a single combined
            // condition for several columns.
            if (!options.AreAnyEnabled(Options.ObjectExistenceChecks))
                return sqlText;

            // Each field produces a "COL_LENGTH(...) IS NULL" test, and the tests are joined with
            // AND, so the statement runs only if every listed column is missing. For two fields
            // the result is "COL_LENGTH(...) IS NULL AND COL_LENGTH(...) IS NULL". An empty
            // sequence leaves nothing between IF and the line break.
            var existenceChecks
                = string.Join(" AND ",
                              fields.Select(f => GetTest(f, CheckType.CREATE)).ToArray());

            var result = string.Format("IF {0}\r\n{1}", existenceChecks, sqlText);

            return result;
        }

        // Appends an alter existence test (for verify trigger and StoredProc removal)
        internal static string AddAlterTestIfNeeded(ICanExistenceCheck obj, string sqlText, Options options)
        {
            if (options.AreAnyEnabled(Options.ObjectExistenceChecks))
            {
                // ALTER VIEW, PROCEDURE and FUNCTION, and the DDL-trigger form, also have to start
                // a batch, so these types are wrapped in sp_executesql, just as the create path
                // does.
                if ((obj is View) || (obj is StoredProcedure) || (obj is Function) || (obj is DdlTrigger))
                {
                    // The ALTER polarity equals DROP, so the change runs only when the object
                    // already exists.
                    return string.Format("IF {0}\r\n{1}", GetTest(obj, options, CheckType.ALTER),
                                         string.Format("EXEC sp_executesql N'{0}'", ReplaceSingleQuotes(sqlText)));
                }

                return string.Format("IF {0}\r\n{1}", GetTest(obj, options, CheckType.ALTER), sqlText);
            }
            return sqlText;
        }

        internal static string AddDropRowGuidTestIfNeeded(IField row, string sqlText, Options options)
        {
            // DROP polarity makes the generated IF require an existing ROWGUIDCOL column with this
            // name before the statement runs.
            return AddRowGuidCheck(row, sqlText, options, CheckType.DROP);
        }

        internal static string AddAddRowGuidTestIfNeeded(IField row, string sqlText, Options options)
        {
            // CREATE polarity makes the guard require that no ROWGUIDCOL column with this name
            // exists yet.
            return AddRowGuidCheck(row, sqlText, options, CheckType.CREATE);
        }

        internal static string AddDropRuleBindTestIfNeeded(Rule rule, object obj, string sqlText, Options options)
        {
            // obj is typed as object, so the bound target is identified at run time. Only
            // user-defined types and fields get a guard; any other type falls through and the text
            // is returned unguarded.
            if (options.AreAnyEnabled(Options.ObjectExistenceChecks))
            {
                // For a type, the guard checks that sys.types still lists this rule as the type's
                // rule_object_id, so the unbind runs only while the binding is in place.
                if (obj is UserDefinedType)
                {
                    var udt = obj as UserDefinedType;
                    return string.Format(
                        "IF {0} (SELECT 1 FROM sys.types where user_type_id = TYPE_ID(N'{1}') AND rule_object_id = OBJECT_ID('{2}', 'R'))\r\n{3}",
                        GetExistsType(CheckType.DROP), ReplaceSingleQuotes(udt.FullyQualifiedName), ReplaceSingleQuotes(rule.FullyQualifiedName), sqlText);
                }

                // For a column, the row is found by the table-or-view id plus the column name, and
                // it must still reference the rule's object id.
                if (obj is IField)
                {
                    var col = obj as IField;
                    return string.Format(
                        "IF {0} (SELECT 1 FROM sys.columns where object_id = OBJECT_ID(N'{1}') AND name = N'{2}' AND rule_object_id = OBJECT_ID('{3}', 'R'))\r\n{4}",
                        GetExistsType(CheckType.DROP), ReplaceSingleQuotes(col.TableOrView.FullyQualifiedName), ReplaceSingleQuotes(col.Name), ReplaceSingleQuotes(rule.FullyQualifiedName), sqlText);
                }
            }

            return sqlText;
        }

        internal static string AddRenameTestIfNeeded(IDatabaseObject currentObjectName, IDatabaseObject newObjectName,
                                                     string sqlText, Options options,
                                                     string tableNameIfHasBeenRenamed = null)
        {
            // A rename must satisfy two tests at once: the old name must exist and the new name
            // must not. Each part is bracketed so that the AND applies to whole tests.
            if (!options.AreAnyEnabled(Options.ObjectExistenceChecks))
                return sqlText;

            // For columns, tableNameIfHasBeenRenamed applies only to the current-name test,
            // because the column lookup must use the table's name as it stands at that point in
            // the script; the new-name test uses the field's own table name.
            if ((currentObjectName is IField) && (newObjectName is IField))
            {
                string test = string.Format("({0}) AND ({1})",
                                            GetTest(currentObjectName as IField, CheckType.DROP,
                                                     tableNameIfHasBeenRenamed),
                                            GetTest(newObjectName as IField, CheckType.CREATE));
                return string.Format("IF {0}\r\n{1}", test, sqlText);
            }

            // Tables follow the same pattern, but the second argument overrides the name given to
            // OBJECT_ID for the current table. This routes through the SchemaObject test, since
            // that overload's third parameter matches.
            if ((currentObjectName is Table) && (newObjectName is Table))
            {
                string test = string.Format("({0}) AND ({1})",
                                            GetTest(currentObjectName as Table, CheckType.DROP, tableNameIfHasBeenRenamed),
                                            GetTest(newObjectName as Table, CheckType.CREATE));
                return string.Format("IF {0}\r\n{1}", test, sqlText);
            }

            // Every pairing other than field/field and table/table throws, so callers must not use
            // this method for other renames.
            throw new InvalidStateException("Unknown object pair for rename existence check: {0}, {1}",
                                            currentObjectName.GetType(), newObjectName.GetType());
        }

        internal static string AddFullTextIndexCreateIfNeeded(IField obj, FullTextCatalog catalog, string sqlText,
                                                              Options options)
        {
            // The full-text test checks the catalog only when one is passed; with a null catalog
            // it checks just the indexed table or column.
            if (options.AreAnyEnabled(Options.ObjectExistenceChecks))
            {
                // Catalog might not exist
                return string.Format("IF {0}\r\n{1}", GetFullTextIndexTest(obj, catalog, CheckType.CREATE), sqlText);
            }
            return sqlText;
        }

        internal static string AddFullTextIndexCreateIfNeeded(ViewTableSuperClass obj, FullTextCatalog catalog,
                                                              string sqlText, Options options)
        {
            // Table and view targets take the sys.fulltext_indexes branch of GetFullTextIndexTest.
            if (options.AreAnyEnabled(Options.ObjectExistenceChecks))
            {
                return string.Format("IF {0}\r\n{1}", GetFullTextIndexTest(obj, catalog, CheckType.CREATE), sqlText);
            }
            return sqlText;
        }

        internal static string AddFullTextIndexDropIfNeeded(IDatabaseObject obj, FullTextCatalog catalog, string sqlText,
                                                            Options options)
        {
            // obj is passed as the general interface; GetFullTextIndexTest picks the branch from
            // its run-time type and throws for anything that is neither a table/view nor a field.
            if (options.AreAnyEnabled(Options.ObjectExistenceChecks))
            {
                return string.Format("IF {0}\r\n{1}", GetFullTextIndexTest(obj, catalog, CheckType.DROP), sqlText);
            }
            return sqlText;
        }

        internal static string AddDisableChangeTrackingTestIfNeeded(Table table, string sqlText, Options options)
        {
            // DROP polarity: the disable statement runs only while the table is listed in
            // sys.change_tracking_tables.
            return AddChangeTrackingCheck(table, sqlText, options, CheckType.DROP);
        }

        internal static string AddEnableChangeTrackingTestIfNeeded(Table table, string sqlText, Options options)
        {
            // CREATE polarity: the enable statement runs only when the table is not yet tracked.
            return AddChangeTrackingCheck(table, sqlText, options, CheckType.CREATE);
        }

        private static string GetObjectCode(object obj)
        {
            // CLR stored procedures and CLR triggers take a different type code than their T-SQL
            // versions, so the CLRObject flag is checked before the table lookup.
            if ((obj is StoredProcedure) && ((StoredProcedure) obj).CLRObject)
                return "PC";
            if ((obj is Trigger) && ((Trigger) obj).CLRObject)
                return "TA";

            // The lookup uses the exact run-time type, not a base type, so a type missing from
            // ObjectCodes throws KeyNotFoundException here, even if it derives from a listed type.
            return ObjectCodes[obj.GetType()];
        }

        private static string GetNullType(CheckType type)
        {
            // ALTER and DROP share one branch, since both need the object to be present.
            switch (type)
            {
                case CheckType.CREATE:
                    return "NULL";
                case CheckType.ALTER:
                case CheckType.DROP:
                    return "NOT NULL";
            }

            // This is reached only if a value outside the three enum members is cast into
            // CheckType.
            throw new InvalidStateException("Unkown existance check type {0}", type);
        }

        private static string GetExistsType(CheckType type)
        {
            switch (type)
            {
                case CheckType.CREATE:
                    return "NOT EXISTS";
                case CheckType.ALTER:
                case CheckType.DROP:
                    return "EXISTS";
            }

            throw new InvalidStateException("Unkown existance check type {0}", type);
        }

        /// <summary>
        /// Doubles each quote so that a name can be embedded in an N'...' literal; e.g. O'Hara
        /// becomes O''Hara. A null text throws.
        /// </summary>
        private static string ReplaceSingleQuotes(string text)
        {
            return text.Replace("'", "''");
        }

        // Will throw if no matching method found

        private static string GetTest(ICanExistenceCheck obj, ICanExistenceCheck subObj, CheckType checkType)
        {
            //
            // Custom ones
            //

            if ((obj is ClrAssembly) && (subObj is ClrFile))
                return GetTest(obj as ClrAssembly, subObj as ClrFile, checkType);
            // The pairs are tested in order and the first match wins. The parent's type decides
            // which subquery is used.
            if ((obj is Service) && (subObj is Contract))
                return GetTest(obj as Service, subObj as Contract, checkType);
            if ((obj is IField) && (subObj is FieldBinding))
                return GetTest(obj as IField, subObj as FieldBinding, checkType);
            // When the parent is a table, the column is taken from the binding's own Field, so the
            // same column-and-default test serves both parent forms.
            if ((obj is Table) && (subObj is FieldBinding))
                return GetTest(((FieldBinding)subObj).Field, subObj as FieldBinding, checkType);
            if ((obj is UserDefinedType) && (subObj is UDTBinding))
                return GetTest(obj as UserDefinedType, subObj as UDTBinding, checkType);
            // For a table parent, the index, check and foreign-key tests ignore the table
            // argument, because each sub-object carries its own parent reference.
            if ((obj is Table) && (subObj is RelationalIndex))
                return GetTest(subObj as RelationalIndex, checkType);
            if ((obj is Table) && (subObj is CheckConstraint))
                return GetTest(subObj as CheckConstraint, checkType);
            if ((obj is Table) && (subObj is ForeignKey))
                return GetTest(subObj as ForeignKey, checkType);

            // An unlisted pair is an error rather than a silently unguarded statement.
            throw new InvalidStateException("Unknown object pair for existence check: {0}, {1}", obj.GetType(), subObj.GetType());
        }

        private static string GetTest(ICanExistenceCheck obj, Options options, CheckType checkType)
        {
            // The type checks run in sequence and the first match wins, so if an object matches
            // more than one of the listed types, the earlier branch supplies its test. Options is
            // not used by any branch.
            if (obj is SymmetricKey)
                return GetTest(obj as SymmetricKey, checkType);
            if (obj is AsymmetricKey)
                return GetTest(obj as AsymmetricKey, checkType);
            if (obj is ClrAssembly)
                return GetTest(obj as ClrAssembly, checkType);
            if (obj is ServiceBinding)
                return GetTest(obj as ServiceBinding, checkType);
            if (obj is FullTextCatalog)
                return GetTest(obj as FullTextCatalog, checkType);
            if (obj is IField)
                return GetTest(obj as IField, checkType);
            if (obj is Role)
                return GetTest(obj as Role, checkType);
            if (obj is EventNotification)
                return GetTest(obj as EventNotification, checkType);
            if (obj is Route)
                return GetTest(obj as Route, checkType);
            if (obj is Statistics)
                return GetTest(obj as Statistics, checkType);
            if (obj is Index)
                return GetTest(obj as Index, checkType);
            if (obj is ForeignKey)
                return GetTest(obj as ForeignKey, checkType);
            if (obj is CheckConstraint)
                return GetTest(obj as CheckConstraint, checkType);
            if (obj is FieldBinding)
                return GetTest(obj as FieldBinding, checkType);
            if (obj is UserDefinedType)
                return GetTest(obj as UserDefinedType, checkType);
            if (obj is MessageType)
                return GetTest(obj as MessageType, checkType);
            if (obj is DdlTrigger)
                return GetTest(obj as DdlTrigger, checkType);
            if (obj is XmlSchemaCollection)
                return GetTest(obj as XmlSchemaCollection, checkType);
            if (obj is Function)
                return GetTest(obj as Function, checkType);
            if (obj is Service)
                return GetTest(obj as Service, checkType);
            if (obj is Sequence)
                return GetTest(obj as Sequence, checkType);
            // SchemaObject is the general OBJECT_ID branch, which resolves its type code through
            // GetObjectCode; it is placed after the more specific types above so that those keep
            // their own queries.
            if (obj is SchemaObject)
                return GetTest(obj as SchemaObject, checkType);
            if (obj is Trigger)
                return GetTest(obj as Trigger, checkType);
            if (obj is Schema)
                return GetTest(obj as Schema, checkType);
            if (obj is User)
                return GetTest(obj as User, checkType);
            if (obj is Certificate)
                return GetTest(obj as Certificate, checkType);
            if (obj is PartitionFunction)
                return GetTest(obj as PartitionFunction, checkType);
            if (obj is PartitionScheme)
                return GetTest(obj as PartitionScheme, checkType);
            if (obj is Contract)
                return GetTest(obj as Contract, checkType);
            if (obj is FullTextStoplist)
                return GetTest(obj as FullTextStoplist, checkType);
            if (obj is SearchPropertyList)
                return GetTest(obj as SearchPropertyList, checkType);
            if (obj is ExtendedProperty)
                return GetTest(obj as ExtendedProperty, checkType);

            // This is reached only for types not listed above, and signals a missing mapping
            // rather than emitting an unguarded statement.
            throw new InvalidStateException("Unknown object type for existence check: {0}", obj.GetType());
        }

        // Gets the test code for the passed object manner in which the object should be tested
        private static string GetTest(ExtendedProperty obj, CheckType checkType)
        {
            // Builds an EXISTS/NOT EXISTS over fn_listextendedproperty; the property name goes
            // through SqlScriptsHelper.SQLString, while the remaining arguments come as already
            // formed text from PropertyDescription.
            return string.Format("{0} (SELECT 1 FROM fn_listextendedproperty({1}, {2}))", GetExistsType(checkType),
                                 SqlScriptsHelper.SQLString(obj.Name), obj.PropertyDescription());
        }

        private static string GetTest(IField obj, CheckType checkType, string tableNameIfHasBeenRenamed = null)
        {
            // A renamed table name, when given, replaces the field's table name, so the test can
            // find the column under the table name that is current at that point in the script.
            string tableName = tableNameIfHasBeenRenamed ?? obj.Table.FullyQualifiedName;
            // COL_LENGTH returns NULL when the table or column is missing, so CREATE gives
            // "COL_LENGTH(N'tbl', N'col') IS NULL" and DROP gives "... IS NOT NULL".
            return string.Format("COL_LENGTH(N'{0}', N'{1}') IS {2}",
                                 ReplaceSingleQuotes(tableName),
                                 ReplaceSingleQuotes(obj.FullyQualifiedName),
                                 GetNullType(checkType));
        }

        private static string GetTest(Role obj, CheckType checkType)
        {
            // Roles and users share DATABASE_PRINCIPAL_ID, which returns NULL when no principal of
            // that name exists.
            return string.Format("DATABASE_PRINCIPAL_ID(N'{0}') IS {1}", ReplaceSingleQuotes(obj.FullyQualifiedName),
                                 GetNullType(checkType));
        }

        private static string GetTest(User user, CheckType checkType)
        {
            return string.Format("DATABASE_PRINCIPAL_ID(N'{0}') IS {1}", ReplaceSingleQuotes(user.FullyQualifiedName),
                                 GetNullType(checkType));
        }

        private static string GetTest(Function obj, CheckType checkType)
        {
            // Aggregates are checked before the CLR flag, so a CLR aggregate is matched with the
            // 'AF' code and not with the FS/FT query below.
            if (obj.FunctionType == FunctionType.Aggregate)
            {
                // Built on open type system
                return string.Format("OBJECT_ID(N'{0}', 'AF') IS {1}", ReplaceSingleQuotes(obj.FullyQualifiedName),
                                     GetNullType(checkType));
            }

            if (obj.CLRObject)
            {
                // CLR scalar and table-valued functions are matched by their type codes in
                // sys.objects, so a T-SQL function of the same name does not satisfy the test.
                return
                    string.Format(
                        "{0} (SELECT 1 FROM sys.objects WHERE object_id = OBJECT_ID(N'{1}') AND (type = 'FS' OR type = 'FT'))",
                        GetExistsType(checkType), ReplaceSingleQuotes(obj.FullyQualifiedName));
            }

            // T-SQL functions accept any of the inline, scalar or multi-statement table-valued
            // types, so a change of function kind between versions still counts as existing.
            return
                string.Format(
                    "{0} (SELECT 1 FROM sys.objects WHERE object_id = OBJECT_ID(N'{1}') AND (type = 'IF' OR type = 'FN' OR type = 'TF'))",
                    GetExistsType(checkType), ReplaceSingleQuotes(obj.FullyQualifiedName));
        }

        private static string GetTest(SchemaObject obj, CheckType checkType, string objectNameAfterRename = null)
        {
            // objectNameAfterRename replaces the object's own name when given; the rename path
            // uses this for tables.
            return string.Format("OBJECT_ID(N'{0}', '{1}') IS {2}",
                ReplaceSingleQuotes(objectNameAfterRename ?? obj.FullyQualifiedName), 
                GetObjectCode(obj), 
                GetNullType(checkType));
        }

        private static string GetTest(Trigger obj, CheckType checkType)
        {
            // GetObjectCode returns "TA" for CLR triggers and the table entry for T-SQL triggers,
            // so the test matches only the trigger kind being scripted.
            return string.Format("OBJECT_ID(N'{0}', '{1}') IS {2}", ReplaceSingleQuotes(obj.FullyQualifiedName),
                                 GetObjectCode(obj), GetNullType(checkType));
        }

        private static string GetTest(FieldBinding obj, CheckType checkType)
        {
            // Uses BoundObjectName, not a fully qualified name, together with the "D" code that
            // ObjectCodes assigns to FieldBinding.
            return string.Format("OBJECT_ID(N'{0}', '{1}') IS {2}", ReplaceSingleQuotes(obj.BoundObjectName),
                                 GetObjectCode(obj), GetNullType(checkType));
        }

        private static string GetTest(Schema schema, CheckType checkType)
        {
            // Schemas, keys and certificates are looked up by plain Name through their own ID
            // functions, which return NULL when no match exists.
            return string.Format("SCHEMA_ID(N'{0}') IS {1}", ReplaceSingleQuotes(schema.Name),
                                 GetNullType(checkType));
        }

        private static string GetTest(SymmetricKey key, CheckType checkType)
        {
            return string.Format("KEY_ID(N'{0}') IS {1}", ReplaceSingleQuotes(key.Name),
                                 GetNullType(checkType));
        }

        private static string GetTest(AsymmetricKey key, CheckType checkType)
        {
            return string.Format("ASYMKEY_ID (N'{0}') IS {1}", ReplaceSingleQuotes(key.Name),
                                 GetNullType(checkType));
        }

        private static string GetTest(Certificate certificate, CheckType checkType)
        {
            return string.Format("CERT_ID(N'{0}') IS {1}", ReplaceSingleQuotes(certificate.Name),
                                 GetNullType(checkType));
        }

        private static string GetTest(UserDefinedType type, CheckType checkType)
        {
            return string.Format("TYPE_ID(N'{0}') IS {1}", ReplaceSingleQuotes(type.FullyQualifiedName),
                                 GetNullType(checkType));
        }

        private static string GetTest(RelationalIndex index, CheckType checkType)
        {
            // The constraint code is picked in order: "PK" if PrimaryKey is set, otherwise "UQ" if
            // UniqueConstraint is set, otherwise "F". The bracketed [owner].[name] is built from
            // the parent's Owner, and parent_object_id ties the constraint to this table.
            return string.Format(
                "{0} (SELECT 1 FROM sys.objects WHERE object_id = OBJECT_ID(N'[{1}].[{2}]', '{3}') AND parent_object_id = OBJECT_ID(N'{4}', '{5}'))",
                GetExistsType(checkType), ReplaceSingleQuotes(index.Parent.Owner), ReplaceSingleQuotes(index.Name),
                index.PrimaryKey ? "PK" : index.UniqueConstraint ? "UQ" : "F",
                ReplaceSingleQuotes(index.Parent.FullyQualifiedName), GetObjectCode(index.Parent));
        }

        private static string GetTest(ForeignKey obj, CheckType checkType)
        {
            // Looks in sys.foreign_keys under the defining table's owner; both the key's code and
            // the table's code come from GetObjectCode.
            return string.Format(
                "{0} (SELECT 1 FROM sys.foreign_keys WHERE object_id = OBJECT_ID(N'[{1}].[{2}]', '{3}') AND parent_object_id = OBJECT_ID(N'{4}', '{5}'))",
                GetExistsType(checkType), ReplaceSingleQuotes(obj.DefinedTable.Owner), ReplaceSingleQuotes(obj.Name),
                GetObjectCode(obj), ReplaceSingleQuotes(obj.DefinedTable.FullyQualifiedName),
                GetObjectCode(obj.DefinedTable));
        }

        private static string GetTest(CheckConstraint obj, CheckType checkType)
        {
            // Same shape as the foreign-key test, but over sys.check_constraints, with the schema
            // and parent taken from the constraint's Table.
            return string.Format(
                "{0} (SELECT 1 FROM sys.check_constraints WHERE object_id = OBJECT_ID(N'[{1}].[{2}]', '{3}') AND parent_object_id = OBJECT_ID(N'{4}', '{5}'))",
                GetExistsType(checkType), ReplaceSingleQuotes(obj.Table.Owner), ReplaceSingleQuotes(obj.Name), GetObjectCode(obj),
                ReplaceSingleQuotes(obj.Table.FullyQualifiedName), GetObjectCode(obj.Table));
        }

        private static string GetTest(MessageType type, CheckType checkType)
        {
            return string.Format("{0} (SELECT 1 FROM sys.service_message_types WHERE name = N'{1}')",
                                 GetExistsType(checkType), ReplaceSingleQuotes(type.Name));
        }

        private static string GetTest(DdlTrigger trigger, CheckType checkType)
        {
            // parent_class = 0 limits the match to database-level triggers, so a table trigger
            // with the same name does not count.
            return string.Format("{0} (SELECT 1 FROM sys.triggers WHERE name = N'{1}' AND parent_class = 0)",
                                 GetExistsType(checkType), ReplaceSingleQuotes(trigger.Name));
        }

        private static string GetTest(ClrAssembly assembly, CheckType checkType)
        {
            return string.Format("{0} (SELECT 1 FROM sys.assemblies WHERE name = N'{1}')", GetExistsType(checkType),
                                 ReplaceSingleQuotes(assembly.Name));
        }

        private static string GetTest(PartitionFunction function, CheckType checkType)
        {
            return string.Format("{0} (SELECT 1 FROM sys.partition_functions WHERE name = N'{1}')",
                                 GetExistsType(checkType),
                                 ReplaceSingleQuotes(function.Name));
        }

        private static string GetTest(PartitionScheme scheme, CheckType checkType)
        {
            return string.Format("{0} (SELECT 1 FROM sys.partition_schemes WHERE name = N'{1}')",
                                 GetExistsType(checkType),
                                 ReplaceSingleQuotes(scheme.Name));
        }

        private static string GetTest(FullTextCatalog catalog, CheckType checkType)
        {
            return string.Format("{0} (SELECT 1 FROM sys.fulltext_catalogs WHERE name = N'{1}')",
                                 GetExistsType(checkType), ReplaceSingleQuotes(catalog.Name));
        }

        private static string GetTest(FullTextStoplist stopList, CheckType checkType)
        {
            return string.Format("{0} (SELECT 1 FROM sys.fulltext_stoplists WHERE name = N'{1}')",
                                 GetExistsType(checkType), ReplaceSingleQuotes(stopList.Name));
        }

        private static string GetTest(Contract contract, CheckType checkType)
        {
            return string.Format("{0} (SELECT 1 FROM sys.service_contracts WHERE name = N'{1}')",
                                 GetExistsType(checkType), ReplaceSingleQuotes(contract.Name));
        }

        private static string GetTest(EventNotification eventNotification, CheckType checkType)
        {
            // A notification without a parent is matched with parent_id = 0; otherwise it must
            // belong to the parent object named by its fully qualified name.
            if (eventNotification.Parent == null)
                return string.Format("{0} (SELECT 1 FROM sys.event_notifications WHERE name = N'{1}' AND parent_id = 0)",
                                     GetExistsType(checkType), ReplaceSingleQuotes(eventNotification.Name));
            else
                return string.Format(
                    "{0} (SELECT 1 FROM sys.event_notifications WHERE name = N'{1}' AND parent_id = OBJECT_ID(N'{2}'))",
                    GetExistsType(checkType), ReplaceSingleQuotes(eventNotification.Name),
                    ReplaceSingleQuotes(eventNotification.Parent.FullyQualifiedName));
        }

        private static string GetTest(Route route, CheckType checkType)
        {
            return string.Format("{0} (SELECT 1 FROM sys.routes WHERE name = N{2}'{1}'{2})",
                                 GetExistsType(checkType), ReplaceSingleQuotes(route.Name),
                                 route.HasLifeTime ? "'" : string.Empty);
        }

        private static string GetTest(Service service, CheckType checkType)
        {
            return string.Format("{0} (SELECT 1 FROM sys.services WHERE name = N'{1}')",
                                 GetExistsType(checkType), ReplaceSingleQuotes(service.Name));
        }

        private static string GetTest(ServiceBinding serviceBinding, CheckType checkType)
        {
            return string.Format(
                "{0} (SELECT 1 FROM sys.remote_service_bindings  WHERE name = N'{1}' AND remote_service_name = N'{2}')",
                GetExistsType(checkType), ReplaceSingleQuotes(serviceBinding.Name), ReplaceSingleQuotes(serviceBinding.RemoteService));
        }

        private static string GetTest(XmlSchemaCollection trigger, CheckType checkType)
        {
            // Collection names are unique only within a schema, so the query also filters on the
            // schema given by Owner.
            return
                string.Format(
                    "{0} (SELECT 1 FROM sys.xml_schema_collections WHERE name = N'{1}' AND schema_id = SCHEMA_ID(N'{2}'))",
                    GetExistsType(checkType), ReplaceSingleQuotes(trigger.Name), ReplaceSingleQuotes(trigger.Owner));
        }

        private static string GetTest(Index index, CheckType checkType)
        {
            // Index and statistics names are unique only per table, so both queries also filter on
            // the parent's object id.
            return string.Format("{0} (SELECT 1 FROM sys.indexes WHERE name = N'{1}' AND object_id = OBJECT_ID(N'{2}'))",
                                 GetExistsType(checkType), ReplaceSingleQuotes(index.Name),
                                 ReplaceSingleQuotes(index.Parent.FullyQualifiedName));
        }

        private static string GetTest(Statistics stats, CheckType checkType)
        {
            return string.Format("{0} (SELECT 1 FROM sys.stats WHERE name = N'{1}' AND object_id = OBJECT_ID(N'{2}'))",
                                 GetExistsType(checkType), ReplaceSingleQuotes(stats.Name),
                                 ReplaceSingleQuotes(stats.Parent.FullyQualifiedName));
        }

        private static string GetTest(Sequence seq, CheckType checkType)
        {
            // Sequences use OBJECT_ID with the "SO" code from ObjectCodes.
            return string.Format("OBJECT_ID(N'{0}', '{1}') IS {2}",
                                 ReplaceSingleQuotes(seq.FullyQualifiedName), GetObjectCode(seq), GetNullType(checkType));
        }

        private static string GetTest(SearchPropertyList spl, CheckType checkType)
        {
            return string.Format("{0} (SELECT 1 FROM sys.registered_search_property_lists WHERE name = N'{1}')",
                                 GetExistsType(checkType), ReplaceSingleQuotes(spl.Name));
        }

        //
        // There are extra checks that aren't on objects 
        // Note the order of arguments is always parent - subobject
        // So e.g. EXISTS (TABLE.COLUMN)
        //

        private static string GetTest(ClrAssembly assembly, ClrFile file, CheckType checkType)
        {
            // The file must belong to the named assembly; the join on assembly_id ties the two
            // catalog views together.
            return string.Format("{0} (SELECT 1 FROM sys.assemblies join sys.assembly_files ON sys.assemblies.assembly_id = sys.assembly_files.assembly_id WHERE sys.assemblies.name = N'{1}' AND sys.assembly_files.name = N'{2}')",
                                 GetExistsType(checkType), ReplaceSingleQuotes(assembly.Name), ReplaceSingleQuotes(file.Name));
        }

        private static string GetTest(Service service, Contract contract, CheckType checkType)
        {
            // Checks that the named service uses the named contract, by joining the usage table to
            // both the service and contract catalogs.
            return
                string.Format(
                    "{0} (SELECT 1 FROM sys.service_contract_usages \r\nJOIN sys.services ON sys.service_contract_usages.service_id = sys.services.service_id \r\nJOIN sys.service_contracts ON sys.service_contracts.service_contract_id = sys.service_contract_usages.service_contract_id\r\nWHERE sys.services.name = N'{1}' AND sys.service_contracts.name = N'{2}')",
                    GetExistsType(checkType), ReplaceSingleQuotes(service.Name), ReplaceSingleQuotes(contract.Name));
        }

        private static string GetTest(IField field, FieldBinding binding, CheckType checkType)
        {
            // The column is found by name within its table or view, and its default_object_id must
            // resolve to the bound default; both OBJECT_ID calls receive type codes from
            // GetObjectCode.
            return
                string.Format(
                    "{0} (SELECT 1 FROM sys.columns WHERE name = N'{1}' AND object_id = OBJECT_ID(N'{2}', '{3}') AND default_object_id = OBJECT_ID(N'{4}', '{5}'))",
                    GetExistsType(checkType), ReplaceSingleQuotes(field.Name),
                    ReplaceSingleQuotes(field.TableOrView.FullyQualifiedName), GetObjectCode(field.TableOrView),
                    ReplaceSingleQuotes(binding.FullyQualifiedBoundObjectName), GetObjectCode(binding));
        }

        private static string GetTest(UserDefinedType type, UDTBinding binding, CheckType checkType)
        {
            // The type's default_object_id must match the bound default, so the test reflects the
            // binding itself and not just the type's existence.
            return
                string.Format(
                    "{0} (SELECT 1 FROM sys.types WHERE name = N'{1}' AND default_object_id = OBJECT_ID(N'{2}', '{3}'))",
                    GetExistsType(checkType), ReplaceSingleQuotes(type.Name),
                    ReplaceSingleQuotes(binding.BoundObjectName), GetObjectCode(binding));
        }

        private static string GetFullTextIndexTest(object obj, FullTextCatalog catalog, CheckType type)
        {
            // For a table or view, the query joins full-text indexes to catalogs. With a catalog,
            // " name = N'...' AND" is inserted before the object filter; with null, only the
            // object filter remains.
            if (obj is ViewTableSuperClass)
            {
                ViewTableSuperClass t = obj as ViewTableSuperClass;

                return string.Format(
                        "{0} (SELECT 1 FROM sys.fulltext_indexes \r\nJOIN sys.fulltext_catalogs ON sys.fulltext_indexes.fulltext_catalog_id = sys.fulltext_catalogs.fulltext_catalog_id \r\nWHERE {1} object_id = OBJECT_ID(N'{2}', '{3}'))",
                        GetExistsType(type), catalog != null ? string.Format(" name = N'{0}' AND", ReplaceSingleQuotes(catalog.Name)) : string.Empty,
                        ReplaceSingleQuotes(t.FullyQualifiedName), GetObjectCode(t));
            }

            if (obj is IField)
            {
                IField f = obj as IField;

                // For a column, the query matches on the fulltext_index_columns row for that
                // column's id and name, and the catalog argument is not used.
                return
                    string.Format(
                        "{0} (SELECT 1 FROM sys.fulltext_index_columns \r\nJOIN sys.columns ON fulltext_index_columns.object_id = sys.columns.object_id AND fulltext_index_columns.column_id = sys.columns.column_id \r\nWHERE sys.columns.object_id = OBJECT_ID(N'{1}') AND sys.columns.name = N'{2}')",
                        GetExistsType(type), ReplaceSingleQuotes(f.TableOrView.FullyQualifiedName),
                        ReplaceSingleQuotes(f.Name));
            }

            // Any other object type throws rather than returning an empty condition.
            throw new InvalidStateException("Unknown object type for fulltext index existance check: {0}", obj.GetType());
        }

        private static string AddRowGuidCheck(IField row, string dropCode, Options options, CheckType checkType)
        {
            // The guard combines a column-name match with is_rowguidcol = 1, so an ordinary column
            // of the same name does not satisfy it.
            if (options.AreAnyEnabled(Options.ObjectExistenceChecks))
                return
                    string.Format(
                        "IF {0} (SELECT 1 FROM sys.columns WHERE object_id = OBJECT_ID(N'{1}', '{2}') AND is_rowguidcol = 1 AND name = N'{3}')\r\n{4}",
                        GetExistsType(checkType),
                        ReplaceSingleQuotes(row.TableOrView.FullyQualifiedName),
                        GetObjectCode(row.TableOrView),
                        ReplaceSingleQuotes(row.Name),
                        dropCode);
            return dropCode;
        }

        private static string AddChangeTrackingCheck(Table table, string dropCode, Options options, CheckType checkType)
        {
            // Presence in sys.change_tracking_tables decides whether change tracking is on for the
            // table; DROP requires the table to be listed, and CREATE requires it to be missing.
            if (options.AreAnyEnabled(Options.ObjectExistenceChecks))
                return
                    string.Format(
                        "IF {0} (SELECT 1 FROM sys.change_tracking_tables WHERE object_id = OBJECT_ID(N'{1}', '{2}'))\r\n{3}",
                        GetExistsType(checkType),
                        ReplaceSingleQuotes(table.FullyQualifiedName),
                        GetObjectCode(table),
                        dropCode);
            return dropCode;
        }
    }
}
