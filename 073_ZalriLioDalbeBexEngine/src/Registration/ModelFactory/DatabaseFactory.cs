using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ZalriLio.DalbeBex.Engine.IO;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;

namespace ZalriLio.DalbeBex.Engine.Registration.ModelFactory
{
    /// <summary>
    /// Turns the catalog of a live database or a backup, read query by query through an
    /// <see cref="IDmvModel"/>, into the objects of a <see cref="Database"/>. Populated: schemas,
    /// users, roles and their members, tables with their columns, views with their columns, stored
    /// procedures, functions (with the columns of table-valued ones), synonyms, the module texts
    /// and the object dependencies; the relational indexes (primary keys and unique constraints
    /// among them), foreign keys and check constraints of tables, and the DML triggers of tables
    /// and views; defaults and rules, and the columns they are bound to; alias and CLR
    /// user-defined types; XML schema collections, and the columns typed by them; DDL triggers
    /// (without their event list); sequences; full-text catalogs, and the tables and views that
    /// use them (without their key index). XML, spatial and statistics
    /// indexes, table types, extended properties, permissions and the
    /// Service Broker, security and storage objects are not read here yet.
    /// </summary>
    public sealed class DatabaseFactory : IDatabaseFactory
    {
        private const string c_CaseCheckSql = "SELECT DATABASEPROPERTYEX(db_name(), 'Collation') AS [Collation]";

        private readonly Database m_Database;
        private readonly Options m_Options;
        private readonly bool m_CollectDependencyStacks;

        internal DatabaseFactory(IDmvModel dmvModel, Database database, Options options, bool collectDependencyStacks)
        {
            DMVModel = dmvModel;
            m_Database = database;
            m_Options = options;
            m_CollectDependencyStacks = collectDependencyStacks;
        }

        /// <summary>
        /// The model the catalog is read through; a backup set database takes its backup
        /// connection from it.
        /// </summary>
        internal IDmvModel DMVModel { get; }

        public DatabaseSource DatabaseSource => DMVModel.DatabaseSource;

        internal static IDatabaseFactory ForLive(LiveConnectionInstructions connectionDetails, Database database, Options options, ITemporaryFileManager temporaryFileManager, IDmvModelFactory factory)
        {
            return ForLive(connectionDetails, database, options, temporaryFileManager, factory, false);
        }

        private static DatabaseFactory ForLive(LiveConnectionInstructions connectionDetails, Database database, Options options, ITemporaryFileManager temporaryFileManager, IDmvModelFactory factory, bool collectDependencyStacks)
        {
            var model = (factory ?? new DmvModelFactory()).FromLive(connectionDetails, options, database, temporaryFileManager ?? database.TemporaryFileManager);
            return new DatabaseFactory(model, database, options, collectDependencyStacks);
        }

        private static DatabaseFactory ForBackup(string connectionString, Database database, Options options, IDmvModelFactory factory, bool collectDependencyStacks)
        {
            var model = (factory ?? new DmvModelFactory()).FromBackup(connectionString, options, database, database.TemporaryFileManager);
            return new DatabaseFactory(model, database, options, collectDependencyStacks);
        }

        /// <summary>
        /// Registers the whole database from a live server. The last argument asks for the
        /// dependency stacks the dependency viewer shows (the database's DependencyStacks must
        /// have been created).
        /// </summary>
        internal static void RegisterFromLive(Database database, LiveConnectionInstructions connectionDetails, Options options, IDmvModelFactory factory, bool collectDependencyStacks)
        {
            Utils.StoreDatabaseName(database.Metadata, connectionDetails.DatabaseName, connectionDetails.ServerName);
            Register(ForLive(connectionDetails, database, options, null, factory, collectDependencyStacks), options, false);
        }

        internal static void RegisterFromBackup(Database database, string connectionString, Options options, IDmvModelFactory factory, bool collectDependencyStacks)
        {
            Register(ForBackup(connectionString, database, options, factory, collectDependencyStacks), options, false);
        }

        internal static void RegisterFromLiveForDataCompare(Database database, LiveConnectionInstructions connectionDetails, Options options, IDmvModelFactory factory)
        {
            Utils.StoreDatabaseName(database.Metadata, connectionDetails.DatabaseName, connectionDetails.ServerName);
            Register(ForLive(connectionDetails, database, options, null, factory, false), options, true);
        }

