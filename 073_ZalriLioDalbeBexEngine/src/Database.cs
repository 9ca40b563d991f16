/*
 * Holds the object collections that make up one SQL Server database schema, and fills them from a
 * live connection, a backup connection string, a script folder or a binary snapshot, or writes
 * them out to a snapshot or a folder. Snapshot loading reads the members in a fixed order, where
 * the snapshot version decides which members are present, and then runs a patch-up pass that
 * relinks objects across collections. One cancellation token source is shared by every long
 * operation, and progress is reported through the Status handler. Cloning round-trips the database
 * through a temporary snapshot file. A mappings clone shares blob stores with its original, so
 * Dispose must know which stores it owns.
 */
namespace ZalriLio.DalbeBex.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data.SqlClient;
    using System.IO;
    using System.Threading;
    using ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder;
    using ZalriLio.DalbeBex.Engine.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using ZalriLio.Legacy.ProgressTasks;
    using ZalriLio.Shared.SQL.Server;
    using ZalriLio.DalbeBex.Engine;
    using ZalriLio.DalbeBex.Engine.DatabaseCollaborators;
    using ZalriLio.DalbeBex.Engine.Migrations;
    using ZalriLio.DalbeBex.Engine.Model;
    using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.DatabaseFromFolderPopulator;
    using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Meta;
    using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;
    using ZalriLio.DalbeBex.Engine.Model.Dependencies;
    using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
    using ZalriLio.DalbeBex.Engine.Registration.ModelFactory;
    using ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot;
    using ZalriLio.DalbeBex.Engine.ReadFromFolder;
    using ZalriLio.DalbeBex.Engine.ReadFromFolder.Cache;
    using ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject;
    using ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser;
    using ZalriLio.DalbeBex.Engine.Registration;
    using ZalriLio.DalbeBex.Engine.SmartAssembly;
    using ZalriLio.DalbeBex.Engine.Utilities;

    /// <summary>
    /// Represents the schema of a Database (e.g. <see cref="Database.Tables"/>)
    ///
    /// Other properties on Database which relate to Database metadata can be found in <see cref="DatabaseCollaborators.DatabaseMetadata"/> and <see cref="DatabaseCollaborators.BuildingThisDatabase"/>
    /// </summary>
    public class Database : ObjectCollections, IDatabase, ICancellable, ICloneable, IVersionedDatabase, ICancellationStatus, IDatabaseObjects, IDisposable, IComparableDatabase
    {
        /// <summary>
        /// Replaced by a copy of the source's metadata when this database is produced by Clone, so
        /// metadata read from the temporary snapshot does not survive there.
        /// </summary>
        public IMetadata Metadata { get; private set; } = new Metadata();

        /// <summary>
        /// Used to create temporary files during the lifetime of this database, so that they can be cleaned up when the database is disposed.
        /// </summary>
        internal TemporaryFileManager TemporaryFileManager { get; } = new TemporaryFileManager();

        /// <summary>
        /// Starts as the unknown version and is changed only through SetSqlServerVersionInfo, which
        /// also recomputes SupportedFeatures so the two stay in step.
        /// </summary>
        public SqlVersion SqlServerVersionInfo { get; private set; } = WellKnownSqlVersions.Unknown;

        /// <summary>
        /// The features that a database may "choose" to support, either because of compatibility level or because a feature has become obsolete
        /// but is still supported if you use a low enough compatibility level.
        /// </summary>
        public IFeatureChecker SupportedFeatures { get; internal set; } = new CompatibilityChecker(WellKnownSqlVersions.Unknown, useCompatibilityLevel: false).Features;

        /// <summary>
        /// This is used to identify whether a program's settings match the settings used to register a database.
        ///
        /// We used to use hashcodes, but because those are not guaranteed "forever", and an old database persisted to disc might be used after an upgrade we
        /// can't be guaranteed that GetHashCode will still return the value.
        /// </summary>
        internal Guid EncryptionGuid { get; set; } = Guid.Empty;

        /// <summary>
        /// Loaded from the snapshot, or taken from the original for a mappings clone; the private
        /// constructor builds DependenciesGraph from it straight after the collections are set up.
        /// </summary>
        public DependenciesBuilder DependenciesBuilder { get; protected internal set; } = new DependenciesBuilder();
        /// <summary>
        /// Kept apart from the main builder; ExpandClrAssemblyDependencies turns it into
        /// ClrAssemblyDependenciesGraph.
        /// </summary>
        public DependenciesBuilder ClrAssemblyDependenciesBuilder { get; protected set; } = new DependenciesBuilder();

        /// <summary>
        /// Shared by every operation on this database; StartNewOperation swaps it for a fresh one
        /// once it has been cancelled, because a cancelled source cannot be reset.
        /// </summary>
        private CancellationTokenSource m_CancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Starts with all three parts null, so the property never returns null even if no source
        /// control details were ever loaded.
        /// </summary>
        private SourceControlInfo m_SourceControlInfo = new SourceControlInfo(null, null, null);

        #region Private Variables

        /// <summary>
        /// Stored as a clone through the DbInfo setter, but InitializeDatabaseProperties assigns
        /// the caller's instance directly.
        /// </summary>
        private ScriptDatabaseInformation m_DbInfo;
        /// <summary>
        /// Empty targets made by CreateEmptyTarget; they are disposed together with this database.
        /// </summary>
        private List<Database> m_SecondaryDatabases;
        /// <summary>
        /// True only for a database loaded as a mappings clone, whose assembly and XML schema
        /// stores belong to the original.
        /// </summary>
        private bool m_IsMappedCopy;

        #endregion

        public Database()
        {
        }

        /// <summary>
        /// Options are validated before anything reads them, so case sensitivity and the
        /// collections created by SetupPrivateVariables follow the validated values; the dependency
        /// graph is then built over these empty collections.
        /// </summary>
        private Database(Options options)
            : this()
        {
            options = options.GetValidatedOptions();
            SetupPrivateVariables(options);
            DependenciesGraph = this.DependenciesBuilder.CreateGraph(this);
        }

        /// <summary>
        /// Fake out database creation so that database objects are in a good state to test.
        /// </summary>
        internal void InitializeFieldsForTests()
        {
            // Every collection is created case-insensitive, so objects added in tests are matched
            // without regard to case.
            Tables = new Tables(false);
            Views = new Views(false);
            UserDefinedTypes = new UserDefinedTypes(false);
            ForeignKeys = new ForeignKeys(false);
            Roles = new Roles(false);
            ExtendedProperties = new ExtendedProperties(false);
            StoredProcedures = new StoredProcedures(false);
            Functions = new Functions(false);
            Users = new Users(false);
            Rules = new Rules(false);
            Defaults = new Defaults(false);
            Assemblies = new ClrAssemblies(false);
            Contracts = new Contracts(false);
            DdlTriggers = new DdlTriggers(false);
            EventNotifications = new EventNotifications(false);
            MessageTypes = new MessageTypes(false);
            PartitionFunctions = new PartitionFunctions(false);
            PartitionSchemes = new PartitionSchemes(false);
            Queues = new Queues(false);
            Routes = new Routes(false);
            Schemas = new Schemas(false);
            ServiceBindings = new ServiceBindings(false);
            XmlSchemaCollections = new XmlSchemaCollections(false);
            FullTextCatalogs = new FullTextCatalogs(false);
            Triggers = new Triggers(false);
            Synonyms = new Synonyms(false);
            Services = new Services(false);
            Certificates = new Certificates(false);
            SymmetricKeys = new SymmetricKeys(false);
            AsymmetricKeys = new AsymmetricKeys(false);
            FullTextStoplists = new FullTextStoplists(false);
            Sequences = new Sequences(false);
            SearchPropertyLists = new SearchPropertyLists(false);
            SecurityPolicies = new DatabaseObjectCollection<SecurityPolicy>(false);
        }

        /// <summary>
        /// We should move away from things using this and make them work against this <c>Database</c>, unless there is special need to know
        /// some remote database.
        /// </summary>
        [Obsolete("Use Metadata.GetMetadata<DatabaseName> and <ServerName> and construct your own ConnectionProperties instead")]
        public ConnectionProperties ConnectionProperties
        {
            get
            {
                // Either name may be absent from the metadata; each missing part becomes an empty
                // string in the returned properties, so this getter does not return null parts.
                var dbName = this.GetMetadata<DatabaseName>();
                var serverName = this.GetMetadata<ServerName>();

                return new
                    ConnectionProperties(serverName?.Name ?? "", dbName?.Name ?? "");
            }
        }


        /// <summary>
        /// Taken from the major part of the server build, unlike MajorVersion below, which comes
        /// from the compatibility level.
        /// </summary>
        public SQLVersion ServerMajorVersion => (SQLVersion)SqlServerVersionInfo.Build.Major;

        internal Version ServerVersionNumber => SqlServerVersionInfo.Build;

        /// <summary>
        /// Major version, e.g. SQL Server 2005 or SQL Server 2008.
        /// The 8 and 9 enumerations are made up 'fake' version as they are not intended to be used for identifying build features,
        /// only database features.
        /// </summary>
        /// <remarks>
        /// This should only be used for determining SQL features, and not for build-specific stuff, because SCC supports "newer" databases which (e.g.)
        /// support features that didn't exist in Kilimanjaro.
        /// </remarks>
        public SQLVersion MajorVersion
        {
            get
            {
                // The compatibility level is divided by ten, so a level of 130 gives 13 and a
                // level of 100 gives 10; snapshot loading multiplies the stored value by ten, so
                // the two round-trip.
                return (SQLVersion) (SqlServerVersionInfo.CompatibilityLevel/10);
            }
        }

        public void SetSqlServerVersionInfo(SqlVersion versionInfo, bool useCompatibilityLevel)
        {
            // A null version is stored as the unknown version, so later reads of the build,
            // compatibility level or Azure flag need no null checks.
            this.SqlServerVersionInfo = versionInfo ?? WellKnownSqlVersions.Unknown;
            // If the checker produces no feature set for this version, the feature set for the
            // unknown version, without compatibility level, is used instead, so SupportedFeatures
            // is not left null here.
            SupportedFeatures = (new CompatibilityChecker(SqlServerVersionInfo, useCompatibilityLevel)).Features ?? (new CompatibilityChecker(WellKnownSqlVersions.Unknown, false)).Features;
        }

        public bool IsAzure => SqlServerVersionInfo.IsAzure;

        /// <summary>
        /// Where the ScriptFolder database was registered from (if it was). This is null if the database was registered elsewhere.
        /// </summary>
        public string ScriptFolderPath { get; set; }

        public ScriptDatabaseInformation DbInfo
        {
            // Returns the stored clone, not the instance that was passed to the setter.
            get { return m_DbInfo; }
            set
            {
                // A null value is ignored, so the previously stored information is kept rather
                // than cleared; any other value is cloned before it is stored.
                if (value != null)
                {
                    m_DbInfo = value.Clone();
                }
            }
        }

        public ReadOnlyCollection<ParserMessage> ParserMessages { get; internal set; }

        public DatabaseSource DatabaseSource { get; set; }

        public bool CaseSensitive { get; internal set; }

        public string Collation { get; internal set; }

        public bool FullTextEnabled { get; internal set; }

        public bool RemoteDataArchiveEnabled { get; internal set; }

        internal bool HasMemoryOptimizedObject
        {
            get
            {
                // Tables are checked first, then natively compiled procedures, then table types;
                // the first match ends the search.
                var tables = this.Tables;
                if (tables != null)
                {
                    if (tables.Any(x => x.IsMemoryOptimized))
                        return true;
                }

                var procedures = this.StoredProcedures;
                if (procedures != null)
                {
                    if (procedures.Any(x => x.NativelyCompiled))
                        return true;
                }

                var userDefinedTypes = this.UserDefinedTypes;
                // When the user-defined types collection exists, its answer is final, so a
                // database with no memory-optimized tables, procedures or table types returns
                // false here.
                if (userDefinedTypes != null)
                    return userDefinedTypes.Any(x => x.TypeTable != null && x.TypeTable.IsMemoryOptimized);

                return false;
            }
        }

        /// <summary>
        /// Derived from the same check, so any memory-optimized object counts as needing the file
        /// group.
        /// </summary>
        internal bool HasMemoryOptimizedFileGroup => this.HasMemoryOptimizedObject;

        public ISOCCompareLocationProvider SOCCompareLocationProvider { get; set; }
        public SourceControlInfo SourceControlInfo
        {
            get => m_SourceControlInfo;
            set
            {
                // Assigning null fails here; the snapshot loader writes the backing field directly
                // and so bypasses this check.
                Aver.NotNull(value, $"{nameof(SourceControlInfo)} is not nullable.");
                m_SourceControlInfo = value;
            }
        }

        public DependenciesGraph DependenciesGraph { get; protected internal set; }

        /// <summary>
        /// Null until ExpandClrAssemblyDependencies runs, which snapshot loading does as its last
        /// step.
        /// </summary>
        public DependenciesGraph ClrAssemblyDependenciesGraph { get; protected set; }

        /// <summary>
        /// The graphs in the form the older deployment code reads them; null until a graph is built.
        /// </summary>
        public Dependencies Dependencies => DependenciesGraph == null ? null : new Dependencies(DependenciesGraph);

        /// <summary>
        /// A new wrapper is built on each read, so two reads give two distinct objects over the
        /// same graph.
        /// </summary>
        public Dependencies ClrAssemblyDependencies => ClrAssemblyDependenciesGraph == null ? null : new Dependencies(ClrAssemblyDependenciesGraph);

        internal void ExpandClrAssemblyDependencies()
        {
            // Rebuilds the graph from the current builder each time it is called, replacing any
            // earlier graph.
            ClrAssemblyDependenciesGraph = this.ClrAssemblyDependenciesBuilder.CreateGraph(this);
        }

        /// <summary>
        /// Null unless RegisterForDependencyViewer has run, which creates the dictionary before the
        /// live registration starts.
        /// </summary>
        internal Dictionary<int, Stack<string[]>> DependencyStacks { get; private set; }

        public Dictionary<int, Stack<string[]>> GetDependencyStacks()
        {
            return DependencyStacks;
        }

        /// <summary>
        /// Serializes the database to disk in binary form.
        /// </summary>
        /// <param name="fileName">Name of file</param>
        public void SaveToDisk(string fileName)
        {
            // Writes through the same snapshot writer that Clone uses, but with the flags for a
            // normal, non-mappings file.
            DatabaseFromSnapshot.SaveToDisk(this, fileName, true, false);
        }

        public void SaveToStream(Stream stream)
        {
            // Written at snapshot version 13.33, the highest version that LoadFromStream accepts.
            DatabaseFromSnapshot.SaveToStream(this, stream, true, false, 13.33f);
        }

        public void SaveToFolder(string folderName, Options? optionsParam = null, ScriptDatabaseInformation readOnlyDbInfo = null, IFileNameGenerator generator = null)
        {
            // Defaults to no options, not the default option set that the registration methods
            // use.
            Options o = optionsParam ?? Options.None;

            if (readOnlyDbInfo == null)
            {
                // A blank information object is used when none is given, and it is then completed
                // from this database's own settings.
                readOnlyDbInfo = new ScriptDatabaseInformation();
            }

            // The information written beside the scripts is built from the caller's object plus
            // this database's settings, and the same result drives the scripter, so scripts and
            // metadata agree.
            var dbinfo = readOnlyDbInfo.WithInfoFromSourceDatabase(this);
            var scripter = new DalbeBexDatabaseScripter(o, generator, dbinfo);
            // The folder is made first: one that is not there reads as no database at all (not even
            // the objects every database holds), and they would be written to it.
            var dbFolder = Directory.CreateDirectory(folderName);
            scripter.DeployToFolder(this, dbFolder);
            // Written after the objects are deployed, into the same folder.
            dbinfo.WriteDbInfoWithLogging(dbFolder);
        }

        public void LoadFromDisk(string fileName, Options? options = null)
        {
            LoadFromDisk(fileName, null, options);
        }

        private void LoadFromDisk(string fileName, Database original, Options? options)
        {
            FileStream f = null;
            try
            {
                // Opened read-only; the finally block closes the file whether loading succeeds or
                // throws.
                f = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                LoadFromStream(f, original, options);
            }
            finally
            {
                f?.Close();
            }
        }

        public void LoadFromStream(Stream f, Options? options = null)
        {
            LoadFromStream(f, null, options);
        }

        private static T LoadMember<T>(NullableBinaryReader reader, Converter<NullableBinaryReader, T> load)
        {
            // Only snapshots of version 13.32 or later can mark a member as missing, with the char
            // 0xFFFF; for older ones the loader is always called, so a stray 0xFFFF in an old file
            // is read as data.
            if (reader.Version >= 13.32f && reader.PeekChar() == 0xFFFF)
            {
                // nothing for this member.
                reader.ReadChar();
                // The marker has already been consumed, so the next member is read from the right
                // position; for collection types the result is null, which later code treats as an
                // absent collection.
                return default(T);
            }

            return load(reader);
        }

        private void LoadFromStream(Stream f, Database original, Options? options)
        {
            // Reported before anything is read, so a listener sees the load start even if the
            // header is rejected.
            this.OnStatus(new StatusEventArgs("Loading from snapshot file", 0));
            this.DatabaseSource = DatabaseSource.Snapshot;

            // With options, the reader is told whether object definitions are case-sensitive;
            // without them it uses its own default.
            NullableBinaryReader reader = options.HasValue ? new NullableBinaryReader(f, options.Value.AreAllEnabled(Options.CaseSensitiveObjectDefinition)) : new NullableBinaryReader(f);

            try
            {
                // A plain snapshot must start with "DALBEBEX". A mappings clone, where original
                // is non-null, must start with "DALBEBEXMAPPINGS". Any other pairing is rejected
                // before anything else is read.
                string header = reader.ReadString();
                // backups made from the mappings database have a different header so that those files can be loaded by the mappings editor.
                if ((original == null && header != "DALBEBEX") || (original != null && header != "DALBEBEXMAPPINGS"))
                {
                    throw new InvalidSnapshotFileException("The file is not a valid SQL Compare snapshot", InvalidSnapshotType.InvalidFile);
                }

                long totalPosition = 0;
                int progress = 0;

                // Fifteen steps make up the whole load, so each call adds about 6.7 percent: the
                // first reports 6 (100 × 1 / 15), the second 13, and the fifteenth 100. Each call
                // also checks for cancellation.
                AddPercentage(15, ref totalPosition, ref progress);
                // Every later read depends on this version. It is stored on the reader so that
                // LoadMember can check for the missing-member marker. Snapshots newer than 13.33,
                // the version SaveToStream writes, are refused instead of being misread.
                float snapshotVersion = reader.ReadSingle();
                // Must be set before the first LoadMember call, because LoadMember reads the
                // version from the reader to decide whether to look for the missing-member marker.
                reader.Version = snapshotVersion;
                if (snapshotVersion > 13.33f)
                    throw new UnsupportedSnapshotException("The database snapshot was saved by a newer version of SQL Compare");

                // This flag is set only for mapping clones, which share the XML schema and assembly
                // blob stores with the original. Dispose relies on it to leave those stores alone.
                m_IsMappedCopy = original != null;

                // The value is read and discarded; the read keeps later reads aligned with the
                // file layout.
                reader.ReadDouble();
                // From version 12.34 the two names are plain strings; older snapshots hold a
                // serialized connection properties object in their place.
                if (snapshotVersion >= 12.34f)
                {
                    var databaseName = reader.ReadString();
                    var serverName = reader.ReadString();
                    Utils.StoreDatabaseName(Metadata, databaseName, serverName);
                }
                else
                {
                    var connectionProperties = LoadMember(reader, r => ZalriLio.DalbeBex.Engine.ConnectionProperties.FromSnapshot(r));
                    Utils.StoreDatabaseName(Metadata, connectionProperties.DatabaseName, connectionProperties.ServerName);
                }

                int compatibilityLevel;
                Version buildVersion = new Version();
                bool isAzure = false;

                // Snapshots before version 4 hold no version block, so they get the earliest known
                // compatibility level and an empty build version.
                if (snapshotVersion >= 4)
                {
                    // The stored value is a tenth of the compatibility level, so a stored 13
                    // becomes 130.
                    compatibilityLevel = reader.ReadInt32() * 10;
                    if (snapshotVersion >= 9)
                    {
                        isAzure = Convert.ToBoolean(reader.ReadInt32());
                    }
                    // The engine edition is read only to move past it; nothing keeps it.
                    reader.ReadInt32(); //EngineEdition
                    if (snapshotVersion >= 7.3f)
                    {

                        string versionString = reader.ReadString();
                        // A null version string leaves the build at 0.0 rather than failing to
                        // parse.
                        if (versionString != null)
                        {
                            buildVersion = new Version(versionString);
                        }
                    }
                    else
                    {
                        // Snapshots from 4 up to 7.3 store no build string, so the earliest known
                        // build stands in for it.
                        buildVersion = WellKnownSqlVersions.Earliest.Build;
                    }
                }
                else
                {
                    compatibilityLevel = WellKnownSqlVersions.Earliest.CompatibilityLevel;
                }
                // Compatibility level governs the feature set only when options were passed and
                // include UseCompatibilityLevel; loading without options never uses it.
                bool useCompatibilityLevel = (options.HasValue && options.GetValueOrDefault().AreAnyEnabled(Options.UseCompatibilityLevel));
                this.SetSqlServerVersionInfo(new SqlVersion(isAzure, buildVersion, compatibilityLevel, false), useCompatibilityLevel);

                if (snapshotVersion >= 9.5) // Included in snapshots saved by v10.0 or later.
                {
                    bool haveSourceControlVersion = reader.ReadBoolean();
                    string sourceControlVersion = null;
                    if (haveSourceControlVersion)
                    {
                        // Before 12.3 the source control version was stored as a 64-bit number,
                        // and it is turned into text so both layouts give the same string type.
                        if (snapshotVersion < 12.3f)
                        {
                            sourceControlVersion = reader.ReadInt64().ToString();
                        }
                        else
                        {
                            sourceControlVersion = reader.ReadString();
                        }
                    }
                    // Both identifiers are read whether or not a location provider is set, since
                    // the members that follow depend on the stream position.
                    var scriptsFolderIdentifier = reader.ReadString();
                    var migrationsFolderIdentifier = reader.ReadString();

                    // Source control details are only rebuilt when a provider exists and the
                    // snapshot holds at least one piece of source control data; otherwise the
                    // current info stays in place.
                    if (SOCCompareLocationProvider != null &&
                        (haveSourceControlVersion || scriptsFolderIdentifier != null || migrationsFolderIdentifier != null))
                    {
                        // Both locations must resolve; if either lookup fails, no partial info is
                        // stored.
                        if (SOCCompareLocationProvider.TryGetScriptsFolderLocation(scriptsFolderIdentifier, out ScriptsFolderLocation scriptsLocation) &&
                            SOCCompareLocationProvider.TryGetMigrationsV1FolderLocation(migrationsFolderIdentifier, out MigrationsV1FolderLocation migrationsV1Location))
                        {
                            m_SourceControlInfo = new SourceControlInfo(sourceControlVersion, scriptsLocation, migrationsV1Location);
                        }
                    }
                }

                // The loader instance is kept because PatchUpAfterDeserialization needs it to
                // relink the tables it read.
                var tables = new TablesFromSnapshot();
                this.Tables = LoadMember(reader, r => tables.FromSnapshot(r));
                AddPercentage(15, ref totalPosition, ref progress);

                this.Functions = LoadMember(reader, (Converter<NullableBinaryReader, Functions>)(r => new Functions(r)));
                AddPercentage(15, ref totalPosition, ref progress);
               
                this.Defaults = LoadMember(reader, (Converter<NullableBinaryReader, Defaults>)(r => new Defaults(r)));
                AddPercentage(15, ref totalPosition, ref progress);
               
                this.Rules = LoadMember(reader, (Converter<NullableBinaryReader, Rules>)(r => new Rules(r)));
                AddPercentage(15, ref totalPosition, ref progress);
               
                this.Users = LoadMember(reader, (Converter<NullableBinaryReader, Users>)(r => new Users(r)));
                AddPercentage(15, ref totalPosition, ref progress);
               
                this.Roles = LoadMember(reader, (Converter<NullableBinaryReader, Roles>)(r => new Roles(r)));
                AddPercentage(15, ref totalPosition, ref progress);
               
                this.UserDefinedTypes = LoadMember(reader, (Converter<NullableBinaryReader, UserDefinedTypes>) (r => new UserDefinedTypes(r)));
                AddPercentage(15, ref totalPosition, ref progress);

                this.Views = LoadMember(reader, (Converter<NullableBinaryReader, Views>)(r => new Views(r)));
                AddPercentage(15, ref totalPosition, ref progress);
               
                this.StoredProcedures = LoadMember(reader, (Converter<NullableBinaryReader, StoredProcedures>)(r => new StoredProcedures(r)));
                AddPercentage(15, ref totalPosition, ref progress);

                // A mappings clone takes the original's builder and reads nothing from the stream
                // here, so the snapshot is read as holding no builder at this position.
                this.DependenciesBuilder = original != null ? original.DependenciesBuilder : LoadMember(reader, (Converter<NullableBinaryReader, DependenciesBuilder>) (r => new DependenciesBuilder(r)));
                AddPercentage(15, ref totalPosition, ref progress);

                this.ExtendedProperties = LoadMember(reader, (Converter<NullableBinaryReader, ExtendedProperties>)(r => new ExtendedProperties(r)));
                AddPercentage(15, ref totalPosition, ref progress);
               
                // Read directly, not through LoadMember, so these flags have no missing-member
                // marker.
                this.FullTextEnabled = reader.ReadBoolean();
                if (snapshotVersion >= 11.35f)
                    this.RemoteDataArchiveEnabled = reader.ReadBoolean();
                this.FullTextCatalogs = LoadMember(reader, (Converter<NullableBinaryReader, FullTextCatalogs>)(r => new FullTextCatalogs(r)));
                AddPercentage(15, ref totalPosition, ref progress);

                // Read before the foreign keys collection is made, which needs the case setting;
                // that collection is later refilled from the tables during patch-up.
                this.CaseSensitive = reader.ReadCaseSensitivityBoolean();

                // A mappings clone wraps the original's comment store instead of reading one, so
                // the clone's store can be disposed on its own.
                this.m_Comments = original != null ? new MappedBlobStore(original.m_Comments) : LoadMember(reader, (Converter<NullableBinaryReader, SerializableBlobStore>) (r => new SerializableBlobStore(r)));
                AddPercentage(15, ref totalPosition, ref progress);

                this.ForeignKeys = new ForeignKeys(this.CaseSensitive);

                // Every collection from assemblies onward is present only in snapshots of version
                // 4 or later; older files get empty collections in the else branch.
                if (snapshotVersion >= 4)
                {
                    // For a mappings clone these two stores are the original's own objects, which
                    // is why Dispose skips them when m_IsMappedCopy is set.
                    this.m_AssemblyData = original != null ? original.m_AssemblyData : LoadMember(reader, (Converter<NullableBinaryReader, SerializableBlobStore>) (r => new SerializableBlobStore(r)));
                    this.m_XMLSchemaData = original != null ? original.m_XMLSchemaData : LoadMember(reader, (Converter<NullableBinaryReader, SerializableBlobStore>) (r => new SerializableBlobStore(r)));
                    this.Assemblies = LoadMember(reader, (Converter<NullableBinaryReader, ClrAssemblies>)(r => new ClrAssemblies(r)));

                    // temporary fix, since this may not be in the snapshot
                    if (snapshotVersion >= 5.1)
                    {
                        this.ClrAssemblyDependenciesBuilder = LoadMember(reader, (Converter<NullableBinaryReader, DependenciesBuilder>) (r => new DependenciesBuilder(r)));
                    }
                    else
                    {
                        this.ClrAssemblyDependenciesBuilder = new DependenciesBuilder();
                    }

                    this.Synonyms = LoadMember(reader, (Converter<NullableBinaryReader, Synonyms>)(r => new Synonyms(r)));
                    this.XmlSchemaCollections = LoadMember(reader, (Converter<NullableBinaryReader, XmlSchemaCollections>)(r => new XmlSchemaCollections(r)));
                    this.MessageTypes = LoadMember(reader, (Converter<NullableBinaryReader, MessageTypes>)(r => new MessageTypes(r)));
                    this.Contracts = LoadMember(reader, (Converter<NullableBinaryReader, Contracts>)(r => new Contracts(r)));
                    this.Queues = LoadMember(reader, (Converter<NullableBinaryReader, Queues>)(r => new Queues(r)));
                    this.Services = LoadMember(reader, (Converter<NullableBinaryReader, Services>)(r => new Services(r)));
                    this.Routes = LoadMember(reader, (Converter<NullableBinaryReader, Routes>)(r => new Routes(r)));
                    this.EventNotifications = LoadMember(reader, (Converter<NullableBinaryReader, EventNotifications>)(r => new EventNotifications(r))); 
                    this.PartitionFunctions = LoadMember(reader, (Converter<NullableBinaryReader, PartitionFunctions>)(r => new PartitionFunctions(r)));
                    this.PartitionSchemes = LoadMember(reader, (Converter<NullableBinaryReader, PartitionSchemes>)(r => new PartitionSchemes(r)));
                    this.Schemas = LoadMember(reader, (Converter<NullableBinaryReader, Schemas>)(r => new Schemas(r)));
                    this.Triggers = LoadMember(reader, (Converter<NullableBinaryReader, Triggers>)(r => new Triggers(r)));
                    this.DdlTriggers = LoadMember(reader, (Converter<NullableBinaryReader, DdlTriggers>)(r => new DdlTriggers(r)));
                    this.ServiceBindings = LoadMember(reader, (Converter<NullableBinaryReader, ServiceBindings>)(r => new ServiceBindings(r)));
                    this.Certificates = LoadMember(reader, (Converter<NullableBinaryReader, Certificates>)(r => new Certificates(r)));
                    this.SymmetricKeys = LoadMember(reader, (Converter<NullableBinaryReader, SymmetricKeys>)(r => new SymmetricKeys(r)));
                    this.AsymmetricKeys = LoadMember(reader, (Converter<NullableBinaryReader, AsymmetricKeys>)(r => new AsymmetricKeys(r)));
                    // Stoplists are present from 7.2; sequences and search property lists are
                    // present from 10.2; any collection a snapshot predates is created empty
                    // instead.
                    if (snapshotVersion >= 7.2)
                    {
                        this.FullTextStoplists = LoadMember(reader, (Converter<NullableBinaryReader, FullTextStoplists>)(r => new FullTextStoplists(r)));
                        if (snapshotVersion >= 10.2)
                        {
                            this.Sequences = LoadMember(reader, (Converter<NullableBinaryReader, Sequences>) (r => new Sequences(r)));
                            this.SearchPropertyLists = LoadMember(reader, (Converter<NullableBinaryReader, SearchPropertyLists>) (r => new SearchPropertyLists(r)));
                        }
                        else
                        {
                            this.SetupPrivateVariables2012AndLater(this.CaseSensitive);
                        }
                    }
                    else
                    {
                        // Only stoplists, sequences and search property lists are missing in this
                        // range, since the 2005 setup creates just the stoplist collection.
                        this.SetupPrivateVariables2005AndLater(this.CaseSensitive);
                        this.SetupPrivateVariables2012AndLater(this.CaseSensitive);
                    }

                }
                else
                {
                    // None of the collections from schemas onward exist in these snapshots, so all
                    // of them are created empty with the loaded case setting.
                    this.SetupPrivateVariables2000AndLater(this.CaseSensitive);
                    this.SetupPrivateVariables2005AndLater(this.CaseSensitive);
                    this.SetupPrivateVariables2012AndLater(this.CaseSensitive);
                }

                // Security policies are present from 11.3 and are read without LoadMember, so they
                // cannot be marked missing.
                if (snapshotVersion >= 11.3)
                {
                    SecurityPolicies = SecurityPoliciesFromSnapshot.FromSnapshot(reader);
                }
                else
                {
                    this.SetupPrivateVariables2016Andlater(this.CaseSensitive);
                }

                // LoadMember can return null for the CLR builder when the snapshot marks it
                // missing; a fresh builder prevents ExpandClrAssemblyDependencies from working on
                // null.
                if (ClrAssemblyDependenciesBuilder == null)
                {
                    ClrAssemblyDependenciesBuilder = new DependenciesBuilder();
                }

                // Relinking happens after every collection is loaded, because objects refer to
                // objects in collections that are read later in the file.
                PatchUpAfterDeserialization(original != null, tables);

                AddPercentage(15, ref totalPosition, ref progress);

                // Run after patch-up so that the dependency fix-ups see fully linked objects.
                DependenciesPostProcessing.SanitizeDatabaseDependencyRelated(this, true);

                ExpandClrAssemblyDependencies();
            }
            finally
            {
                // Reached on success and on every failure, including a rejected header or
                // cancellation from AddPercentage.
                reader.Close();
            }
        }

        /// <summary>
        /// Make sure that this DB has correct internal pointers, despite being deserialized as a load of separate things
        /// </summary>
        private void PatchUpAfterDeserialization(bool mappingClone, TablesFromSnapshot tables)
        {
            ((IPatchUpAfterDeserialization)this.ExtendedProperties)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.Defaults)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.Users)?.PatchUpAfterDeserialization(this);

            // Roles get two passes in a row; the second runs once every role has its first pass.
            if (this.Roles != null)
            {
                ((IPatchUpAfterDeserialization)this.Roles).PatchUpAfterDeserialization(this);
                this.Roles.PatchUpAfterDeserialization2(this);
            }

            ((IPatchUpAfterDeserialization)this.Schemas)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.Rules)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.Assemblies)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.StoredProcedures)?.PatchUpAfterDeserialization(this);

            ((IPatchUpAfterDeserialization)this.XmlSchemaCollections)?.PatchUpAfterDeserialization(this);

            // Tables are relinked through the loader that read them, not through the collection,
            // and only when the table collection was actually loaded.
            if (this.Tables != null)
                tables.PatchUpAfterDeserialization(this);

            ((IPatchUpAfterDeserialization)this.Functions)?.PatchUpAfterDeserialization(this);

            ((IPatchUpAfterDeserialization)this.Views)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.FullTextCatalogs)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.UserDefinedTypes)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.MessageTypes)?.PatchUpAfterDeserialization(this);

            ((IPatchUpAfterDeserialization)this.Contracts)?.PatchUpAfterDeserialization(this);
            // Message types need contracts relinked first, so this second step waits until after
            // the contracts pass.
            this.MessageTypes?.PatchUpAfterDeserializationAfterContracts(this);
            ((IPatchUpAfterDeserialization)this.Queues)?.PatchUpAfterDeserialization(this);

            ((IPatchUpAfterDeserialization)this.Synonyms)?.PatchUpAfterDeserialization(this);

            ((IPatchUpAfterDeserialization)this.Services)?.PatchUpAfterDeserialization(this);
            // The second contract pass waits for services, so contracts and services can refer to
            // each other after loading.
            this.Contracts?.PatchUpAfterDeserialization2(this);

            ((IPatchUpAfterDeserialization)this.Routes)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.EventNotifications)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.DdlTriggers)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.PartitionFunctions)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.PartitionSchemes)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.ServiceBindings)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.Certificates)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.SymmetricKeys)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.AsymmetricKeys)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.Sequences)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.SearchPropertyLists)?.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)this.FullTextStoplists)?.PatchUpAfterDeserialization(this);

            // The second table pass runs after every other collection has had its first pass, so
            // tables can link to functions, types, schemas and the rest.
            if (this.Tables != null)
                tables.PatchUpAfterDeserialization2(this);

            // Each view, procedure, function and XML schema collection gets its own second pass; a
            // null collection is skipped.
            this.Views?.Do(obj => obj.PatchUpAfterDeserialization2(this));
            this.StoredProcedures?.Do(obj => obj.PatchUpAfterDeserialization2(this));
            this.Functions?.Do(obj => obj.PatchUpAfterDeserialization2(this));
            this.XmlSchemaCollections?.Do(obj => obj.PatchUpAfterDeserialization2(this));

            // now that the tables have been created, we need to was though them again and populate the ForeignKeys table
            if (this.Tables != null)
            {
                // The foreign keys collection is rebuilt from scratch, so keys are taken only from
                // the relinked tables; with no tables, the empty collection from loading stays.
                this.ForeignKeys = new ForeignKeys(this.CaseSensitive);
                foreach (Table t in Tables)
                {
                    foreach (ForeignKey fk in t.ForeignKeys)
                    {
                        ForeignKeys.Add(fk);
                    }
                }
                // Run once after all keys are added, so each key's columns are parsed against
                // fully linked tables.
                this.ForeignKeys.ParseFields();
            }

            if (SecurityPolicies != null)
            {
                foreach (var securityPolicy in SecurityPolicies)
                {
                    // Policies are relinked last, after tables, views and functions, which they
                    // may refer to.
                    SecurityPolicyFromSnapshot.PatchUpAfterDeserialization(securityPolicy, this);
                }
            }
        }

        /// <summary>
        /// Register the database using a live connection.
        /// </summary>
        /// <param name="connectionProperties">the database connection</param>
        /// <param name="optionsParam">any options</param>
        public void Register(ConnectionProperties connectionProperties, Options? optionsParam = null, IDmvModelFactory factory = null)
        {
            // Default options apply when none are given, unlike SaveToFolder, which defaults to
            // none.
            Options options = optionsParam ?? Options.Default;

            // A connection string with this prefix is registered from a backup instead of a live
            // server; either way the time taken is stored in the metadata.
            if (IsBackupConnectionString(connectionProperties.ConnectionString))
            {
                var timeToRun = Utils.GetTimeToRun(() => DatabaseFactory.RegisterFromBackup(this, connectionProperties.ConnectionString, options, factory, false));
                Utils.StoreRegistrationTime(this.Metadata, timeToRun);
            }
            else
            {
                // Converted to live instructions and sent to the other overload, which does the
                // timing itself.
                Register(connectionProperties.ToLiveConnectionInstructions(), options, factory);
            }
        }

        /// <summary>
        /// Register the database using a live connection.
        /// </summary>
        /// <param name="connectionDetails">the database connection</param>
        /// <param name="optionsParam">any options</param>
        public void Register(LiveConnectionInstructions connectionDetails, Options? optionsParam, IDmvModelFactory factory = null)
        {
            var options = optionsParam ?? Options.Default;
            var timeToRun = Utils.GetTimeToRun(() => DatabaseFactory.RegisterFromLive(this, connectionDetails, options, factory, false));
            Utils.StoreRegistrationTime(this.Metadata, timeToRun);
        }

        //Create a flag for not capture backup connection nullreferenceException
        [DoNotCaptureVariables]
        private static bool IsBackupConnectionString(string connectionString)
        {
            // The prefix test is case-sensitive and must match at the start of the string.
            return connectionString.StartsWith("C_T_B:");
        }

        /// <summary>
        /// Register the database using the scripts in a folder
        /// </summary>
        /// <param name="path">top folder of the scripts</param>
        /// <param name="dbinfo">Database meta-data</param>
        public CacheResult Register(string path, ScriptDatabaseInformation dbinfo = null, Options? optionsParam = null, IEnumerable<string> filesToUse = null, IReadFromFolderCache cache = null, IDatabaseFromFolderPopulator databasePopulator = null)
        {
            // Both the population and the cancellation reset fall inside the timed block, so the
            // stored registration time covers them.
            Options options = optionsParam ?? Options.Default;

            var result = Utils.GetTimeToRun(() =>
            {
                var info = new ScriptRegistrationInformation(this, dbinfo, options, filesToUse);

                // A caller-supplied populator replaces the default one, and then the cache
                // argument is not used here.
                var populator = databasePopulator ?? new DatabaseFromFolderPopulator(info, cache);

                // Reset the cancellation token, as folder registrations use Cancel
                // to pause before continuing an operation.
                this.StartNewOperation();
                // The token is read after the reset, so a cancel request from an earlier operation
                // does not stop this population.
                return populator.Populate(path, m_CancellationTokenSource.Token);
            });
            Utils.StoreRegistrationTime(this.Metadata, result.Duration);

            // The populator's cache outcome is returned; the elapsed time goes only into the
            // metadata.
            return result.Result;
        }

        internal void InitializeDatabaseFromFolder(string path, ScriptDatabaseInformation dbinfo, Options options)
        {
            // Properties are set before the collections, but SetupPrivateVariables sets
            // CaseSensitive again from the same options, so the two agree.
            this.InitializeDatabaseProperties(path, dbinfo, options);
            this.SetupPrivateVariables(options);
        }

        private void InitializeDatabaseProperties(string path, ScriptDatabaseInformation dbinfo, Options options)
        {
            this.CaseSensitive = options.AreAllEnabled(Options.CaseSensitiveObjectDefinition);
            // The caller's instance is stored directly, without the clone the DbInfo setter would
            // make.
            this.m_DbInfo = dbinfo;

            this.DatabaseSource = DatabaseSource.ScriptFolder;
            Version compatibilityLevel = dbinfo.ServerVersionNumber;
            bool useCompatibilityLevel = options.AreAnyEnabled(Options.UseCompatibilityLevel);
            // Without a version number in the folder information, the latest known version is
            // assumed; otherwise the stored database version is multiplied by ten to give the
            // compatibility level, so 13 becomes 130.
            SetSqlServerVersionInfo(
                compatibilityLevel != null
                    ? new SqlVersion(dbinfo.IsAzure, compatibilityLevel, (int)dbinfo.SQLServerDBVersion * 10, false)
                    : WellKnownSqlVersions.Latest, useCompatibilityLevel);
            
            this.ScriptFolderPath = path;
            this.Collation = dbinfo.DefaultCollation;
            // The folder's last path segment is taken as the database name, so a path ending in
            // "Sales" names the database "Sales"; no server name is stored.
            Utils.StoreDatabaseName(Metadata, Path.GetFileName(path), null);
        }

        /// <summary>
        /// Extract metadata from files stored in the folder, if they have not been set already.
        /// </summary>
        public void PopulateFromMetadataFiles(DirectoryInfo scriptFolderPath)
        {
            // Session settings are applied before the project file in the folder is checked.
            this.OverrideSessionSetsFromDbInfo();
            this.OverrideAssemblyMetadataFromDataToolsProject(scriptFolderPath);
        }

        private void OverrideAssemblyMetadataFromDataToolsProject(DirectoryInfo scriptFolderPath)
        {
            if (DataToolsProject.TryLoadFromFolder(scriptFolderPath, out DataToolsProject dataToolsProject))
            {
                dataToolsProject.ClrFiles.Any();
            }
        }

        private void OverrideSessionSetsFromDbInfo()
        {
            // Needs folder information to be present; when that information does not ask for
            // overriding, every object keeps the session settings it already had.
            if (!this.m_DbInfo.ShouldOverrideSessionSets)
            {
                return;
            }

            var databaseWideAnsiNulls = this.m_DbInfo.AnsiNulls;
            var databaseWideQuotedIdentifier = this.m_DbInfo.QuotedIdentifier;
            var databaseObjectProperties = this.m_DbInfo.DatabaseObjectProperties;

            foreach (var sessionsSetObject in this.ISessionSetObjects)
            {
                // Each object starts from the database-wide values, and only values present in its
                // own entry replace them. With ANSI_NULLS on database-wide and an entry that sets
                // only ANSI_NULLS off, the object gets ANSI_NULLS off and the database-wide
                // QUOTED_IDENTIFIER.
                bool ansiN = databaseWideAnsiNulls;
                bool quotedIdentifier = databaseWideQuotedIdentifier;

                // Entries are found by the object's fully qualified name; an object with no entry
                // gets both database-wide values.
                if (databaseObjectProperties.TryGetValue(sessionsSetObject.FullyQualifiedName, out DatabaseObjectProperty properties))
                {
                    if (properties.AnsiNulls.HasValue)
                    {
                        ansiN = properties.AnsiNulls.Value;
                    }

                    if (properties.QuotedIdentifier.HasValue)
                    {
                        quotedIdentifier = properties.QuotedIdentifier.Value;
                    }
                }

                sessionsSetObject.AnsiNullsOn = ansiN;
                sessionsSetObject.QuotedIdentifierOn = quotedIdentifier;
            }
        }

        /// <summary>
        /// Registers the database using a live connection, with only sufficient information
        /// extracted to drive the SQL Compare test data generation engine
        /// </summary>
        /// <param name="connectionProperties">The live server connection properties.</param>
        /// <param name="optionsParam">Any optional settings.</param>
        public void RegisterForDataCompare(ConnectionProperties connectionProperties, Options? optionsParam = null)
        {
            Options options = optionsParam ?? Options.Default;

            // The cancellation reset happens only when the caller passed no options, so a caller
            // that passes options keeps a cancel request that is already pending.
            if (!optionsParam.HasValue)
                this.StartNewOperation();

            if (IsBackupConnectionString(connectionProperties.ConnectionString))
            {
                var timeToRun = Utils.GetTimeToRun(() => DatabaseFactory.RegisterFromBackupForDataCompare(this, connectionProperties.ConnectionString, options, null));
                Utils.StoreRegistrationTime(this.Metadata, timeToRun);
            }
            else
            {
                // The live overload below does not reset cancellation itself.
                RegisterForDataCompare(connectionProperties.ToLiveConnectionInstructions(), options);
            }
        }

        /// <summary>
        /// Registers the database using a live connection, with only sufficient information
        /// extracted to drive the SQL Compare test data generation engine
        /// </summary>
        /// <param name="connectionDetails">The live server connection details.</param>
        /// <param name="optionsParam">Any optional settings.</param>
        public void RegisterForDataCompare(LiveConnectionInstructions connectionDetails, Options? optionsParam = null, IDmvModelFactory factory = null)
        {
            Options options = optionsParam ?? Options.Default;
            var timeToRun = Utils.GetTimeToRun(() =>
                                               DatabaseFactory.RegisterFromLiveForDataCompare(this, connectionDetails, options, factory));

            Utils.StoreRegistrationTime(this.Metadata, timeToRun);
        }

        /// <summary>
        /// Subclasses which add another registration type will implement their registration in this function.
        /// </summary>
        protected internal virtual void RegisterForDataCompareInner(IDatabaseFactory dbFactory)
        {
        }

        public void RegisterForDependencyViewer(ConnectionProperties connectionProperties, Options? optionsParam)
        {
            Options options = optionsParam ?? Options.Default;

            // A new dictionary is made for each call, so stacks from an earlier dependency
            // registration are dropped; GetDependencyStacks returns this instance.
            this.DependencyStacks = new Dictionary<int, Stack<string[]>>();
            var timeToRun = Utils.GetTimeToRun(() => DatabaseFactory.RegisterFromLive(this, connectionProperties.ToLiveConnectionInstructions(), options, new DmvModelFactory(), true));
            Utils.StoreRegistrationTime(this.Metadata, timeToRun);
        }

        public void RegisterGetObjectOwners(ConnectionProperties connectionProperties, Options? optionsParam)
        {
            var options = optionsParam ?? Options.Default;

            // The reset comes before the factory is made, so an earlier cancel does not stop the
            // owner lookup.
            this.StartNewOperation();
            var liveConnectionInstructions = connectionProperties.ToLiveConnectionInstructions();
            Utils.StoreDatabaseName(Metadata, liveConnectionInstructions.DatabaseName, liveConnectionInstructions.ServerName);

            bool caseSensitive = options.AreAllEnabled(Options.CaseSensitiveObjectDefinition);
            this.CaseSensitive = caseSensitive;
            // Only users, roles and schemas are recreated; every other collection keeps what it
            // held before this call.
            this.Users = new Users(caseSensitive);
            this.Roles = new Roles(caseSensitive);
            this.Schemas = new Schemas(caseSensitive);
            var factory = DatabaseFactory.ForLive(liveConnectionInstructions, this, options, null, new DmvModelFactory());
            factory.PopulateObjectOwners();
        }

        public void RegisterForRefactoring(ConnectionProperties connectionProperties, Options? optionsParam)
        {
            var options = optionsParam ?? Options.Default;

            this.StartNewOperation();
            var liveConnectionInstructions = connectionProperties.ToLiveConnectionInstructions();
            Utils.StoreDatabaseName(Metadata, liveConnectionInstructions.DatabaseName, liveConnectionInstructions.ServerName);

            var factory = DatabaseFactory.ForLive(liveConnectionInstructions, this, options, null, new DmvModelFactory());
            // Case information is fetched from the server first, because it decides the options
            // used to build the collections below.
            factory.PopulateCaseInformationExternal(liveConnectionInstructions);
            if (CaseSensitive)
            {
                // A case-sensitive server forces case-sensitive object definitions even if the
                // caller's options did not ask for them.
                options = options.Plus(Options.CaseSensitiveObjectDefinition);
            }

            // Assembly files are always excluded; decryption is added only when the caller's
            // options enable it.
            var dbPopulationOptions = DBPopulationOptions.ExcludeAssemlyFiles;
            if (options.AreAnyEnabled(Options.DecryptPost2kEncryptedObjects))
            {
                dbPopulationOptions |= DBPopulationOptions.DecryptPost2kEncryptedObjects;
            }

            // Collections are created after the case setting is known and before population fills
            // them.
            SetupPrivateVariables(options);
            factory.Populate(dbPopulationOptions);
        }

        internal void SetupPrivateVariables(Options options)
        {
            // Every collection is recreated, so calling this discards all objects held before.
            bool caseSensitive = options.AreAllEnabled(Options.CaseSensitiveObjectDefinition);
            this.CaseSensitive = caseSensitive;
            this.Tables = new Tables(caseSensitive);
            this.Functions = new Functions(caseSensitive);
            this.ForeignKeys = new ForeignKeys(caseSensitive);
            this.Defaults = new Defaults(caseSensitive);
            this.Rules = new Rules(caseSensitive);
            this.Users = new Users(caseSensitive);
            this.Roles = new Roles(caseSensitive);
            this.UserDefinedTypes = new UserDefinedTypes(caseSensitive);
            this.Views = new Views(caseSensitive);
            this.Triggers = new Triggers(caseSensitive);
            this.StoredProcedures = new StoredProcedures(caseSensitive);
            this.FullTextCatalogs = new FullTextCatalogs(caseSensitive);
            this.FullTextStoplists = new FullTextStoplists(caseSensitive);
            this.ExtendedProperties = new ExtendedProperties(caseSensitive);

            // The version-grouped helpers follow, so the full set of collections exists after this
            // call.
            this.SetupPrivateVariables2000AndLater(caseSensitive);
            this.SetupPrivateVariables2005AndLater(caseSensitive);
            this.SetupPrivateVariables2012AndLater(caseSensitive);
            this.SetupPrivateVariables2016Andlater(caseSensitive);
        }

        /// <summary>
        /// Creates every collection that snapshots older than version 4 do not store.
        /// </summary>
        private void SetupPrivateVariables2000AndLater(bool caseSensitive)
        {
            this.Schemas = new Schemas(caseSensitive);
            this.DdlTriggers = new DdlTriggers(caseSensitive);
            this.Assemblies = new ClrAssemblies(caseSensitive);
            this.MessageTypes = new MessageTypes(caseSensitive);
            this.Synonyms = new Synonyms(caseSensitive);
            this.XmlSchemaCollections = new XmlSchemaCollections(caseSensitive);
            this.Contracts = new Contracts(caseSensitive);
            this.Queues = new Queues(caseSensitive);
            this.Services = new Services(caseSensitive);
            this.Routes = new Routes(caseSensitive);
            this.EventNotifications = new EventNotifications(caseSensitive);
            this.PartitionFunctions = new PartitionFunctions(caseSensitive);
            this.PartitionSchemes = new PartitionSchemes(caseSensitive);
            this.ServiceBindings = new ServiceBindings(caseSensitive);
            this.Certificates = new Certificates(caseSensitive);
            this.AsymmetricKeys = new AsymmetricKeys(caseSensitive);
            this.SymmetricKeys = new SymmetricKeys(caseSensitive);
        }

        private void SetupPrivateVariables2005AndLater(bool caseSensitive)
        {
            this.FullTextStoplists = new FullTextStoplists(caseSensitive);
        }

        private void SetupPrivateVariables2012AndLater(bool caseSensitive)
        {
            this.Sequences = new Sequences(caseSensitive);
            this.SearchPropertyLists = new SearchPropertyLists(caseSensitive);
        }

        private void SetupPrivateVariables2016Andlater(bool caseSensitive)
        {
            this.SecurityPolicies = new DatabaseObjectCollection<SecurityPolicy>(caseSensitive);
        }

        /// <summary>
        /// Creates a new empty database
        /// </summary>
        public Database CreateEmptyTarget(bool caseSensitive = false)
        {
            // Creation is timed and the time is stored in this database's metadata, not in the new
            // one's.
            var result = Utils.GetTimeToRun(() =>
            {
                var options = Options.Default.SetOptions(Options.CaseSensitiveObjectDefinition, caseSensitive);
                // The private constructor builds empty collections with the requested case setting
                // and a dependency graph over them.
                var database = new Database(options);
                // The new target takes this database's version, so comparisons see both sides at
                // the same SQL Server version.
                database.SetSqlServerVersionInfo(this.SqlServerVersionInfo, options.AreAnyEnabled(Options.UseCompatibilityLevel));
                // The feature set just computed is replaced with this database's own, falling back
                // to the unknown version's features if this one has none.
                database.SupportedFeatures = this.SupportedFeatures ?? (new CompatibilityChecker(WellKnownSqlVersions.Unknown, false)).Features;
                
                if (m_SecondaryDatabases == null)
                    m_SecondaryDatabases = new List<Database>();
                // Kept so that disposing this database also disposes the empty target.
                m_SecondaryDatabases.Add(database);

                return database;
            });

            Utils.StoreRegistrationTime(this.Metadata, result.Duration);
            return result.Result;
        }

        public Differences CompareWith(Database targetDatabase, Options? optionsParam = null, DalbeBexOwnerMappings ownerMappings = null, DalbeBexTableMappings tableMappings = null)
        {
            // A null target becomes an empty database, so the comparison shows every object in
            // this one as new.
            if (targetDatabase == null)
                targetDatabase = CreateEmptyTarget();

            Options options = optionsParam ?? Options.Default;
            // Given table mappings are used as they are, along with whatever owner mappings were
            // passed; only when both are absent are owner mappings built from the two databases,
            // using the case and auto column mapping options.
            if (tableMappings == null)
            {
                if (ownerMappings == null)
                {
                    ownerMappings = new DalbeBexOwnerMappings(options.AreAllEnabled(Options.CaseSensitiveObjectDefinition), !options.AreAllEnabled(Options.NoAutoColumnMapping));
                    ownerMappings.CreateMappings(this, targetDatabase);
                }
                // Table mappings then come from the owner mappings, whether those were passed in
                // or built above.
                tableMappings = ownerMappings.TableMappings;
            }
            return DatabaseComparison.CompareDatabases(this, targetDatabase, options, ownerMappings, tableMappings);
        }

        ICollection<IDatabaseObject> IDatabase.GetObjectCollectionByType(ObjectType type)
        {
            // Callers through the interface get a read-only view and cannot change the collection.
            return GetObjectCollectionByType(type).AsReadOnly();
        }

        public StatusEventHandler Status { get; set; }

        #region ICancellable Members

        public virtual void CancelOperation()
        {
            // Only signals the token; work sees it through the token it was handed, or through
            // AddPercentage, which checks Cancel.
            this.m_CancellationTokenSource.Cancel();
        }

        public bool Cancel
        {
            get { return this.m_CancellationTokenSource.IsCancellationRequested; }
            set
            {
                // Setting false does not undo a cancel; it replaces the cancelled token source
                // with a new one.
                if (value)
                {
                    this.CancelOperation();
                }
                else
                {
                    this.StartNewOperation();
                }
            }
        }

        /// <remarks>
        /// Take care to synchronize this with the CancellationTokenSource instantiation in RegisterFromFolder(...) as it will
        /// not be created via the constructor path.
        /// </remarks>
        internal void StartNewOperation()
        {
            // A source that was never cancelled is kept, so tokens already handed out stay tied to
            // the current source.
            if (this.m_CancellationTokenSource.IsCancellationRequested)
            {
                this.m_CancellationTokenSource.Dispose();
                this.m_CancellationTokenSource = new CancellationTokenSource();
            }
        }

        #endregion

        /// <summary>
        /// Handler to be called to fire the <see cref="Status"/> event.
        /// </summary>
        /// <param name="e"> Arguments for the event. </param>
        protected internal void OnStatus(StatusEventArgs e)
        {
            // Handlers are started asynchronously with the delegate as state for the completion
            // callback, so slow listeners do not hold up loading.
            if (this.Status != null)
                this.Status.BeginInvoke(this, e, new AsyncCallback(Utils.EndStatusEventHandlerInvoke), this.Status);
        }

        /// <summary>
        /// Adds one step and reports the new whole percentage only when it differs from the last
        /// one sent; a totalCount of zero or less disables reporting. Throws
        /// OperationCanceledException once cancellation is requested.
        /// </summary>
        internal void AddPercentage(long totalCount, ref long currentPosition, ref int percentage)
        {
            currentPosition++;
            if (this.Cancel)
                throw new OperationCanceledException();
            if (totalCount > 0)
            {
                int count = (int)(100 * currentPosition / totalCount);
                if (count != percentage)
                {
                    // Capped at 100, so callers that make more calls than totalCount never report
                    // more than 100.
                    if (count > 100)
                        count = 100;
                    this.OnStatus(new StatusEventArgs(count));
                    percentage = count;
                }
            }
        }
        #region IDisposable Members
        public override void Dispose()
        {
            // The handler is dropped first, so no status events fire while the database is being
            // torn down.
            this.Status = null;
            // Comment blobs are always disposed. Assembly and XML schema blobs are disposed unless
            // this is a mappings clone, which shares them with its original.
            m_Comments.DisposeIfNotNull();

            if (!m_IsMappedCopy)
            {
                m_XMLSchemaData.DisposeIfNotNull();
                m_AssemblyData.DisposeIfNotNull();
            }

            // Empty targets from CreateEmptyTarget are disposed with this database, and the list
            // is cleared so a second Dispose does not reach them again.
            if (this.m_SecondaryDatabases != null)
            {
                foreach (var db in this.m_SecondaryDatabases)
                {
                    db.Dispose();
                }
                this.m_SecondaryDatabases = null;
            }

            // Removes the temporary files made during this database's lifetime.
            this.TemporaryFileManager.DisposeIfNotNull();

            // Collection references are nulled so that a disposed database no longer holds its
            // objects.
            this.Tables = null;
            this.Functions = null;
            this.ForeignKeys = null;
            this.Defaults = null;
            this.Rules = null;
            this.Users = null;
            this.Roles = null;
            this.UserDefinedTypes = null;
            this.Views = null;
            this.StoredProcedures = null;
            this.Triggers = null;
            this.DdlTriggers = null;
            this.Schemas = null;
            this.Assemblies = null;
            this.MessageTypes = null;
            this.Synonyms = null;
            this.Contracts = null;
            this.Queues = null;
            this.XmlSchemaCollections = null;
            this.Services = null;
            this.Routes = null;
            this.EventNotifications = null;
            this.PartitionFunctions = null;
            this.PartitionSchemes = null;
            this.ServiceBindings = null;
            this.Certificates = null;
            this.SymmetricKeys = null;
            this.AsymmetricKeys = null;
            this.DependenciesBuilder = null;
            this.DependenciesGraph = null;
            this.ClrAssemblyDependenciesBuilder = null;
            this.ClrAssemblyDependenciesGraph = null;
            this.ScriptFolderPath = null;
            this.ExtendedProperties = null;
            this.FullTextCatalogs = null;
            this.FullTextStoplists = null;
            this.Collation = null;
            this.Sequences = null;
        }
        #endregion

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return Clone();
        }

        public virtual Database Clone()
        {
            return Clone(false);
        }

        internal Database Clone(bool forMappings)
        {
            // The snapshot goes to a uniquely named temporary file, which the finally block
            // deletes.
            string tempFilename = Path.Combine(TemporaryFileManager.DefaultTempPath, TemporaryFileManager.GenerateName("SC_Clone_", "tmp"));
            try
            {
                // A mappings clone is written with the mappings header and layout that
                // LoadFromStream expects when it is given an original.
                DatabaseFromSnapshot.SaveToDisk(this, tempFilename, false, forMappings);
                // The clone has the runtime type of this instance, so a subclass needs a public
                // parameterless constructor.
                Database newDatabase = (Database)Activator.CreateInstance(this.GetType());
                // Set before loading, because loading uses the provider to rebuild source control
                // info from the snapshot.
                newDatabase.SOCCompareLocationProvider = this.SOCCompareLocationProvider;
                Options options = Options.Default;
                // Only case sensitivity is carried into the load options; compatibility level is
                // not, so the load computes features without it and they are replaced below.
                if (CaseSensitive)
                    options = options.Plus(Options.CaseSensitiveObjectDefinition);
                // When cloning for mappings, this database is passed as the original so the clone
                // shares its blob stores and dependency builder. The file header then has to be
                // "DALBEBEXMAPPINGS".
                newDatabase.LoadFromDisk(tempFilename, forMappings ? this : null, options);
                newDatabase.DatabaseSource = this.DatabaseSource;
                // Through the setter, so the clone keeps its own copy of the information, and null
                // leaves it unset.
                newDatabase.DbInfo = this.DbInfo == null ? null : this.DbInfo.Clone();
                newDatabase.ScriptFolderPath = this.ScriptFolderPath;
                newDatabase.SupportedFeatures = this.SupportedFeatures ??( new CompatibilityChecker(WellKnownSqlVersions.Unknown, false)).Features;
                // Replaces the metadata read from the snapshot with a copy of this database's, so
                // names and registration times match the source.
                newDatabase.Metadata = this.Metadata.Clone();
                return newDatabase;
            }
            finally
            {
                // Delete failures are ignored, so a leftover temporary file never hides the
                // clone's result or an earlier exception.
                try
                {
                    File.Delete(tempFilename);
                }
                catch
                {
                }
            }
        }
        #endregion

        /// <summary>
        /// Given the connection details for a live database, issues queries to that database to determine its case sensitivity
        /// </summary>
        /// <param name="connection">An SQL connection properties object</param>
        /// <returns>True if the database is case sensitive, false otherwise</returns>
        public static bool GetLiveDatabaseCaseSensitivity(SqlConnection connection)
        {
            // Both static methods pass straight to the same factory call, so they always give the
            // same answer.
            return DatabaseFactory.RetrieveCaseInformation(connection);
        }

        /// <remarks>
        /// Deprecated version for use by old external dependants - external should use <see cref="GetLiveDatabaseCaseSensitivity"/>
        /// </remarks>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        public static bool RetrieveCaseInformationFromLiveDatabase(SqlConnection connection)
        {
            return DatabaseFactory.RetrieveCaseInformation(connection);
        }

        /// <summary>
        /// Thrown by ParseErrorLogger when the event log can't take its debugging entry.
        /// </summary>
        public class EventLogFullException : Exception
        {
            public EventLogFullException(string message) : base(message)
            {
            }
        }
    }
}
