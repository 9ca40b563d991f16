/*
 * Builds an in-memory schema-compare database from a tree of .sql scripts laid out as one folder
 * per schema with one subfolder per object type. Populate checks that the root exists, loads or
 * creates the information file that maps schemas to folders, counts script files for progress,
 * then parses sequences, types, tables, views and queue tables for every schema before the
 * remaining object types of each schema. Each type goes through one generic Populate that lists
 * files, may filter them, and parses them in parallel into the database's collections. The view
 * parsers fill m_ViewDependencies, and SchemaMapper.CurrentDefaultSchema is set per schema before
 * its parses. Name-based dependency passes then link the parsed objects, ignore rules run, and the
 * database is marked populated.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Population;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.Helpers;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.ExtensionMethods;
using ZalriLio.Shared.Utils.Logging;

namespace Parser
{
    using Aver = ZalriLio.DalbeBex.Engine.Aver;
    using ICancellable = ZalriLio.Shared.Utils.ICancellable;
    using Options = ZalriLio.Oracle.SchemaCompare.ObjectModel.Options;
    using Dependencies = ZalriLio.Oracle.SchemaCompare.ObjectModel.Dependencies;
    using StatusEventArgs = ZalriLio.Legacy.ProgressTasks.StatusEventArgs;
    using StringUtils = ZalriLio.Oracle.Utils.StringUtils;
    using Utils = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseFactory.Utils;
    /// <summary>
    /// A populator that traverses a directory tree creating the various database object types from sql files
    /// </summary>
    public class ScriptsFolderPopulator : Cancellable, IPopulator
    {
        /// <summary>
        /// Logger named "Scripts", used for per-step timings, the total population time and name
        /// collisions found while building lookups.
        /// </summary>
        private static readonly IMessageLogger s_Logger =
            LogManager.GetLogger("Scripts");

        /// <summary>
        /// Object types whose file lists are never passed to FilterFolder in the generic Populate:
        /// every script of these types is parsed, and filtering is left to the ignore rules
        /// launched at the end of Populate.
        /// </summary>
        private static readonly List<ObjectType> s_IgnoreRulesObjectAfterPopulate = new List<ObjectType>
        {
            ObjectType.Synonym,
            ObjectType.Table,
            ObjectType.View,
            ObjectType.MaterializedView,
            ObjectType.QueueTable
        };

        /// <summary>
        /// Static pass-throughs to System.IO.Directory; each method forwards its arguments
        /// unchanged and returns the result as is.
        /// </summary>
        private static class DirectoryWrapper
        {
            public static bool Exists(string scriptsFolder)
            {
                return Directory.Exists(scriptsFolder);
            }

            /// <summary>
            /// Parameters are, in order, the folder to search, the search pattern and the search
            /// option; callers pass "*.sql" and AllDirectories, so matches in nested subfolders are
            /// included.
            /// </summary>
            public static string[] GetFiles(string combine, string sql, SearchOption allDirectories)
            {
                return Directory.GetFiles(combine, sql, allDirectories);
            }

            /// <summary>
            /// Returns matching files and subfolders from the top level of the folder only, unlike
            /// GetFiles as called here with AllDirectories.
            /// </summary>
            public static string[] GetFileSystemEntries(string scriptsFolder, string sql)
            {
                return Directory.GetFileSystemEntries(scriptsFolder, sql);
            }
        }

        /// <summary>
        /// Pass-through to File.ReadAllText, which reads the whole file into one string.
        /// </summary>
        private static class FileWrapper
        {
            public static string ReadAllText(string s)
            {
                return File.ReadAllText(s);
            }
        }

        /// <summary>
        /// Requested schema names. They are enumerated on every schema pass and used for Contains
        /// checks, so the sequence must yield the same names each time it is read.
        /// </summary>
        private readonly IEnumerable<string> m_Schemas;
        /// <summary>
        /// Assigned only by the Populate overload that takes a mapping and handed to
        /// SchemaReplaceHelper when object grants are read; it stays null when the parameterless
        /// Populate is called directly.
        /// </summary>
        private IDictionary<string, string> m_SchemaMapping;

        /// <summary>
        /// Pairs of object type name and object for parsed objects whose schema is not among the
        /// requested schemas. Parallel parse workers add to it under a lock on the list itself, and
        /// it is written to the log once after all parsing.
        /// </summary>
        private readonly List<KeyValuePair<string, IgnoredObject>> m_IgnoredObjects;
        /// <summary>
        /// Target of all parsing and dependency passes; every parsed object and every dependency
        /// ends up in its collections.
        /// </summary>
        private readonly ScriptsFolderSchemaCompareDatabase m_Database;
        private readonly IFilteringDataSource m_FilteringDataSource;

        /// <summary>
        /// Root folder with trailing slashes removed, so its Length is exactly the prefix cut off
        /// when script paths are made relative. For root "C:\s\" it becomes "C:\s", and
        /// "C:\s\HR\Tables\T.sql" later yields "HR\Tables\T.sql".
        /// </summary>
        private readonly string m_ScriptsFolder;

        /// <summary>
        /// Denominator for progress percentages; CountTotalSqlFiles sets it, and while it is zero
        /// or less StatusMessage raises no event.
        /// </summary>
        private int m_TotalSqlFileCount;
        

        public ScriptsFolderPopulator(string scriptsFolderPath, DatabaseVersion defaultScriptsVersion, IEnumerable<string> schemas,
                                      IFilteringDataSource filteringDataSource, Options options = null)
        {
            // A null options argument leaves SchemaObject.Options as it already is.
            if (options != null)
                SchemaObject.Options = options;
            m_Schemas = schemas;
            m_IgnoredObjects = new List<KeyValuePair<string, IgnoredObject>>();
            m_ScriptsFolder = scriptsFolderPath.TrimTrailingSlashes();
            // The same filtering data source is kept as the database's IgnoreRules and in
            // m_FilteringDataSource, so file filtering during parsing and the ignore rules after
            // parsing use one source.
            m_Database = new ScriptsFolderSchemaCompareDatabase(m_ScriptsFolder, defaultScriptsVersion)
            {
                Dependencies = new Dependencies(),
                IgnoreRules = filteringDataSource,
            };
            // Default mapper; the SchemaMapper property is public, so callers may swap it before
            // Populate runs.
            SchemaMapper = new FolderSchemaMapper();
            m_FilteringDataSource = filteringDataSource;
        }

        public ISchemaCompareDatabase Database
        {
            get { return m_Database; }
        }

        #region IPopulator Members

        /// <summary>
        /// Types chosen by Initialize; read only while m_PopulateAllTypes is false.
        /// </summary>
        private readonly HashSet<ObjectType> m_TypesToPopulate = new HashSet<ObjectType>();
        private bool m_PopulateAllTypes = true;
        /// <summary>
        /// Map from each parsed view or materialized view to the object names its definition
        /// references. It is concurrent because the view parsers add to it from inside
        /// Parallel.ForEach, and PopulateViewDependencies reads it after all parsing.
        /// </summary>
        private readonly ConcurrentDictionary<ITableObject, IEnumerable<IObjectName>>
            m_ViewDependencies =
                new ConcurrentDictionary<ITableObject, IEnumerable<IObjectName>>();

        /// <summary>
        /// Always false: SetDependencies ignores what it is given and the dependencies are built
        /// here from the parsed scripts.
        /// </summary>
        public bool CanProcessDependencies
        {
            get { return false; }
        }

        public IDatabaseIdentifier Identifier
        {
            get { return m_Database.Identifier; }
        }

        /// <summary>
        /// Folder most recently listed by GetFilesFromFolder. The generic Populate passes it to
        /// FilterFolder right after listing, so the listing and the filtering must run back to back
        /// for the same type.
        /// </summary>
        private string ScriptDirectory { get; set; }

        /// <summary>
        /// A null or empty argument selects every type. Initialize(ObjectType.Table) makes only the
        /// steps keyed to Table run, plus the unkeyed steps of Populate such as file counting and
        /// ignore rules; without any call, every type is populated.
        /// </summary>
        public void Initialize(params ObjectType[] limitTypesToPopulate)
        {
            m_TypesToPopulate.Clear();
            if (limitTypesToPopulate != null && limitTypesToPopulate.Length > 0)
            {
                m_TypesToPopulate.AddRange(limitTypesToPopulate);
                m_PopulateAllTypes = false;
            }
            else
            {
                m_PopulateAllTypes = true;
            }
        }

        public void SetDependencies(IEnumerable<Dependency> deps)
        {
            // do nothing: we will build the dependencies from the scripts folder
        }

        /// <summary>
        /// Runs the whole population in a fixed order: information file, file count, prioritized
        /// types for all schemas, remaining types per schema, ignored-object log, dependency
        /// passes, ignore rules.
        /// </summary>
        public void Populate()
        {
            // Checked with Aver before anything reads the folder tree.
            Aver.True(DirectoryWrapper.Exists(m_ScriptsFolder), "Scripts folder {0} not found", m_ScriptsFolder);
            Stopwatch populateStopWatch = Stopwatch.StartNew();
            DatabaseInformationFile information = PopulateInformation();
            s_Logger.Debug("Populating from {0}", m_ScriptsFolder);
            var stopwatch = new Stopwatch();
            // Runs a step only when all types are wanted, the step has no type (null), or its type
            // was passed to Initialize. One stopwatch is restarted per step, and the time is
            // logged in finally, so it is written even when the step throws.
            Action<ObjectType?, Action, string> timeIf = (objectType, action, message) =>
            {
                if (m_PopulateAllTypes || objectType == null || m_TypesToPopulate.Contains(objectType.Value))
                {
                    stopwatch.Restart();
                    try
                    {
                        action();
                    }
                    finally
                    {
                        s_Logger.Debug("{1} took {0} ms", stopwatch.ElapsedMilliseconds, message);
                    }
                }
            };
            // Counting happens before any parsing so StatusMessage has a denominator from the
            // first type onward.
            timeIf(null, () => CountTotalSqlFiles(information), "Counting sql files");
            // Fills sequences, types, tables, views and queue tables for every schema before any
            // schema's materialized views, indexes, triggers, synonyms and the rest are parsed;
            // those later parsers also receive m_Database.
            PopulateProritizedObjects(information, timeIf);
            foreach (string schema in m_Schemas)
            {
                string schemaFolder;
                // A requested schema that the information file does not map to a folder is skipped
                // without a message.
                if (information.TryGetSchemaFolder(schema, out schemaFolder))
                {
                    // The parse lambdas receive SchemaMapper, so the default schema must be set
                    // here before each of this schema's types is parsed.
                    SchemaMapper.CurrentDefaultSchema = schema;
                    timeIf(ObjectType.MaterializedView, () => PopulateMaterializedViews(schemaFolder),
                           "Populating materialized views files");
                    timeIf(ObjectType.MaterializedViewLog, () => PopulateMaterializedViewLogs(schemaFolder),
                           "Populating materialized view logs files");
                    timeIf(ObjectType.Procedure, () => PopulateProcedures(schemaFolder),
                           "Populating procedures files");
                    timeIf(ObjectType.Function, () => PopulateFunctions(schemaFolder),
                           "Populating functions files");
                    timeIf(ObjectType.Package, () => PopulatePackages(schemaFolder),
                           "Populating packages files");
                    timeIf(ObjectType.PackageBody, () => PopulatePackageBodies(schemaFolder),
                           "Populating package bodies files");
                    timeIf(ObjectType.Index, () => PopulateIndexes(schemaFolder),
                           "Populating indexes files");
                    timeIf(ObjectType.Synonym, () => PopulateSynonyms(schemaFolder),
                           "Populating synonyms files");
                    timeIf(ObjectType.PublicSynonym, () => PopulatePublicSynonyms(schemaFolder),
                           "Populating public synonyms files");
                    timeIf(ObjectType.Trigger, () => PopulateTriggers(schemaFolder),
                           "Populating triggers files");
                    // Object privileges are read unless IgnorePermissions is set; the system, role
                    // and program-unit steps below also need their own Include option.
                    if (!SchemaObject.Options[Option.IgnorePermissions])
                    {
                        timeIf(ObjectType.UserObjectPrivileges, () => PopulateUserObjectPrivileges(schemaFolder),
                               "Populating object privileges files");
                    }
                    if (
                        !SchemaObject.Options[Option.IgnorePermissions] &&
                        SchemaObject.Options[
                            Option.IncludeSystemPermissions])
                    {
                        timeIf(ObjectType.UserSystemPrivileges, () => PopulateUserSystemPrivileges(schemaFolder),
                               "Populating system privileges files");
                    }
                    if (
                        !SchemaObject.Options[Option.IgnorePermissions] &&
                        SchemaObject.Options[
                            Option.IncludeRolePermissions])
                    {
                        timeIf(ObjectType.UserRolePrivileges, () => PopulateUserRolePrivileges(schemaFolder),
                               "Populating role privileges files");
                    }
                    if (
                     !SchemaObject.Options[Option.IgnorePermissions] &&
                     SchemaObject.Options[
                         Option.IncludeProgUnitPermissions])
                    {
                        timeIf(ObjectType.UserProgUnitPrivileges, () => PopulateUserProgUnitPrivileges(schemaFolder),
                               "Populating roles to programs files");
                    }
                    timeIf(ObjectType.Queue, () => PopulateQueue(schemaFolder),
                           "Populating queues files");
                    timeIf(ObjectType.Job, () => PopulateJobs(schemaFolder),
                           "Populating jobs files");
                    timeIf(ObjectType.Schedule, () => PopulateSchedules(schemaFolder),
                           "Populating schedule files"); 
                }
            }
            
            // Logged once, after every schema has been parsed and before any dependency pass runs.
            AddInformationAboutIgnoredObjectsToLog();
            // Dependency passes work over all schemas at once. The index pass may remove indexes
            // when a filter is active, and the ignore rules run last over the finished object set.
            timeIf(ObjectType.Table, PopulateTableDependencies, "Populating table dependencies");
            timeIf(ObjectType.Index, PopulateIndexDependencies, "Populating index dependencies");
            timeIf(ObjectType.Synonym, PopulateSynonymDependencies, "Populating synonym dependencies");
            timeIf(ObjectType.View, PopulateViewDependencies, "Populating view dependencies");
            timeIf(ObjectType.UserObjectPrivileges, PopulateGrantDependencies, "Populating grant dependencies");
            timeIf(ObjectType.UserProgUnitPrivileges, PopulateProgUnitDependencies, "Populating grant dependencies");
            timeIf(ObjectType.QueueTable, PopulateQueueTableDependencies, "Populate queue table dependencies");
            timeIf(ObjectType.Queue, PopulateQueueDependencies, "Populate queue dependencies");
            timeIf(ObjectType.Trigger, PopulateTriggerDependencies, "Populate trigger dependencies");
            timeIf(null, LaunchIgnoreRules, "Launch ignore rules");

            s_Logger.Debug("Populating from {0} took {1}ms", m_ScriptsFolder, populateStopWatch.ElapsedMilliseconds);
            // Set only after every step has returned; an exception from any step leaves the flag
            // unset.
            m_Database.Populated = true;
        }

        /// <summary>
        /// Parses the types that the per-schema loop in Populate depends on, with the same
        /// per-schema default-schema handling.
        /// </summary>
        private void PopulateProritizedObjects(DatabaseInformationFile information, Action<ObjectType?, Action, string> timeIf)
        {
            foreach (string schema in m_Schemas)
            {
                string schemaFolder;
                if (information.TryGetSchemaFolder(schema, out schemaFolder))
                {
                    SchemaMapper.CurrentDefaultSchema = schema;
                    timeIf(ObjectType.Sequence, () => PopulateSequences(schemaFolder),
                           "Populating sequences files");
                    timeIf(ObjectType.Type, () => PopulateTypes(schemaFolder), "Populating types files");
                    timeIf(ObjectType.Table, () => PopulateTables(schemaFolder), "Populating tables files");
                    timeIf(ObjectType.View, () => PopulateViews(schemaFolder), "Populating views files");
                    timeIf(ObjectType.QueueTable, () => PopulateQueueTables(schemaFolder), "Populating queue tables files");          
                }
            }
        }

        /// <summary>
        /// Builds a new LaunchIgnoreRules on each call and applies it with the shared filtering
        /// data source.
        /// </summary>
        private void LaunchIgnoreRules()
        {
            var applyIgnoreRules = new LaunchIgnoreRules();
            applyIgnoreRules.ApplyIgnoreRules(m_Database, m_FilteringDataSource);
        }

        /// <summary>
        /// Stores the mapping for PopulateObjGrants, then runs the normal population.
        /// </summary>
        public void Populate(IDictionary<string, string> schemaMapping)
        {
            m_SchemaMapping = schemaMapping;
            Populate();
        }

        /// <summary>
        /// Passes m_ViewDependencies to the parser, which records the names each materialized view
        /// references for PopulateViewDependencies.
        /// </summary>
        private void PopulateMaterializedViews(string schemaFolder)
        {
            StatusMessage(StatusMessages.MaterializedViews);
            Populate(
                (fileContents, file) =>
                ParsedMaterializedViewConverter.ParseAndConvert(SchemaMapper, fileContents, m_Database,
                                                                m_ViewDependencies), m_Database.MaterializedViews,
                ObjectType.MaterializedView, m_FilteringDataSource, schemaFolder);
        }


        private void PopulateMaterializedViewLogs(string schemaFolder)
        {
            StatusMessage(StatusMessages.MaterializedViewLogs);
            Populate(
                (fileContents, file) =>
                ParsedMaterializedViewLogConverter.ParseAndConvert(SchemaMapper, fileContents, m_Database),
                m_Database.MaterializedViewLogs, schemaFolder, ObjectType.MaterializedViewLog, m_FilteringDataSource);
        }

        #endregion

        public ICancellable CurrentCancellable
        {
            get { return this; }
        }

        /// <summary>
        /// Adds each object under the key getLookup gives it; the first object to claim a key keeps
        /// it and later ones are only logged as errors. In PopulateViewDependencies materialized
        /// views are added before tables, so a table sharing a materialized view's name is not in
        /// the lookup under that name.
        /// </summary>
        private static void SafeAddRange(Dictionary<string, ISchemaObject> objectLookup, IEnumerable<ISchemaObject> objects, Func<ISchemaObject, string> getLookup)
        {
            foreach (var materializedView in objects)
            {
                string fullyQualifiedName = getLookup(materializedView);
                if (!objectLookup.ContainsKey(fullyQualifiedName))
                {
                    objectLookup.Add(fullyQualifiedName, materializedView);
                }
                else
                {
                    s_Logger.Error("Adding {0} type {1} to lookup, name already exists", fullyQualifiedName, materializedView.GetType());
                }
            }            
        }

        /// <summary>
        /// Turns the names recorded by the view parsers into dependencies. It also links
        /// fast-refresh materialized views to the materialized view logs of the objects they read,
        /// directly and through chains of dependencies.
        /// </summary>
        private void PopulateViewDependencies()
        {
            // Nothing was recorded, so no view or materialized view needs resolving.
            if (m_ViewDependencies.Count == 0)
                return;
            
            // Each object is keyed by both its qualified and short name so that qualified and
            // unqualified references resolve. Short names from different schemas collide, and only
            // the first one added keeps the key.
            var viewLike = new Dictionary<string, ISchemaObject>();
            SafeAddRange(viewLike, m_Database.MaterializedViews, s => s.FullyQualifiedName);
            SafeAddRange(viewLike, m_Database.MaterializedViews, s => s.Name);

            SafeAddRange(viewLike, m_Database.Synonyms, s => s.FullyQualifiedName);
            SafeAddRange(viewLike, m_Database.Synonyms, s => s.Name);

            SafeAddRange(viewLike, m_Database.Tables, s => s.FullyQualifiedName);
            SafeAddRange(viewLike, m_Database.Tables, s => s.Name);

            SafeAddRange(viewLike, m_Database.Views, s => s.FullyQualifiedName);
            SafeAddRange(viewLike, m_Database.Views, s => s.Name);

            // Computes the transitive closure of the given dependencies against all database
            // dependencies. Each round joins every pair's Referenced to a database pair's
            // Referencing, making Referencing→further Referenced, and stops when a round adds
            // nothing new by Dependency's equality. For MV→SYN with SYN→TAB in the database, round
            // one yields MV→TAB, round two adds nothing, and {MV→SYN, MV→TAB} is returned.
            Func<IEnumerable<Dependency>, IEnumerable<Dependency>> getFullDependencies = null;
            getFullDependencies = dependencies =>
            {
                List<Dependency> newDependencies;
                while (true)
                {
                    newDependencies = dependencies.ToList();
                    List<Dependency> dependencyDependencies =
                        newDependencies.Join(m_Database.Dependencies, @as => @as.Referenced, by => by.Referencing,
                                             (db, @do) => new Dependency(db.Referencing, @do.Referenced)).ToList();
                    bool haveMoreDependencyDependentDependencies = dependencyDependencies.Except(newDependencies).Any();
                    if (haveMoreDependencyDependentDependencies == false)
                        break;
                    dependencies = newDependencies.Union(dependencyDependencies);
                }
                
                return newDependencies;
            };

            foreach (KeyValuePair<ITableObject, IEnumerable<IObjectName>> viewDeps in m_ViewDependencies)
            {
                bool isFastRefreshedMaterializedView = false;
                var mv = viewDeps.Key as MaterializedView; // if so, we need to add dependencies on the Materialized view log

                if (mv != null && mv.RefreshMethod == MaterializedViewRefreshMethod.Fast)
                {
                    isFastRefreshedMaterializedView = true;            
                }

                foreach (var dependency in viewDeps.Value)
                {
                    ISchemaObject referencedObj;
                    // A qualified reference uses the same full-name builder as the lookup keys; an
                    // unqualified one is looked up by short name.
                    string dependencyFullName = dependency.Schema != null
                                 ? StringUtils.BuildFullyQualifiedName(dependency.Schema, dependency.Name)
                                 : dependency.Name;

                    if (viewLike.TryGetValue(dependencyFullName, out referencedObj))
                    {
                        m_Database.Dependencies.Add(new ObjectReference(viewDeps.Key),
                                                    new ObjectReference(referencedObj));
                        // For a fast-refresh materialized view, a log with the same schema and
                        // name as the resolved object is also a dependency.
                        if (isFastRefreshedMaterializedView)
                        {
                            // add dependency on the corresponding materialized view log
                            IMaterializedViewLog log =
                                m_Database.MaterializedViewLogs.FirstOrDefault(m => m.Schema == referencedObj.Schema && m.Name == referencedObj.Name);

                            if (log != null)
                            {
                                m_Database.Dependencies.Add(new ObjectReference(mv),
                                                            new ObjectReference(log));
                            }
                        }
                    }
                    else
                    {
                        // The referenced object is not among the parsed objects, but a log with
                        // its name can still exist.
                        if (isFastRefreshedMaterializedView)
                        {
                            // An unqualified reference is taken to be in the materialized view's
                            // own schema.
                            string schemaName = dependency.Schema ?? viewDeps.Key.Schema;
                            // add dependency on the corresponding materialized view log
                            IMaterializedViewLog log =
                                m_Database.MaterializedViewLogs.FirstOrDefault(
                                    m => m.Schema == schemaName && m.Name == dependency.Name);

                            if (log != null)
                            {
                                m_Database.Dependencies.Add(new ObjectReference(mv),
                                                            new ObjectReference(log));
                            }
                        }
                    }
                }               
            }

            // add dependencies from the fast refresh materialized views to the materialized view logs
            foreach (var mView in m_Database.MaterializedViews.Where(mv => mv.RefreshMethod == MaterializedViewRefreshMethod.Fast).Select(mv => new ObjectReference(mv)))
            {
                // Lazy query; getFullDependencies calls ToList on it, and ToList at the call site
                // finishes the reading before AddRange changes Dependencies.
                var dependenciesOfMatView =
                    m_Database.Dependencies.Where(d => d.Referencing.Equals(mView));

                var calculatedDependenciesOnMatViews = getFullDependencies(dependenciesOfMatView).ToList();
                m_Database.Dependencies.AddRange(calculatedDependenciesOnMatViews);

                // Only the first log found along the closure is linked, because of the break.
                foreach (var dep in calculatedDependenciesOnMatViews)
                {
                    var log = m_Database.MaterializedViewLogs.FirstOrDefault(m => m.Schema == dep.Referenced.Schema && m.Name == dep.Referenced.Name);
                    if (log != null)
                    {
                        m_Database.Dependencies.Add(mView, new ObjectReference(log));
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// Each program-unit privilege collection depends on every program unit it names and on the
        /// UserRolePrivileges object named by each unit's owner. Grouping by privilege type means
        /// ProgUnitHelper.GetEquivalent maps each privilege type to an object type once.
        /// </summary>
        private void PopulateProgUnitDependencies()
        {
            foreach (var privCollection in m_Database.UserPrivileges.ProgUnitPrivileges)
            {
                var userSide = new ObjectReference(privCollection);

                var privilegeGroups = (from a in privCollection.Privileges
                                group a by a.PrivilegeType into g
                                select new { objType = ProgUnitHelper.GetEquivalent(g.Key), privileges = g.AsEnumerable() });

                foreach (var grp in privilegeGroups)
                {
                    var objectType = grp.objType;
                    foreach (IProgUnitPrivilege progMapping in grp.privileges)
                    {
                        m_Database.Dependencies.Add(userSide, new ObjectReference(objectType, progMapping.Owner, progMapping.ObjectName));
                        m_Database.Dependencies.Add(userSide,
                                              new ObjectReference(ObjectType.UserRolePrivileges, progMapping.Owner, progMapping.Owner)); // for creation dependent on the role
                    }
                }
            }
        }

        /// <summary>
        /// Pairs privileges granted by one schema with the matching received privileges in other
        /// schemas, then adds grant dependencies on functions, tables and function-based indexes,
        /// and finally handles REFERENCES grants.
        /// </summary>
        private void PopulateGrantDependencies()
        {
            SchemaObjectCollection<IUserObjectPrivileges> userObjectPrivileges = m_Database.UserObjectPrivileges;

            // Group join: each of my privileges with an OtherSchema is matched with received
            // privileges whose owning schema equals that OtherSchema and whose privilege type,
            // unknown type, object, sub-object and scripted type are equal. A privilege with no
            // match still gets a key, with an empty group.
            foreach (var grant in
                from a in userObjectPrivileges
                from my in a.MyPrivileges
                where my.OtherSchema != null
                join other in (from b in userObjectPrivileges
                               from o in b.OthersPrivileges
                               where o.OtherSchema != null
                               select o)
                    on new { my.PrivilegeType, my.UnknownPrivilegeType, my.OtherSchema, my.ObjectName, my.SubObjectName, Type = my.GetScriptedType() }
                    equals new { other.PrivilegeType, other.UnknownPrivilegeType, OtherSchema = other.Schema, other.ObjectName, other.SubObjectName, Type = other.GetScriptedType() }
                    into joined
                select new { my, joined })
            {
                // A fresh object whose only role is its identity: paired privileges share one
                // reference. The casts require the privileges to be ObjectPrivilege instances.
                object bindingKey = new object();
                ((ObjectPrivilege)grant.my).BindingKey = bindingKey;
                foreach (IObjectPrivilege joinedPrivilege in grant.joined)
                {
                    ((ObjectPrivilege)joinedPrivilege).BindingKey = bindingKey;
                }
            }
            PrivilegeBase.AddObjExecuteGrantDeps(m_Database.Dependencies, m_Database.UserPrivileges, m_Database.Functions);
            PrivilegeBase.AddObjGrantDeps(m_Database.Dependencies, m_Database.UserPrivileges, m_Database.Tables);
            PrivilegeBase.AddFuncIndexesGrantDeps(m_Database.Dependencies, m_Database.UserPrivileges, m_Database.Indexes, m_Database.Functions);
            
            foreach (var objPriv in m_Database.UserObjectPrivileges)
            {
                foreach (var priv in objPriv.MyPrivileges)
                {
                    // A REFERENCES grant depends on the table it grants on, and a table in the
                    // grantee schema that uses that grant then depends on the grant.
                    if (priv.PrivilegeType == ObjectPrivilegeType.References)
                    {
                        MakeGrantDependOnReferencedTable(objPriv, priv);
                        MakeReferencingTableDependOnGrant(priv, objPriv);
                    }
                }
            }
        }

        /// <summary>
        /// Object-type queue tables depend on their payload type when that type was parsed; other
        /// queue tables are skipped.
        /// </summary>
        private void PopulateQueueTableDependencies()
        {
            foreach (
                var queueTable in m_Database.QueueTables.Where(x => x.Type == QueueTableType.Object))
            {
                IType type;

                if (m_Database.Types.TryGetValue(queueTable.PayloadTypeSchema, queueTable.PayloadTypeName, out type))
                {
                    AddDependency(queueTable, type);
                }
            }
        }

        /// <summary>
        /// A queue depends on its queue table only when it names one and that table was parsed.
        /// </summary>
        private void PopulateQueueDependencies()
        {
            foreach (var queue in m_Database.Queues)
            {
                IQueueTable queueTable;
                if (queue.QueueTable != null &&
                    m_Database.QueueTables.TryGetValue(queue.QueueTable.Schema, queue.QueueTable.Name, out queueTable))
                    AddDependency(queue, queueTable);
            }
        }

        /// <summary>
        /// Each trigger depends on its base table when that table was parsed, and on the object
        /// TriggerDependencyHelper picks from that table and the synonyms and public synonyms.
        /// </summary>
        private void PopulateTriggerDependencies()
        {
            foreach (ITrigger trigger in m_Database.Triggers)
            {
                ITable table;
                m_Database.Tables.TryGetValue(trigger.BaseObjectSchema, trigger.BaseObjectName, out table);
                // AddDependency ignores a null table, so a trigger whose base table was not found
                // adds nothing here.
                AddDependency(trigger, table);
                if (table != null)
                {
                    var triggerDependencyHelper = new TriggerDependencyHelper(m_Database.Synonyms, m_Database.PublicSynonyms);
                    var referencedObj = triggerDependencyHelper.GetCorrectReferencedObject(table, trigger);
                    AddDependency(trigger, referencedObj);
                }
            }
        }

        /// <summary>
        /// Adds nothing when either side is null, so callers can pass the result of failed lookups
        /// directly.
        /// </summary>
        private void AddDependency(ISchemaObject referencing, ISchemaObject referenced)
        {
            if (referencing == null || referenced == null)
                return;
            m_Database.Dependencies.Add(new ObjectReference(referencing), new ObjectReference(referenced));
        }

        /// <summary>
        /// The table side is built from owner and object name, so the dependency is added whether
        /// or not that table was parsed.
        /// </summary>
        private void MakeGrantDependOnReferencedTable(IUserObjectPrivileges userObjectPrivilege,
                                                      IObjectPrivilege privilege)
        {
            m_Database.Dependencies.Add(new ObjectReference(userObjectPrivilege),
                                        new ObjectReference(ObjectType.Table, privilege.Owner, privilege.ObjectName));
        }

        /// <summary>
        /// Finds existing index→table dependencies where the index is in the grant owner's schema
        /// and the table is in the grantee's schema. It keeps those whose index, found by schema
        /// and name in Indexes, has a parent named like the granted object, then makes the matching
        /// table from Tables depend on the grant. ToArray ends the query over Dependencies before
        /// AddDependency adds to it.
        /// </summary>
        private void MakeReferencingTableDependOnGrant(IObjectPrivilege privilege,
                                                       IUserObjectPrivileges userObjectPrivilege)
        {
            foreach (var t in m_Database.Dependencies
                                   .Select(a => new { target = a.Referencing, source = a.Referenced })
                                   .Where(a => a.source.ObjectType == ObjectType.Table &&
                                               a.source.Schema == privilege.Grantee)
                                   .Where(a => a.target.ObjectType == ObjectType.Index &&
                                               a.target.Schema == privilege.Owner)
                                   .JoinJoinable(m_Database.Indexes, a => a.target.Schema, a => a.target.Name,
                                         (a, b) => new { a.target, a.source, index = b })
                                   .Where(a => a.index?.Parent?.Name == privilege.ObjectName)
                                   .JoinJoinable(m_Database.Tables, a => a.source.Schema, a => a.source.Name,
                                         (a, b) => new { a.target, a.source, a.index, table = b })
                                   .ToArray())
            {
                AddDependency(t.table, userObjectPrivilege);
            }
        }

        /// <summary>
        /// Percentages use integer arithmetic with the multiply first. With 37 script files
        /// recorded out of 150, the result is 3700/150 = 24. The count comes from files already
        /// added, so it reflects work done before the step that is announcing itself.
        /// </summary>
        private void StatusMessage(string message)
        {
            if (m_TotalSqlFileCount <= 0) return;
            int percentComplete = 100*m_Database.ScriptFileCount/m_TotalSqlFileCount;
            OnStatus(new StatusEventArgs(message, percentComplete));
        }

        /// <summary>
        /// Links each synonym to the object whose name and schema equal its target. Every synonym
        /// is compared with every lookup entry, so the cost grows with synonyms times objects.
        /// </summary>
        private void PopulateSynonymDependencies()
        {
            OnStatus(new StatusEventArgs("Calculating synonym dependencies"));
            if (m_Database.Synonyms.Count == 0)
                return;

            // Keys are qualified names only; tables are added before materialized views, so on a
            // shared name the table keeps the key.
            var depable = new Dictionary<string, ISchemaObject>();
            SafeAddRange(depable, m_Database.Synonyms, s => s.FullyQualifiedName);
            SafeAddRange(depable, m_Database.Tables, s => s.FullyQualifiedName);
            SafeAddRange(depable, m_Database.Views, s => s.FullyQualifiedName);
            SafeAddRange(depable, m_Database.Sequences, s => s.FullyQualifiedName);
            SafeAddRange(depable, m_Database.Packages, s => s.FullyQualifiedName);
            SafeAddRange(depable, m_Database.Procedures, s => s.FullyQualifiedName);
            SafeAddRange(depable, m_Database.Functions, s => s.FullyQualifiedName);
            SafeAddRange(depable, m_Database.Types, s => s.FullyQualifiedName);
            SafeAddRange(depable, m_Database.MaterializedViews, s => s.FullyQualifiedName);

            foreach (ISynonym synonym in m_Database.Synonyms)
            {
                foreach (var dep in depable)
                {
                    var hasDependency = true;
                    if (synonym.TargetName == dep.Value.Name && synonym.TargetSchema == dep.Value.Schema)
                    {
                        // A table with the same schema and name as a materialized view is not
                        // given a synonym dependency.
                        if (dep.Value is ITable && m_Database.MaterializedViews.Any(x => x.Name == dep.Value.Name && x.Schema == dep.Value.Schema))
                        {
                            hasDependency = false;
                        }
                        if(hasDependency)
                            AddDependency(synonym, dep.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Links each index to its parent, to the tables of its join columns, and to functions used
        /// in its expression columns; with an active filter it also drops indexes whose parent is
        /// neither a parsed table nor a materialized view.
        /// </summary>
        private void PopulateIndexDependencies()
        {
            OnStatus(new StatusEventArgs("Calculating index dependencies"));
            foreach (IIndex index in m_Database.Indexes)
            {
                m_Database.Dependencies.Add(new ObjectReference(index), new ObjectReference(index.Parent));

                // The table reference is built from the second column of each pair, using that
                // column's Schema and Name.
                if (index.JoinedColumns != null)
                    foreach (Tuple<ITableColumn, ITableColumn> col in index.JoinedColumns)
                        m_Database.Dependencies.Add(new ObjectReference(index),
                                                    new ObjectReference(ObjectType.Table, col.Item2.Schema,
                                                                        col.Item2.Name));

                var indexColumns = index.Columns.Where(x => x.Item1.Expression && !string.IsNullOrEmpty(x.Item1.Column)).ToList();

                foreach (var indexExpressionColumn in indexColumns)
                {
                    // Only names that resolve to a function in the index's own schema become
                    // dependencies, so column names inside the expression add nothing.
                    foreach (string functionName in Utils.PrepareColumnExpression(indexExpressionColumn.Item1.Column, false))
                    {
                        IFunction function;
                        //Avoid dependency on a column
                        m_Database.Functions.TryGetValue(index.Schema, functionName, out function);
                        if (function != null)
                        {
                            m_Database.Dependencies.Add(new ObjectReference(index),  new ObjectReference(function));
                        }
                    }
                }
            }

            // With an active filter, tables may have been left out, and indexes whose parent is
            // not in Tables or MaterializedViews are removed.
            if (m_FilteringDataSource != null && m_FilteringDataSource.IsActiveFilter)
            {
                foreach (var index in m_Database.Indexes)
                {
                    if (!m_Database.Tables.Contains(index.Parent) &&
                        !m_Database.MaterializedViews.Contains(index.Parent))
                    {
                        m_Database.Indexes.Remove(index);
                    }
                }
            }
        }

        /// <summary>
        /// Adds table dependencies from foreign keys, PL/SQL-typed columns, virtual-column
        /// expressions, clustering joins and object-table types.
        /// </summary>
        private void PopulateTableDependencies()
        {
            OnStatus(new StatusEventArgs("Calculating table dependencies"));
            foreach (ITable table in m_Database.Tables)
            {
                foreach (IForeignKeyConstraint constraint in table.ForeignKeyConstraints)
                {
                    // The referenced table is taken from the parent of the constraint's referenced
                    // index, and the reference is built by schema and name whether or not that
                    // table was parsed.
                    string schema = constraint.ReferencedIndex.Parent.Schema;
                    string tableName = constraint.ReferencedIndex.Parent.Name;
                    m_Database.Dependencies.Add(new ObjectReference(table),
                                                new ObjectReference(ObjectType.Table, schema, tableName));
                }
                foreach (IColumn x in table.Columns)
                {
                    if (x.Datatype is PLSQLType)
                    {
                        m_Database.Dependencies.Add(new ObjectReference(table),
                                                    new ObjectReference(ObjectType.Type,
                                                                        ((PLSQLType)x.Datatype).TypeSchema,
                                                                        ((PLSQLType)x.Datatype).TypeName));
                    }

                    if (x.Virtual)
                    {
                        // As with index expressions, only names that resolve to a function in the
                        // table's own schema are linked.
                        if (!string.IsNullOrEmpty(x.Expression ))
                        {
                            foreach (string pack in Utils.PrepareColumnExpression(x.Expression, false))
                            {
                                IFunction function;
                                //Avoid dependency on a column
                                m_Database.Functions.TryGetValue(table.Schema, pack, out function);
                                if (function != null)
                                {
                                    AddDependency(table, function);
                                }
                            }
                        }
                    }
                }
                if (table.Clustering != null)
                {
                    foreach (IClusteringJoin clusteringJoin in table.Clustering.ClusteringJoins)
                        m_Database.Dependencies.Add(new ObjectReference(table),
                                                    new ObjectReference(ObjectType.Table, clusteringJoin.Owner2,
                                                                        clusteringJoin.TableName2));
                }
                // An object table depends on its type only when both type name and schema are set
                // and the type was parsed.
                if (table.TableType == TableType.Object)
                {
                    IType type;
                    if (table.ObjectTableTypeName != null && 
                        table.ObjectTableTypeSchema != null && 
                        m_Database.Types.TryGetValue(table.ObjectTableTypeSchema,
                                                     table.ObjectTableTypeName, out type))
                    {
                        AddDependency(table, type);
                    }
                }
            }
        }

        /// <summary>
        /// With all types selected, every .sql file under each mapped schema folder is counted,
        /// including nested subfolders. With a limited set, only top-level entries of each selected
        /// type's subfolder are counted. For Initialize(Table, View) that is the count in
        /// "&lt;root&gt;/HR/Tables" plus "&lt;root&gt;/HR/Views".
        /// </summary>
        private void CountTotalSqlFiles(DatabaseInformationFile information)
        {
            m_TotalSqlFileCount = 0;
            foreach (string schema in m_Schemas)
            {
                string schemaFolder;
                // Schemas with no mapped folder, or whose folder is missing on disk, add nothing
                // to the count.
                if (!information.TryGetSchemaFolder(schema, out schemaFolder) ||
                    !DirectoryWrapper.Exists(Path.Combine(m_ScriptsFolder, schemaFolder)))
                    continue;

                if (m_PopulateAllTypes)
                {
                    m_TotalSqlFileCount += DirectoryWrapper.GetFiles(
                        Path.Combine(m_ScriptsFolder, schemaFolder), "*.sql", SearchOption.AllDirectories).Length;
                }
                else
                {
                    foreach (ObjectType objectType in m_TypesToPopulate)
                    {
                        string subFolder;
                        if (m_DirectoryNames.TryGetValue(objectType, out subFolder))
                        {
                            string path = Path.Combine(m_ScriptsFolder, schemaFolder,
                                                       subFolder);
                            if (DirectoryWrapper.Exists(path)) 
                                m_TotalSqlFileCount += DirectoryWrapper.GetFileSystemEntries(path, "*.sql").Length;
                        }
                    }
                }
            } 
        }

        /// <summary>
        /// Uses the folder's information file when one is present; otherwise a new one is built
        /// with the version given to the constructor, so the copy back to the database keeps that
        /// version.
        /// </summary>
        private DatabaseInformationFile PopulateInformation()
        {
            DatabaseInformationFile information;
            if (DatabaseInformationFile.HasXmlFileInDirectory(m_ScriptsFolder))
            {
                information = DatabaseInformationFile.LoadFromDirectory(m_ScriptsFolder);
            }
            else
            {
                information = new DatabaseInformationFile(m_Database.DatabaseVersion);
            }

            
            m_Database.DatabaseVersion = information.DatabaseVersion;

            // Every schema listed in the information file is kept, flagged true only when it was
            // requested.
            m_Database.Schemas = information.Schemas.Select(x => new KeyValuePair<string, bool>(x, m_Schemas.Contains(x))).ToList();
            // If no schemas were found populate database with the requested schemas
            if (m_Database.Schemas.Count == 0)
            {
                // With no listed schemas, the requested ones are used, each flagged true.
                foreach (var schema in m_Schemas)
                {
                    m_Database.Schemas.Add(new KeyValuePair<string, bool>(schema, true));
                }
            }

            return information;
        }

        /// <summary>
        /// Passes m_ViewDependencies so the view parser records referenced names for
        /// PopulateViewDependencies.
        /// </summary>
        private void PopulateViews(string schemaFolder)
        {
            Populate(
                (fileContents, file) => ParsedViewConverter.ParseAndConvert(SchemaMapper, fileContents, m_Database, m_ViewDependencies),
                m_Database.Views, ObjectType.View, m_FilteringDataSource, schemaFolder);
        }

        private void PopulateSequences(string schemaFolder)
        {
            StatusMessage(StatusMessages.Sequences);
            Populate(
                (fileContents, file) => ParsedSequenceConverter.ParseAndConvert(SchemaMapper, fileContents, m_Database),
                m_Database.Sequences, schemaFolder, ObjectType.Sequence, m_FilteringDataSource);
        }

        /// <summary>
        /// The trigger parser also receives the file name without extension; the table, index,
        /// synonym, sequence, job and schedule parsers receive only the contents.
        /// </summary>
        private void PopulateTriggers(string schemaFolder)
        {
            StatusMessage(StatusMessages.Triggers);
            Populate(
                (fileContents, file) =>
                ParsedTriggerConverter.ParseAndConvert(SchemaMapper, file, fileContents, m_Database),
                m_Database.Triggers,
                schemaFolder, ObjectType.Trigger, m_FilteringDataSource);
        }

        private void PopulatePackages(string schemaFolder)
        {
            StatusMessage(StatusMessages.Packages);
            Populate(
                (fileContents, file) =>
                ParsedPackageConverter.ParseAndConvert(SchemaMapper, file, fileContents, m_Database),
                m_Database.Packages,
                schemaFolder, ObjectType.Package, m_FilteringDataSource);
        }

        private void PopulatePackageBodies(string schemaFolder)
        {
            StatusMessage(StatusMessages.PackageBodies);
            Populate(
                (fileContents, file) =>
                ParsedPackageBodyConverter.ParseAndConvert(SchemaMapper, file, fileContents, m_Database),
                m_Database.PackageBodies,
                schemaFolder, ObjectType.PackageBody, m_FilteringDataSource);
        }

        private void PopulateTypes(string schemaFolder)
        {
            StatusMessage(StatusMessages.Types);
            Populate(
                (fileContents, file) =>
                ParsedTypeConverter.ParseAndConvert(SchemaMapper, file, fileContents, m_Database),
                m_Database.Types,
                schemaFolder, ObjectType.Type, m_FilteringDataSource);
        }

        private void PopulateFunctions(string schemaFolder)
        {
            StatusMessage(StatusMessages.Functions);
            Populate(
                (fileContents, file) =>
                ParsedFunctionConverter.ParseAndConvert(SchemaMapper, file, fileContents, m_Database),
                m_Database.Functions, schemaFolder, ObjectType.Function, m_FilteringDataSource);
        }

        private void PopulateProcedures(string schemaFolder)
        {
            StatusMessage(StatusMessages.Procedures);
            Populate(
                (fileContents, file) =>
                ParsedProcedureConverter.ParseAndConvert(SchemaMapper, file, fileContents, m_Database),
                m_Database.Procedures, schemaFolder, ObjectType.Procedure, m_FilteringDataSource);
        }

        private void PopulateTables(string schemaFolder)
        {
            StatusMessage(StatusMessages.Tables);
            Populate(
                (fileContents, file) => ParsedTableConverter.ParseAndConvert(SchemaMapper, fileContents, m_Database),
                m_Database.Tables, ObjectType.Table, m_FilteringDataSource, schemaFolder);
        }

        private void PopulateIndexes(string schemaFolder)
        {
            StatusMessage(StatusMessages.Indexes);
            Populate(
                (fileContents, file) => ParsedIndexConverter.ParseAndConvert(SchemaMapper, fileContents, m_Database),
                m_Database.Indexes, schemaFolder, ObjectType.Index, m_FilteringDataSource);
        }

        private void PopulateSynonyms(string schemaFolder)
        {
            StatusMessage(StatusMessages.Synonyms);
            Populate(
                (fileContents, file) => ParsedSynonymConverter.ParseAndConvert(SchemaMapper, fileContents, m_Database),
                m_Database.Synonyms, schemaFolder, ObjectType.Synonym, m_FilteringDataSource);
        }

        private void PopulatePublicSynonyms(string schemaFolder)
        {
            StatusMessage(StatusMessages.PublicSynonyms);
            Populate(
                (fileContents, file) => ParsedPublicSynonymConverter.ParseAndConvert(SchemaMapper, fileContents, m_Database),
                m_Database.PublicSynonyms, schemaFolder, ObjectType.PublicSynonym, m_FilteringDataSource);
        }

        private void PopulateQueueTables(string schemaFolder)
        {
            StatusMessage(StatusMessages.QueueTables);
            Populate((fileContents, file) => ParsedQueueTableConverter.ParseAndConvert(SchemaMapper, file, fileContents, m_Database), m_Database.QueueTables,
                     schemaFolder, ObjectType.QueueTable, m_FilteringDataSource);
        }

        private void PopulateQueue(string schemaFolder)
        {
            StatusMessage(StatusMessages.Queues);
            Populate((fileContents, file) => ParsedQueueConverter.ParseAndConvert(SchemaMapper, file, fileContents, m_Database), m_Database.Queues, schemaFolder,
                     ObjectType.Queue, m_FilteringDataSource);
        }

        private void PopulateJobs(string schemaFolder)
        {
            StatusMessage(StatusMessages.Jobs);
            Populate((fileContents, file) => ParsedJobConverter.ParseAndConvert(SchemaMapper, fileContents, m_Database), m_Database.Jobs, schemaFolder,
                     ObjectType.Job, m_FilteringDataSource);
        }

        private void PopulateSchedules(string schemaFolder)
        {
            StatusMessage(StatusMessages.Schedules);
            Populate((fileContents, file) => ParsedScheduleConverter.ParseAndConvert(SchemaMapper, fileContents, m_Database), m_Database.Schedules, schemaFolder,
                     ObjectType.Schedule, m_FilteringDataSource);
        }

        /// <summary>
        /// Object privileges use the serial PopulateObjGrants instead of the generic parallel
        /// Populate.
        /// </summary>
        private void PopulateUserObjectPrivileges(string schemaFolder)
        {
            StatusMessage(StatusMessages.ObjectPrivileges);
            PopulateObjGrants(schemaFolder, m_FilteringDataSource);
        }

        private void PopulateUserSystemPrivileges(string schemaFolder)
        {
            StatusMessage(StatusMessages.SystemPrivileges);
            // A null filtering source means system privilege scripts are never passed to
            // FilterFolder.
            Populate((fileContents, file) => ParsedUserSystemPrivilegesConverter.ParseAndConvert(fileContents, m_Database),
                     m_Database.UserSystemPrivileges, schemaFolder, ObjectType.UserSystemPrivileges, null);
        }

        private void PopulateUserRolePrivileges(string schemaFolder)
        {
            StatusMessage(StatusMessages.RolePrivileges);
            Populate(
                (fileContents, file) => ParsedUserRolePrivilegesConverter.ParseAndConvert(fileContents, m_Database),
                m_Database.UserRolesPrivileges, schemaFolder, ObjectType.UserRolePrivileges, null);
        }

        private void PopulateUserProgUnitPrivileges(string schemaFolder)
        {
            StatusMessage(StatusMessages.RolePrivileges);
            Populate(
                (fileContents, file) => ParsedUserProgUnitPrivilegesConverter.ParseAndConvert(fileContents, m_Database),
                m_Database.UserProgUnitPrivileges, schemaFolder, ObjectType.UserProgUnitPrivileges, null);
        }

        /// <summary>
        /// Same as the overload below with schemaFolder before objectType; both forward to the core
        /// Populate with a reader that loads the whole file and passes it through
        /// GetOracleFriendlyString, then call CheckCancel.
        /// </summary>
        private void Populate<T>(Func<string, string, T> parseFunc, SchemaObjectCollection<T> objectCollection,
                                 string schemaFolder, ObjectType objectType,
                                 IFilteringDataSource filteringDataSource)
            where T : ISchemaObject
        {

            // The named schemaFolder argument selects the core overload with schemas left null, so
            // files come from the schema folder.
            this.Populate(parseFunc, f => StringUtils.GetOracleFriendlyString(FileWrapper.ReadAllText(f)), objectCollection, objectType, filteringDataSource, schemaFolder: schemaFolder);
            CheckCancel();
        }

        /// <summary>
        /// Forwards to the core Populate with the default file reader; schemas, when given, replace
        /// schemaFolder as the source of folders.
        /// </summary>
        private void Populate<T>(Func<string, string, T> parseFunc, SchemaObjectCollection<T> objectCollection, ObjectType objectType, IFilteringDataSource filteringDataSource,
                  string schemaFolder = null, IEnumerable<string> schemas = null)
            where T : ISchemaObject
        {
            Populate(
                parseFunc,
                f => StringUtils.GetOracleFriendlyString(FileWrapper.ReadAllText(f)),
                objectCollection,
                objectType, filteringDataSource, schemas, schemaFolder);
            CheckCancel();
        }

        /// <summary>
        /// Lists the type's .sql files, may filter them, then parses them in parallel into
        /// objectCollection. Each parsed object is recorded against its path relative to the root.
        /// An unmapped object type is logged as an error and skipped, and an empty listing returns
        /// before any filtering.
        /// </summary>
        private void Populate<T>(Func<string, string, T> parseFunc, Func<string, string> fileRead,
                                 SchemaObjectCollection<T> objectCollection, ObjectType objectType,
                                 IFilteringDataSource filteringDataSource,
                                 IEnumerable<string> schemas = null, string schemaFolder = null)
            where T : ISchemaObject
        {
            CheckCancel();
            string folderName;
            if (!m_DirectoryNames.TryGetValue(objectType, out folderName))
            {
                s_Logger.Error("Error determining folder for object type {0}", objectType);
                return;
            }
            string[] sqlFiles = GetFilesFromFolder(folderName, schemaFolder, schemas);
            if (sqlFiles.Length == 0)
            {
                return; //Nothing to Parse, so exit
            }
            // Types in s_IgnoreRulesObjectAfterPopulate skip file filtering here; the rest are
            // filtered against ScriptDirectory, which GetFilesFromFolder has just set.
            if (!s_IgnoreRulesObjectAfterPopulate.Contains(objectType)) // these types are filtered after populate
            { 
                if (filteringDataSource != null && filteringDataSource.IsActiveFilter)
                {
                    sqlFiles = filteringDataSource.FilterFolder(sqlFiles, ScriptDirectory, objectType.ToString());
                }
            }
            int scriptsFolderLength = m_ScriptsFolder.Length;
            // Files of one type are parsed concurrently, so parseFunc, objectCollection.Add and
            // AddScriptFile are all called from several threads at once. An exception from any
            // worker comes out of Parallel.ForEach wrapped in an AggregateException.
            Parallel.ForEach(sqlFiles, sqlFile =>
            {

                string fileNameOnly = sqlFile.Substring(scriptsFolderLength).TrimStart(new []{Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar});
                // The read happens before the try, so a read failure is not wrapped in
                // ScriptPopulationException.
                string scriptContent = fileRead(sqlFile);
                try
                {
                    string fileName = Path.GetFileNameWithoutExtension(sqlFile);
                    scriptContent = TrimFileContents(scriptContent);
                    // The lambdas receive contents first and the extension-less file name second.
                    T parsedObject = parseFunc(scriptContent, fileName);
                    // Runs before the null check; it returns at once for null, and an object from
                    // an unrequested schema is still added below.
                    CheckIfSchemaIsAvailableInMappedSchemas(parsedObject, objectType, sqlFile, schemaFolder);
                    if (parsedObject != null)
                    {
                        objectCollection.Add(parsedObject);
                        m_Database.AddScriptFile(parsedObject, fileNameOnly);
                    }
                }
                catch (Exception e)
                {
                    // Collects the message of the exception and of each inner one. An outer "A"
                    // with inner "B" gives "A\t\nB" in the thrown exception's text.
                    var innerExceptionMessages = new List<string>();
                    Exception exception = e;
                    //Add all the inner exception messages, to get the real error.
                    do
                    {
                        innerExceptionMessages.Add(exception.Message);
                        exception = exception.InnerException;
                    } while (exception != null);

                    throw new ScriptPopulationException(sqlFile, scriptContent,
                                                        "Failed to parse file {1} - {0}", e,
                                                        String.Join("\t\n", innerExceptionMessages), sqlFile);
                }
            });
        }

        /// <summary>
        /// Records an object as ignored when its schema is set and not requested. The folder shown
        /// is the file's grandparent: for "&lt;root&gt;/HR/Tables/T.sql" that is the full path of
        /// "HR", with schemaFolder as the fallback when it is missing.
        /// </summary>
        private void CheckIfSchemaIsAvailableInMappedSchemas<T>(T obj, ObjectType objectType, string path, string schemaFolder) where T : ISchemaObject
        {
            if (obj == null) return;
            if (string.IsNullOrEmpty(obj.Schema)) return;
            if (m_Schemas.Contains(obj.Schema)) return;

            var pathFolder = new DirectoryInfo(path).Parent?.Parent?.FullName;
            if (string.IsNullOrEmpty(pathFolder))
                pathFolder = schemaFolder;

            var ignoredObject =
                new KeyValuePair<string, IgnoredObject>(objectType.ToString(),
                                                        new IgnoredObject
                                                            {
                                                                Name = obj.Name,
                                                                Schema = obj.Schema,
                                                                PathFolder = pathFolder
                                                            });

            // Called from parallel parse workers, so additions to the shared list are serialized.
            lock (m_IgnoredObjects)
            {
                m_IgnoredObjects.Add(ignoredObject);
            }
        }

        /// <summary>
        /// Writes one line per ignored object to a separate logger, such as: Table - SCOTT.EMP in
        /// schema folder "&lt;root&gt;/HR".
        /// </summary>
        private void AddInformationAboutIgnoredObjectsToLog()
        {
            if (!m_IgnoredObjects.Any()) return;

            string point = "\"";
            IMessageLogger logger = LogManager.GetLogger("Ignored objects");
            logger.Info("Objects from script folder " + point + m_ScriptsFolder + point + " listed below have wrong schema name.");
            foreach (var ignoredObj in m_IgnoredObjects)
                logger.Info(ignoredObj.Key + " - " + ignoredObj.Value?.Schema + "." + ignoredObj.Value?.Name + " in schema folder " + point + ignoredObj.Value?.PathFolder + point);
        }

        /// <summary>
        /// Reads object privilege scripts one file at a time. Each file may yield several privilege
        /// objects, and all of them are recorded against the file. RebuildObjectGrants is set when
        /// any privilege's name does not match its file name.
        /// </summary>
        private void PopulateObjGrants(string schemaFolder, IFilteringDataSource filteringDataSource)
        {
            CheckCancel();
            ObjectType objectType = ObjectType.UserObjectPrivileges;
            string folderName;

            if (!m_DirectoryNames.TryGetValue(objectType, out folderName))
            {
                s_Logger.Error("Error determining folder for object type {0}", objectType);
                return;
            }
            // Unlike the generic Populate, the folder is built here and passed to FilterFolder
            // directly, and ScriptDirectory is not changed.
            string filesPath = Path.Combine(m_ScriptsFolder, schemaFolder, folderName);
            if (!DirectoryWrapper.Exists(filesPath))
            {
                return; //Folder doesn't exist
            }
            SchemaReplaceHelper.Instace(m_SchemaMapping, schemaFolder);
            string[] sqlFiles = DirectoryWrapper.GetFiles(filesPath, "*.sql", SearchOption.AllDirectories);
            if (filteringDataSource != null && filteringDataSource.IsActiveFilter)
            {
                sqlFiles = filteringDataSource.FilterFolder(sqlFiles, filesPath, objectType.ToString());
            }
            int scriptsFolderLength = m_ScriptsFolder.Length;
            foreach (string sqlFile in sqlFiles)
            {
                string fileNameOnly = sqlFile.Substring(scriptsFolderLength).TrimStart(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
                string scriptContent = StringUtils.GetOracleFriendlyString(FileWrapper.ReadAllText(sqlFile));
                
                try
                {
                    
                    string fileName = Path.GetFileNameWithoutExtension(sqlFile);
                    scriptContent = TrimFileContents(scriptContent);
                    // A file that is empty after trimming is skipped without parsing.
                    if (string.IsNullOrEmpty(scriptContent))
                        continue;
                    IEnumerable<IUserObjectPrivileges> privileges = ParsedUserObjectPrivilegesConverter.ParseAndConvert(SchemaMapper, scriptContent, m_Database);

                    var equal = false;
                    foreach (var privilege in privileges)
                    {
                        // equal becomes true when IsEqual reports that the privilege name and the
                        // file name differ.
                        if (!IsEqual(privilege, fileName))
                            equal = true;

                        m_Database.AddScriptFile(privilege, fileNameOnly);
                    }
                    // The |= keeps the flag true once any file has set it, including files from
                    // earlier schemas.
                    m_Database.RebuildObjectGrants |= equal;
                }
                catch (Exception e)
                {
                    // Unlike the generic Populate, only the outer exception's message is put in
                    // the text.
                    throw new ScriptPopulationException(sqlFile, scriptContent,
                                                        "Failed to parse file {1} - {0}", e,
                                                        e.Message, sqlFile);
                }
            }
            CheckCancel();
        }

        /// <summary>
        /// Names containing a character not allowed in file names are compared piece by piece after
        /// splitting both names on those characters plus '_', '/' and '-'. "HR/EMP_GRANTS" and
        /// "HR_EMP_GRANTS" both become ["HR","EMP","GRANTS"] and match. Other names must equal the
        /// file name exactly, with case-sensitive ordinal comparison.
        /// </summary>
        private static bool IsEqual(IUserObjectPrivileges obj, string defaultObjectName)
        {
            char[] invalidChar = { '/', '\\', ':', '?', '*', '<', '>', '|' };
            if (obj.Name.IndexOfAny(invalidChar) >= 0)
            {
                char[] splitChar = new[] { '_', '/', '-' }.Concat(invalidChar).ToArray();
                var names = obj.Name.Split(splitChar);
                var defName = defaultObjectName.Split(splitChar);

                if (names.Length != defName.Length)
                    return false;

                return !names.Where((t, i) => !t.Equals(defName[i])).Any();
            }
            return obj.Name == defaultObjectName;
        }

        /// <summary>
        /// Strips trailing CR and LF characters, then one trailing '/'. "CREATE ...;\r\n/\r\n"
        /// becomes "CREATE ...;\r\n". A slash followed by spaces is left alone, because only CR and
        /// LF are trimmed first.
        /// </summary>
        private string TrimFileContents(string fileContents)
        {
            fileContents = fileContents.TrimEnd(new [] {'\r','\n'});
            if (fileContents.EndsWith("/"))
            {
                return fileContents.Substring(0, fileContents.Length-1);
            }
            return fileContents;
        }


        #region IDependenciesPopulator Members

        /// <summary>
        /// Always an empty collection; dependencies live in the populated database.
        /// </summary>
        public IEnumerable<Dependency> GetDependencies(IEnumerable<string> schemas)
        {
            return new Collection<Dependency>();
        }

        #endregion

        /// <summary>
        /// Shared by every parse lambda; Populate and PopulateMaterializedViewDependencies change
        /// CurrentDefaultSchema between parses.
        /// </summary>
        public IFolderSchemaMapper SchemaMapper { get; set; }

        #region IDisposable Members

        public void Dispose()
        {
            //intentionally left blank
        }

        #endregion

        #region Static Helper Methods

        /// <summary>
        /// Returns an empty array when the folder has no information file, instead of trying to
        /// load one.
        /// </summary>
        public static string[] GetSchemas(string path)
        {
            if (!IsExistingScriptsFolder(path))
            {
                return new string[0];
            }
            DatabaseInformationFile fileInformation = DatabaseInformationFile.LoadFromDirectory(path);
            return fileInformation.Schemas.ToArray();
        }

        public static bool IsExistingScriptsFolder(string path)
        {
            return DatabaseInformationFile.HasXmlFileInDirectory(path);
        }

        /// <summary>
        /// Loads the information file without checking IsExistingScriptsFolder first, unlike
        /// GetSchemas and RequiresUpgrade.
        /// </summary>
        public static DatabaseVersion GetDatabaseVersionString(string path)
        {
            DatabaseInformationFile fileInformation = DatabaseInformationFile.LoadFromDirectory(path);
            return fileInformation.DatabaseVersion;

        }

        /// <summary>
        /// A folder without an information file is reported as not needing an upgrade.
        /// </summary>
        public static bool RequiresUpgrade(string path)
        {
            if (!IsExistingScriptsFolder(path))
            {
                return false;
            }
            DatabaseInformationFile fileInformation = DatabaseInformationFile.LoadFromDirectory(path);
            return fileInformation.RequiresUpgrade;
        }

        #endregion

        /// <summary>
        /// With a schema list, files come from "&lt;root&gt;/&lt;schema&gt;/&lt;type folder&gt;"
        /// for each schema name as given. Otherwise they come from the single mapped schema folder.
        /// Either way ScriptDirectory is left pointing at the last folder listed.
        /// </summary>
        private string[] GetFilesFromFolder(string folderName, string schemaFolder, IEnumerable<string> schemas)
        {
            var arr = new List<string>();
            if (schemas != null)
            {
                PopulateMaterializedViewDependencies(schemas, arr, folderName);
            }
            else
            {
                ScriptDirectory = Path.Combine(m_ScriptsFolder, schemaFolder, folderName);
                PopulateFilesFromFolder(arr);
            }
           return arr.ToArray();
        }

        /// <summary>
        /// Appends every .sql file under ScriptDirectory, including nested subfolders; a missing
        /// folder adds nothing.
        /// </summary>
        private void PopulateFilesFromFolder(List<string> arr)
        {

            if (DirectoryWrapper.Exists(ScriptDirectory))
            {
                string[] pathForObject = DirectoryWrapper.GetFiles(ScriptDirectory, "*.sql", SearchOption.AllDirectories);
                arr.AddRange(pathForObject);
                
            }
        }

        /// <summary>
        /// Uses each schema name directly as its folder name and sets it as the mapper's default
        /// schema, so the last schema stays current afterwards.
        /// </summary>
        private void PopulateMaterializedViewDependencies(IEnumerable<string> schemas, List<string> arr, string folderName)
        {
            foreach (string schema in schemas)
            {
                SchemaMapper.CurrentDefaultSchema = schema;
                ScriptDirectory = Path.Combine(m_ScriptsFolder, schema, folderName);
                PopulateFilesFromFolder(arr);
            }
        }

        /// <summary>
        /// Subfolder name for each object type under a schema folder. A type missing from this map
        /// is skipped with an error in Populate and PopulateObjGrants and adds nothing in
        /// CountTotalSqlFiles.
        /// </summary>
        private readonly Dictionary<ObjectType, string> m_DirectoryNames =
            new Dictionary<ObjectType, string>
                {
                    {ObjectType.Function, "Functions"},
                    {ObjectType.Index, "Indexes"},
                    {ObjectType.MaterializedView, "MaterializedViews"},
                    {ObjectType.MaterializedViewLog, "MaterializedViewLogs"},
                    {ObjectType.Package, "Packages"},
                    {ObjectType.PackageBody, "PackageBodies"},
                    {ObjectType.Procedure, "Procedures"},
                    {ObjectType.PublicSynonym, "PublicSynonyms"},
                    {ObjectType.Sequence, "Sequences"},
                    {ObjectType.Synonym, "Synonyms"},
                    {ObjectType.Table, "Tables"},
                    {ObjectType.Trigger, "Triggers"},
                    {ObjectType.Type, "Types"},
                    {
                        ObjectType.UserObjectPrivileges, "UserObjectPrivileges"
                    },
                    {
                        ObjectType.UserSystemPrivileges, "UserSystemPrivileges"
                    },
                    {ObjectType.UserRolePrivileges, "UserRolePrivileges"},
                    {
                        ObjectType.UserProgUnitPrivileges, "UserProgUnitPrivileges"
                    },
                    {ObjectType.View, "Views"},

                    {ObjectType.QueueTable, "QueueTables"},
                    {ObjectType.Queue, "Queues"},
                    {ObjectType.Job, "Jobs"},
                    {ObjectType.Schedule, "Schedules"}
                };

       
    }
}