        internal static void RegisterFromBackupForDataCompare(Database database, string connectionString, Options options, IDmvModelFactory factory)
        {
            Register(ForBackup(connectionString, database, options, factory, false), options, true);
        }

        /// <summary>
        /// Settles case sensitivity from the database's collation first, because the collections
        /// are created with it.
        /// </summary>
        private static void Register(DatabaseFactory factory, Options options, bool forDataCompare)
        {
            var database = factory.m_Database;
            database.StartNewOperation();
            factory.ReadCaseInformation(factory.DMVModel.CaseCheck());
            if (database.CaseSensitive)
                options = options.Plus(Options.CaseSensitiveObjectDefinition);
            database.SetupPrivateVariables(options);

            var popOptions = DBPopulationOptions.DatabaseCaseSensitivity | DBPopulationOptions.DatabaseCollation;
            if (options.AreAnyEnabled(Options.DecryptPost2kEncryptedObjects))
                popOptions |= DBPopulationOptions.DecryptPost2kEncryptedObjects;
            if (forDataCompare)
            {
                factory.LightWeightPopulate(popOptions | DBPopulationOptions.ForDataCompare);
                database.RegisterForDataCompareInner(factory);
            }
            else
            {
                factory.Populate(popOptions | DBPopulationOptions.IncludeViewColumnDetails);
            }
        }

        /// <summary>
        /// True when the collation of the connection's current database is case sensitive.
        /// </summary>
        internal static bool RetrieveCaseInformation(SqlConnection connection)
        {
            return IsCaseSensitiveCollation(ReadCollation(connection));
        }

        public void PopulateCaseInformationExternal(LiveConnectionInstructions lci)
        {
            using (var connection = lci.ConnectToDatabase(lci.DatabaseName))
            {
                ReadCaseInformation(ReadCollation(connection));
            }
        }

        private static string ReadCollation(IDbConnection connection)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = c_CaseCheckSql;
                return command.ExecuteScalar() as string;
            }
        }

        // A collation is case insensitive when its name holds _CI_ (as a backup's is judged).
        private static bool IsCaseSensitiveCollation(string collation)
        {
            return collation != null && collation.IndexOf("_CI_", StringComparison.OrdinalIgnoreCase) < 0;
        }

        private void ReadCaseInformation(string collation)
        {
            m_Database.CaseSensitive = IsCaseSensitiveCollation(collation);
            m_Database.Collation = collation;
        }

        public void PopulateObjectOwners()
        {
            PopulateUsers();
            PopulateRoles();
            PopulateSchemas();
        }

        public void Populate(DBPopulationOptions popOptions)
        {
            PopulateHeader();
            PopulateObjectOwners();
            PopulateDefaultsAndRules();
            PopulateUserDefinedTypes();
            PopulateXmlSchemaCollections();
            PopulateFullTextCatalogs();
            PopulateTables(popOptions);
            PopulateIndexes();
            PopulateForeignKeys();
            PopulateCheckConstraints();
            PopulateViews(popOptions);
            PopulateTriggers();
            PopulateProcedures();
            PopulateFunctions(popOptions);
            PopulateSynonyms();
            PopulateDdlTriggers();
            PopulateSequences();
            PopulateComments(popOptions);
            if ((popOptions & DBPopulationOptions.ExcludeObjectDependencies) == 0)
                PopulateDependencies();
            m_Database.DependenciesGraph = m_Database.DependenciesBuilder.CreateGraph(m_Database);
        }

        /// <summary>
        /// What comparing data needs: the schemas, the tables and views with their columns and
        /// keys, and the view texts (through the data-compare comment query).
        /// </summary>
        public void LightWeightPopulate(DBPopulationOptions popOptions)
        {
            PopulateHeader();
            PopulateSchemas();
            PopulateTables(popOptions);
            PopulateIndexes();
            PopulateForeignKeys();
            PopulateViews(popOptions);
            PopulateComments(popOptions);
            m_Database.DependenciesGraph = m_Database.DependenciesBuilder.CreateGraph(m_Database);
        }

        private void PopulateHeader()
        {
            m_Database.DatabaseSource = DMVModel.DatabaseSource;
            m_Database.EncryptionGuid = DMVModel.EncryptionGuid;
            if (DMVModel.VersionInformation != null)
                m_Database.SetSqlServerVersionInfo(DMVModel.VersionInformation, m_Options.AreAnyEnabled(Options.UseCompatibilityLevel));
        }

        private bool CaseSensitive => m_Database.CaseSensitive;

        private List<FieldQueryResult> m_FieldResults;

        // The column query serves tables and table-valued functions; it is run once.
        private IEnumerable<FieldQueryResult> FieldResults => m_FieldResults ?? (m_FieldResults = DMVModel.Field().ToList());

        private void PopulateSchemas()
        {
            foreach (var result in DMVModel.Schema())
            {
                var schema = new Schema(result.Name, CaseSensitive, m_Database) { Owner = result.Owner };
                m_Database.Schemas.AddIfNotExists(schema);
            }
        }

        private void PopulateUsers()
        {
            foreach (var result in DMVModel.User())
            {
                var user = new User(result.Name, CaseSensitive)
                {
                    Database = m_Database,
                    UserType = GetUserType(result.Type),
                    LoginName = result.LoginName,
                    DefaultSchema = result.DefaultSchema,
                    Certificate = result.CertificateName,
                    AsymmetricKey = result.AsymmetricKeyName
                };
                m_Database.Users.AddIfNotExists(user);
            }
        }

        // sys.database_principals.type: S SQL user, U Windows user, G Windows group, C mapped to
        // a certificate, K mapped to an asymmetric key.
        private static UserType GetUserType(string type)
        {
            switch (type?.Trim())
            {
                case "U":
                case "G":
                    return UserType.WindowsUser;
                case "C":
                    return UserType.CertificateUser;
                case "K":
                    return UserType.AsymmetricKeyUser;
                default:
                    return UserType.SqlUser;
            }
        }

        private void PopulateRoles()
        {
            foreach (var result in DMVModel.Role())
            {
                var role = new Role(result.Name, CaseSensitive)
                {
                    Database = m_Database,
                    Owner = result.Owner,
                    AppRole = result.IsAppRole,
                    DefaultSchema = result.DefaultSchemaName
                };
                m_Database.Roles.AddIfNotExists(role);
            }
            foreach (var member in DMVModel.Member())
            {
                var role = m_Database.Roles[member.GroupName];
                IOwner owner = (IOwner)m_Database.Users[member.UserName] ?? m_Database.Roles[member.UserName];
                if (role != null && owner != null && !role.Members.ContainsKey(member.UserName))
                    role.Members.Add(owner);
            }
        }

        private void PopulateTables(DBPopulationOptions popOptions)
        {
            foreach (var result in DMVModel.Table())
            {
                if (result.IsSystemObject)
                    continue;
                if (result.IsMemoryOptimized && (popOptions & DBPopulationOptions.ExcludeMemoryOptimizedTables) != 0)
                    continue;
                // A partitioned table has a row per partition; the first makes the table.
                if (m_Database.Tables.GetTableFromID(result.ID) != null)
                    continue;
                var table = new Table(result.SchemaName ?? result.Owner, result.Name, result.ID, CaseSensitive)
                {
                    Database = m_Database,
                    FileGroup = result.FileGroup,
                    FilestreamFileGroup = result.FilestreamFileGroup,
                    FullTextFileGroup = result.FullTextFileGroup,
                    IsMemoryOptimized = result.IsMemoryOptimized,
                    IsNode = result.IsNode,
                    IsEdge = result.IsEdge,
                    CatalogUsedForFullTextIndex = CatalogNamed(result.FullTextCatalogName)
                };
                m_Database.Tables.Add(table);
            }

            // The column query also returns the columns of table-valued functions and table types;
            // those of tables are matched here by the parent's object id.
            foreach (var result in FieldResults)
            {
                var table = m_Database.Tables.GetTableFromID(result.CacheKey);
                if (table == null)
                    continue;
                var field = CreateField(result);
                field.TableOrView = table;
                table.Fields.Add(field);
            }
        }

        /// <summary>
        /// Bound (CREATE DEFAULT and CREATE RULE) objects, with their text; read before the
        /// columns that use them.
        /// </summary>
        private void PopulateDefaultsAndRules()
        {
            foreach (var result in DMVModel.Default())
                m_Database.Defaults.Add(new Default(result.DefaultOwner, result.DefaultName, result.DefaultId, CaseSensitive) { Database = m_Database, Text = result.Text });
            foreach (var result in DMVModel.Rule())
                m_Database.Rules.Add(new Rule(result.RuleOwner, result.RuleName, result.ID, CaseSensitive) { Database = m_Database, Text = result.Text });
        }

        /// <summary>
        /// Alias types and CLR types; table types (which need their table) are not read here.
        /// </summary>
        private void PopulateUserDefinedTypes()
        {
            foreach (var result in DMVModel.Udt())
            {
                if (result.IsTableType)
                    continue;
                var type = new UserDefinedType(result.UDTSchema ?? result.UDTOwner, result.UDTName, CaseSensitive)
                {
                    Database = m_Database,
                    BaseTypeName = result.BaseType,
                    AllowNulls = result.AllowNulls,
                    Length = result.Length,
                    Precision = result.Precision,
                    Scale = result.Scale,
                    SqlType = result.IsAssemblyType ? SqlType.ClrType : GetSqlType(result.BaseType),
                    CLRObject = result.IsAssemblyType,
                    AssemblyClass = result.AssemblyClass,
                    Default = string.IsNullOrEmpty(result.DefaultName) ? null : m_Database.Defaults?[result.DefaultOwner, result.DefaultName],
                    Rule = string.IsNullOrEmpty(result.RuleName) ? null : m_Database.Rules?[result.RuleOwner, result.RuleName]
                };
                m_Database.UserDefinedTypes.Add(type);
            }
        }

        /// <summary>
        /// The relational indexes of tables, one query row per index column (key columns in key
        /// order, then the included ones).
        /// </summary>
        private void PopulateIndexes()
        {
            var rows = DMVModel.Index().Where(r => !r.Xml && !r.Statistics && !r.SpatialIndexType.HasValue);
            foreach (var group in rows.GroupBy(r => new { r.ParentObjectId, r.Indexid }))
            {
                var table = m_Database.Tables.GetTableFromID(group.Key.ParentObjectId);
                var first = group.First();
                if (table == null || table.Indexes.ContainsKey(first.IndexName))
                    continue;
                var index = new RelationalIndex(table, first.IndexName, first.IsSystemNamed, CaseSensitive)
                {
                    Database = m_Database,
                    SysobjectID = first.ObjectID,
                    FileGroupOrPartitionScheme = first.FileGroup,
                    IsDisabled = first.IsDisabled,
                    Clustered = first.Clustered,
                    Unique = first.Unique,
                    PrimaryKey = first.Primary,
                    UniqueConstraint = first.UniqueConstraint,
                    Columnstore = first.Columnstore,
                    Filter = first.FilterDefinition
                };
                foreach (var column in group.OrderBy(c => c.Included).ThenBy(c => c.KeyOrdinal))
                {
                    var field = table.Fields[column.ColumnName];
                    if (field != null && !index.Fields.ContainsKey(column.ColumnName))
                        index.Fields.Add(new Model.IndexField(field) { Included = column.Included, Descending = column.Descending });
                }
                table.Indexes.Add(index);
            }
        }

        /// <summary>
        /// One query row per column pair of a key; the referenced table is found by name, so a
        /// key to a table that was not read keeps no referenced columns.
        /// </summary>
        private void PopulateForeignKeys()
        {
            foreach (var group in DMVModel.ExecuteSqlKey().GroupBy(r => r.ObjectID))
            {
                var first = group.First();
                var table = m_Database.Tables[first.TableOwner, first.TableName];
                if (table == null)
                    continue;
                var key = new ForeignKey(table, first.ConstraintName, first.IsSystemNamed, CaseSensitive)
                {
                    Database = m_Database,
                    SysobjectID = first.ObjectID,
                    ReferencedTable = m_Database.Tables[first.ReferencedTableOwner, first.ReferencedTableName],
                    ReferencedFieldNames = group.Select(r => r.ReferencedFieldName).ToList(),
                    DeleteAction = (ReferentialAction)first.DeleteReferentialAction,
                    UpdateAction = (ReferentialAction)first.UpdateReferentialAction,
                    NoCheck = first.WithNoCheck,
                    Disabled = first.Disabled,
                    NotForReplication = first.IsNotForReplication
                };
                key.Fields = group.Select(r => table.Fields[r.FieldName]).Where(f => f != null).ToList();
                if (key.ReferencedTable != null)
                    key.ReferencedFields = key.ReferencedFieldNames.Select(n => key.ReferencedTable.Fields[n]).Where(f => f != null).ToList();
                table.ForeignKeys.Add(key);
                m_Database.ForeignKeys.Add(key);
            }
        }

        /// <summary>
        /// A column-level check constraint names its column; a table-level one has none.
        /// </summary>
        private void PopulateCheckConstraints()
        {
            foreach (var result in DMVModel.Constraint())
            {
                var table = m_Database.Tables[result.TableOwner, result.TableName];
                if (table == null)
                    continue;
                var constraint = new CheckConstraint(result.ConstraintName, result.IsSystemNamed, CaseSensitive)
                {
                    Table = table,
                    SysobjectID = result.SysobjectID,
                    Text = result.Text,
                    NoCheck = result.NoCheck,
                    Disabled = result.Disabled,
                    NotForReplication = result.NotForReplication
                };
                var field = string.IsNullOrEmpty(result.ColumnName) ? null : table.Fields[result.ColumnName];
                if (field != null)
                    constraint.Fields.Add(field);
                table.CheckConstraints.Add(constraint);
            }
        }

        private Field CreateField(FieldQueryResult result)
        {
            var field = new Field(result.ColumnName)
            {
                Database = m_Database,
                ColumnID = result.ColumnID,
                AllowNulls = result.AllowNulls,
                Identity = result.Identity,
                NotForReplication = result.NotForReplication,
                Computed = result.IsComputed,
                Persisted = result.IsPersisted,
                RowGUIDCol = result.IsRowGuidCol,
                Sparse = result.Sparse,
                Filestream = result.Filestream,
                ColumnSet = result.ColumnSet,
                IsIncludedInFullTextIndex = result.FullTextIndexed,
                FullTextTypeColumn = result.FullTextTypeColumn,
                XmlDocument = result.XMLDocument,
                Hidden = result.IsHidden
            };
            SetType(field, result.TypeName, result.BaseTypeName, result.TypeSchemaName, result.Length, result.Precision, result.Scale);
            if (result.Collation != null)
                field.Collation = result.Collation;
            if (result.ComputedText != null)
                field.ComputedText = result.ComputedText;
            if (result.FullTextLanguage.HasValue)
                field.FullTextLanguage = result.FullTextLanguage.Value;
            if (result.Identity)
            {
                field.IdentitySeed = result.IdentitySeed;
                field.IdentityCurrent = result.IdentityCurrent;
                field.IdentityIncrement = result.IdentityIncrement ?? 0;
            }
            if (!string.IsNullOrEmpty(result.XMLCollection))
                field.XmlSchemaCollection = m_Database.XmlSchemaCollections?[result.XMLCollectionSchemaName, result.XMLCollection];
            if (result.IsBoundDefault && !string.IsNullOrEmpty(result.DefaultName))
                field.Default = m_Database.Defaults?[result.DefaultSchemaName, result.DefaultName];
            if (!string.IsNullOrEmpty(result.RuleName))
                field.Rule = m_Database.Rules?[result.RuleSchemaName, result.RuleName];
            if (!string.IsNullOrEmpty(result.DRIDefaultName))
            {
                field.DRIDefault = result.DRIDefaultName;
                field.DRIDefaultIsSystemNamed = result.IsSystemNamed;
            }
            return field;
        }

        private static void SetType(Field field, string typeName, string baseTypeName, string typeSchemaName, int length, int precision, int scale)
        {
            field.TypeName = typeName;
            field.TypeSchemaName = typeSchemaName;
            field.SqlType = GetSqlType(baseTypeName ?? typeName);
            field.SqlTypeInfo.DefinedSize = length;
            field.SqlTypeInfo.Precision = precision;
            field.SqlTypeInfo.Scale = scale;
        }

        /// <summary>
        /// The built-in type names (sys.types) by the kind they are; an alias type is known by its
        /// base type, and a name not listed (a CLR type) is <see cref="Engine.SqlType.ClrType"/>.
        /// </summary>
        private static readonly Dictionary<string, SqlType> s_SqlTypes = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase)
        {
            { "bigint", SqlType.Integer64 }, { "binary", SqlType.Binary }, { "bit", SqlType.Boolean },
            { "char", SqlType.Char }, { "date", SqlType.Date }, { "datetime", SqlType.DateTime },
            { "datetime2", SqlType.DateTime2 }, { "datetimeoffset", SqlType.DateTimeOffset },
            { "decimal", SqlType.Decimal }, { "float", SqlType.Float }, { "image", SqlType.Image },
            { "int", SqlType.Integer32 }, { "money", SqlType.Money }, { "nchar", SqlType.NChar },
            { "ntext", SqlType.NText }, { "numeric", SqlType.Numeric }, { "nvarchar", SqlType.NVarchar },
            { "real", SqlType.Real }, { "smalldatetime", SqlType.SmallDatetime }, { "smallint", SqlType.Integer16 },
            { "smallmoney", SqlType.SmallMoney }, { "sql_variant", SqlType.Variant }, { "sysname", SqlType.NVarchar },
            { "text", SqlType.Text }, { "time", SqlType.Time }, { "timestamp", SqlType.Timestamp },
            { "tinyint", SqlType.Byte }, { "uniqueidentifier", SqlType.Guid }, { "varbinary", SqlType.Varbinary },
            { "varchar", SqlType.Varchar }, { "xml", SqlType.Xml }
        };

        private static SqlType GetSqlType(string typeName)
        {
            SqlType sqlType;
            return typeName != null && s_SqlTypes.TryGetValue(typeName, out sqlType) ? sqlType : SqlType.ClrType;
        }

        private void PopulateViews(DBPopulationOptions popOptions)
        {
            var views = new Dictionary<int, View>();
            foreach (var result in DMVModel.View())
            {
                if (result.IsSystemObject)
                    continue;
                var view = new View(result.ViewSchema ?? result.ViewOwner, result.ViewName, result.ID, CaseSensitive)
                {
                    Database = m_Database,
                    AnsiNullsOn = result.AnsiNulls,
                    QuotedIdentifierOn = result.QuotedIdentifier,
                    Encrypted = result.Encrypted,
                    SchemaBound = result.SchemaBound,
                    LastModified = result.LastModified,
                    FullTextFileGroup = result.FullTextFileGroup,
                    CatalogUsedForFullTextIndex = CatalogNamed(result.FullTextCatalogName)
                };
                // The definition is kept in the comments under the view's own id.
                view.TextID = view.SysobjectID;
                m_Database.Views.Add(view);
                views[view.SysobjectID] = view;
            }

            var columns = (popOptions & DBPopulationOptions.IncludeViewColumnDetails) != 0 ? DMVModel.ViewColumnWithDetails() : DMVModel.ViewColumn();
            foreach (var result in columns)
            {
                View view;
                if (!views.TryGetValue(result.ParentObjectId, out view))
                    continue;
                var field = new Field(result.ColumnName)
                {
                    Database = m_Database,
                    TableOrView = view,
                    ColumnID = result.ColumnID,
                    AllowNulls = result.AllowNulls,
                    Identity = result.Identity,
                    NotForReplication = result.NotForReplication,
                    Computed = result.IsComputed,
                    RowGUIDCol = result.IsRowGuidCol,
                    IsIncludedInFullTextIndex = result.FullTextIndexed,
                    FullTextLanguage = result.FullTextLanguage,
                    FullTextTypeColumn = result.FullTextTypeColumn
                };
                SetType(field, result.TypeName, result.BaseTypeName, result.TypeSchemaName, result.Length, result.Precision, result.Scale);
                if (result.Collation != null)
                    field.Collation = result.Collation;
                view.Fields.Add(field);
            }
        }

        /// <summary>
        /// DML triggers, on the table or view they belong to (read before them); the text is kept
        /// under the trigger's id.
        /// </summary>
        private void PopulateTriggers()
        {
            foreach (var result in DMVModel.Trigger())
            {
                ViewTableSuperClass parent = m_Database.Tables.GetTableFromID(result.ParentID);
                if (parent == null)
                    parent = m_Database.Views.FirstOrDefault(v => v.SysobjectID == result.ParentID);
                if (parent == null)
                    continue;
                var trigger = new Trigger(parent, result.SchemaName ?? result.TriggerOwner, result.TriggerName, result.ID, CaseSensitive)
                {
                    Database = m_Database,
                    TextID = result.ID,
                    AnsiNullsOn = result.AnsiNullsOn,
                    QuotedIdentifierOn = result.QuotedIdentifierOn,
                    Encrypted = result.Encrypted,
                    IsDisabled = result.IsDisabled,
                    Delete = result.IsDeleteTrigger,
                    CLRObject = !string.IsNullOrEmpty(result.AssemblyMethod)
                };
                parent.Triggers.Add(trigger);
                m_Database.Triggers.Add(trigger);
            }
        }

        private void PopulateProcedures()
        {
            foreach (var result in DMVModel.Procedure())
            {
                if (result.IsSystemObject)
                    continue;
                var procedure = new StoredProcedure(result.SchemaName ?? result.ProcedureOwner, result.ProcedureName, result.ID, CaseSensitive)
                {
                    Database = m_Database,
                    TextID = result.ID,
                    AnsiNullsOn = result.IsAnsiNulls,
                    QuotedIdentifierOn = result.IsQuotedIdentifier,
                    Encrypted = result.Encrypted,
                    NativelyCompiled = result.IsNativelyCompiled,
                    CLRObject = !string.IsNullOrEmpty(result.AssemblyMethod),
                    AssemblyFromDeserialization = result.Assembly,
                    AssemblyClass = result.AssemblyClass,
                    AssemblyMethod = result.AssemblyMethod,
                    ExecuteAsFromScripts = result.ExecuteAs,
                    LastModified = result.LastModified
                };
                m_Database.StoredProcedures.Add(procedure);
            }
        }

        private void PopulateFunctions(DBPopulationOptions popOptions)
        {
            var functions = new Dictionary<int, Function>();
            foreach (var result in DMVModel.Function())
            {
                if (result.SystemObject)
                    continue;
                var function = new Function(result.SchemaName ?? result.FunctionOwner, result.FunctionName, result.ID, CaseSensitive)
                {
                    Database = m_Database,
                    TextID = result.ID,
                    AnsiNullsOn = result.AnsiNulls,
                    QuotedIdentifierOn = result.QuotedIdentifier,
                    Encrypted = result.Encrypted,
                    SchemaBound = result.SchemaBound,
                    NativelyCompiled = result.IsNativelyCompiled,
                    CLRObject = !string.IsNullOrEmpty(result.AssemblyMethod),
                    AssemblyFromDeserialization = result.Assembly,
                    AssemblyClass = result.AssemblyClass,
                    AssemblyMethod = result.AssemblyMethod,
                    ExecuteAsFromScripts = result.ExecuteAs,
                    FunctionType = result.InlineFunction ? FunctionType.Inline
                        : result.TableFunction ? FunctionType.Table
                        : result.ScalarFunction ? FunctionType.Scalar
                        : FunctionType.Unknown,
                    LastModified = result.LastModified
                };
                if (function.FunctionType == FunctionType.Inline || function.FunctionType == FunctionType.Table)
                    function.ReturnFields = new Fields(CaseSensitive);
                m_Database.Functions.Add(function);
                functions[function.SysobjectID] = function;
            }

            // The columns a table-valued function returns come with the table columns.
            foreach (var result in FieldResults)
            {
                Function function;
                if (!functions.TryGetValue(result.CacheKey, out function) || function.ReturnFields == null)
                    continue;
                var field = CreateField(result);
                field.Function = function;
                function.ReturnFields.Add(field);
            }
        }

        private void PopulateSynonyms()
        {
            foreach (var result in DMVModel.Synonym())
            {
                var synonym = new Synonym(CaseSensitive)
                {
                    Database = m_Database,
                    Name = result.Name,
                    Owner = result.Owner,
                    SysobjectID = result.ID,
                    ReferencedName = result.BaseObjectName
                };
                m_Database.Synonyms.Add(synonym);
            }
        }

        /// <summary>
        /// The collections, with their schema documents kept in the database's XML schema store
        /// under the collection's id.
        /// </summary>
        private void PopulateXmlSchemaCollections()
        {
            foreach (var result in DMVModel.XmlCollection())
            {
                var collection = new XmlSchemaCollection(CaseSensitive)
                {
                    Database = m_Database,
                    Name = result.Name,
                    Owner = result.SchemaName ?? result.Owner,
                    ID = result.ObjectId
                };
                m_Database.XMLSchemaData.StoreBlob(result.ObjectId, result.Document);
                m_Database.XmlSchemaCollections.Add(collection);
            }
        }

        private void PopulateFullTextCatalogs()
        {
            foreach (var result in DMVModel.Catalog())
            {
                var catalog = new FullTextCatalog(result.Name, CaseSensitive)
                {
                    Database = m_Database,
                    Owner = result.Owner,
                    IsDefault = result.IsDefault,
                    IsAccentSensitive = result.IsAccentSensitive,
                    FileGroup = result.DataSpace,
                    Path = result.Path
                };
                m_Database.FullTextCatalogs.Add(catalog);
            }
        }

        private FullTextCatalog CatalogNamed(string name)
        {
            return string.IsNullOrEmpty(name) ? null : m_Database.FullTextCatalogs?[name];
        }

        private void PopulateSequences()
        {
            foreach (var result in DMVModel.Sequence())
            {
                var sequence = new Sequence(CaseSensitive)
                {
                    Database = m_Database,
                    Name = result.Name,
                    Owner = result.Owner,
                    Authorization = result.Authorization,
                    SysobjectID = result.SysobjectID,
                    TypeName = result.TypeName,
                    TypeSchemaName = result.TypeSchemaName,
                    Precision = result.Precision,
                    Scale = result.Scale,
                    Start = result.Start,
                    Increment = result.Increment,
                    MinValue = result.MinValue,
                    MaxValue = result.MaxValue,
                    IsCycling = result.IsCycling,
                    IsCached = result.IsCached,
                    CacheSize = result.CacheSize,
                    CurrentValue = result.CurrentValue,
                    IsExhausted = result.IsExhausted
                };
                m_Database.Sequences.Add(sequence);
            }
        }

        /// <summary>
        /// Database-level DDL triggers; their text is kept under the trigger's id.
        /// </summary>
        private void PopulateDdlTriggers()
        {
            foreach (var result in DMVModel.DdlTrigger())
            {
                var trigger = new DdlTrigger(CaseSensitive)
                {
                    Database = m_Database,
                    Name = result.DdlTriggerName,
                    ID = result.TriggerID,
                    TextID = result.TriggerID,
                    IsDisabled = result.IsDisabled,
                    InsteadOf = result.InsteadOf,
                    AnsiNullsOn = result.AnsiNulls,
                    QuotedIdentifierOn = result.QuotedIdentifier,
                    Encrypted = result.Encrypted,
                    CLRObject = !string.IsNullOrEmpty(result.AssemblyMethod),
                    AssemblyNameFromDeserialization = result.Assembly,
                    AssemblyClass = result.AssemblyClass,
                    AssemblyMethod = result.AssemblyMethod,
                    ExecuteAsFromScripts = result.ExecuteAs
                };
                m_Database.DdlTriggers.Add(trigger);
            }
        }

        /// <summary>
        /// The module texts (sys.sql_modules), stored under the object's id; a numbered
        /// procedure's later numbers are not stored.
        /// </summary>
        private void PopulateComments(DBPopulationOptions popOptions)
        {
            bool decrypt = (popOptions & DBPopulationOptions.DecryptPost2kEncryptedObjects) != 0;
            var comments = (popOptions & DBPopulationOptions.ForDataCompare) != 0 ? DMVModel.CommentForDataCompare(decrypt) : DMVModel.Comment(decrypt);
            foreach (var group in comments.Where(c => c.Number <= 1 && c.Text != null).GroupBy(c => c.ID))
            {
                m_Database.Comments.StoreBlob(group.Key, string.Concat(group.Select(c => c.Text)));
            }
        }

        /// <summary>
        /// The dependencies SQL Server records between objects (sys.sql_expression_dependencies);
        /// for the dependency viewer also the names each object refers to.
        /// </summary>
        private void PopulateDependencies()
        {
            if (!DMVModel.CanReadExpressionDependencies)
                return;
            foreach (var result in DMVModel.Dependency())
            {
                if (result.ReferencedId != 0)
                    m_Database.DependenciesBuilder.Add(result.ReferencingId, result.ReferencedId);
                if (m_CollectDependencyStacks && m_Database.DependencyStacks != null)
                {
                    Stack<string[]> stack;
                    if (!m_Database.DependencyStacks.TryGetValue(result.ReferencingId, out stack))
                    {
                        stack = new Stack<string[]>();
                        m_Database.DependencyStacks.Add(result.ReferencingId, stack);
                    }
                    stack.Push(new[] { result.ReferencedEntityName, result.ReferencedSchemaName, result.ReferencedDatabaseName, result.ReferencedServerName });
                }
            }
        }
    }
}
