/*
 * Reads schema metadata from one live Oracle database. The constructor opens a connection.
 * Initialize works out which schemas to populate, reads the server version and permissions, probes
 * which dictionary views can be queried, and builds the object selector and the script set. After
 * that, ExecuteScript returns a reader for one script type, and ExecuteDependencies runs a list of
 * scripts one after another through UnionReader, which shows them as one row stream. m_Selector
 * and m_DbScripts stay null until Initialize runs, unless the instance came from
 * CreateInitialized, so Initialize must come before any script or dependency call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Population;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.Utils.DataReaders;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.Logging;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Encapsulates the work involved in populating a single database.
    /// Basically this wraps up the SQL we use to populate the database
    /// and the data reader in which the data is returned.
    /// </summary>
    internal sealed class DatabaseReader : DisposableBase, IScriptExecutor
    {
        private readonly ILiveDataSource m_DataSource;
        private readonly Options m_Options;
        private readonly IFilteringDataSource m_FilteringDataSource;
        private readonly bool m_CheckForData;

        private ObjectSelector m_Selector;
        private DatabaseScripts m_DbScripts;
        private IList<KeyValuePair<string, bool>> m_AllSchemas;

        /// <summary>
        /// Static, so one lock is shared by every DatabaseReader; it keeps the dba flag and the
        /// script text read together consistent with a concurrent switch to non-dba mode.
        /// </summary>
        private static readonly object ExecuteScript_GetScript_LockObj = new object();
        private readonly IMessageLogger m_Logger;
        private readonly IDatabaseIdentifier m_Identifier;
        private readonly IDatabaseAdapter m_Connection;
        private readonly bool m_IgnoreCheckingSchemaExists;
        private readonly IDatabaseAdapterFactory m_DatabaseAdapterFactory;

        public DatabaseReader(ILiveDataSource dataSource, Options options, bool checkForData, IFilteringDataSource filteringDataSource, IDatabaseAdapterFactory databaseAdapterFactory)
        {
            m_DataSource = dataSource;
            m_Options = options;
            m_CheckForData = checkForData;
            m_FilteringDataSource = filteringDataSource;
            m_Identifier = dataSource.GetDatabaseIdentifier();
            m_DatabaseAdapterFactory = databaseAdapterFactory;
            m_Connection = databaseAdapterFactory.GetConnection(m_DataSource, "DatabaseReader");
            m_Logger = ZalriLio.Shared.Utils.Utils.Log;
            m_IgnoreCheckingSchemaExists = options.Contains(Option.IgnoreCheckingSchemaExists);
        }

        /// <summary>
        /// Makes a second reader with its own connection from the factory but the same version,
        /// selector, script set and schema list. These are reference assignments, so both readers
        /// share one selector and one script set. Because Initialized is set, Initialize on the
        /// copy returns the cached list without querying.
        /// </summary>
        public DatabaseReader CreateInitialized()
        {
            return new DatabaseReader(m_DataSource, m_Options, m_CheckForData, m_FilteringDataSource, m_DatabaseAdapterFactory)
            {
                DatabaseVersion = DatabaseVersion,
                m_Selector = m_Selector,
                m_DbScripts = m_DbScripts,
                m_AllSchemas = m_AllSchemas,
                Initialized = true
            };
        }

        /// <summary>
        /// Probes whether a query can run at all and turns any exception into false, logging it as
        /// a warning, so missing views or privileges only switch off optional features.
        /// </summary>
        private bool ScriptRunsWithoutException(string script, string logMessage)
        {
            try
            {
                ExecuteScalar(script);
            }
            catch (Exception ex)
            {
                ZalriLio.Shared.Utils.Utils.Log.Warn(logMessage + Environment.NewLine + "Script: " + script, ex);
                return false;
            }
            return true;
        }

        public IList<KeyValuePair<string, bool>> Initialize(ICollection<string> schemas)
        {
            // A second call returns the cached list and ignores the schemas passed in.
            if (Initialized) return m_AllSchemas;

            //get all the accessible schemas
            m_AllSchemas = InitMetaData(schemas);

            var permissions = GetListOfAccessiblePermissions(m_DataSource);
            var dbaMode = permissions.DbaUsers;
            ZalriLio.Shared.Utils.Utils.Log.Debug(dbaMode ? "Using dba mode" : "Using non-dba mode");
            // Restricted is true when all_operator_comments cannot be read. The In-Memory and ILM
            // probes run only on 12c or later, because && skips the query on older versions.
            // CollationForColumns depends on the version alone.
            var options = new DatabaseScriptOptions
            {
                DbaMode = dbaMode,
                Restricted = !ScriptRunsWithoutException("SELECT NULL FROM all_operator_comments", "Using restricted queries"),
                ReadImColumnLevel = DatabaseVersion >= DatabaseVersion.TwelveC && ScriptRunsWithoutException("SELECT 1 FROM DUAL WHERE EXISTS (SELECT 1 FROM SYS.V_$IM_COLUMN_LEVEL)", "Ignoring In-Memory column level options"),
                ReadIlmSystemTables = DatabaseVersion >= DatabaseVersion.TwelveC && ScriptRunsWithoutException("SELECT 1 FROM DUAL WHERE EXISTS (SELECT 1 FROM SYS.ILM$ a JOIN SYS.ILMPOLICY$ b ON b.policy# = a.policy#)", "Cannot read Ilm System tables, using data dictionary instead"),
                CheckForData = m_CheckForData,
                FilteringDataSource = m_FilteringDataSource,
                CollationForColumns = DatabaseVersion >= DatabaseVersion.TwelveC2,
            };
            // If no schemas were given, the selector gets the names flagged true by GetAllSchemas,
            // which is the current user. Otherwise it gets the caller's names with double quotes
            // trimmed from the ends, e.g. "\"HR\"" becomes HR. InitMetaData replaced only its own
            // copy of the argument, so the null or empty check here still sees the caller's value.
            m_Selector = new ObjectSelector((schemas == null || schemas.Count == 0 ? m_AllSchemas.Where(kv => kv.Value).Select(kv => kv.Key) : schemas.Select(s => s.Trim('"'))).ToList());
            m_DbScripts = new DatabaseScripts(m_Selector, DatabaseVersion, options, permissions);


            Initialized = true;

            return m_AllSchemas;
        }

        public bool Initialized { get; private set; }
        public bool? ExecutedAsDba { get; private set; }

        /// <summary>
        /// Returns whatever SetDba reports. The lock stops ExecuteScript from reading the dba flag
        /// and the script text on either side of the switch.
        /// </summary>
        public bool TryAgainAsNonDba()
        {
            lock (ExecuteScript_GetScript_LockObj) {
                return m_DbScripts.SetDba(false);
            }
        }

        public void SetDependencies(IEnumerable<ObjectReference> objects)
        {
            m_Selector.SetObjects(objects);
        }

        public IDataReader ExecuteDependencies(IEnumerable<string> schemas)
        {
            List<string> scripts;
            return ExecuteDependencies(schemas, out scripts);
        }

        /// <summary>
        /// No query runs here. UnionReader executes the first script on its first Read. The scripts
        /// are also handed back through the out parameter.
        /// </summary>
        internal IDataReader ExecuteDependencies(IEnumerable<string> schemas, out List<string> scripts)
        {
            if (m_Options[Option.FastDependencies])
                ZalriLio.Shared.Utils.Utils.Log.Warn("Fast dependencies enabled; some things may break");

            scripts = m_DbScripts.GetDependenciesScripts(schemas, m_Options[Option.FastDependencies]);
            return new UnionReader(scripts, this);
        }

        public IDataReader ExecuteScript(ScriptType type, Action checkCancel)
        {
            string scriptToExecute;
            bool scriptToExecuteAsDba;
            return ExecuteScript(type, checkCancel, out scriptToExecute, out scriptToExecuteAsDba);
        }

        /// <summary>
        /// IsDba and the script text are read under one lock so the reported mode matches the
        /// script. The query itself then runs outside the lock.
        /// </summary>
        internal IDataReader ExecuteScript(ScriptType type, Action checkCancel, out string script, out bool ExecutedAsDba )
        {
            ZalriLio.Shared.Utils.Utils.Log.Trace("Executing script type {0} - {1}", Convert.ToInt32(type), type);


            lock (ExecuteScript_GetScript_LockObj) {
                ExecutedAsDba = m_DbScripts.IsDba;
                script = m_DbScripts.GetScript(type);
            }

            return ExecuteReader(script);
        }

        static DatabaseReader()
        {
            ZalriLio.Logging.SharedUtilsLog.SharedUtils.Logging.Logger.LogDebug("Devart", "Devart.Data version 6.0.235.0");
            ZalriLio.Logging.SharedUtilsLog.SharedUtils.Logging.Logger.LogDebug("Devart", "Devart.Data.Oracle version 10.4.235.0");
        }

        /// <summary>
        /// TNS-based data sources carry their own Oracle home; any other source falls back to the
        /// default home.
        /// </summary>
        private static string GetHome(ILiveDataSource dataSource)
        {
            var tnsSettings = dataSource as ILiveTnsDataSource;
            return tnsSettings == null ? TNSNames.DefaultHome : tnsSettings.OracleHome;
        }

        public DatabaseVersion DatabaseVersion { get; set; }
    
        public string Identifier => m_Identifier.ToString();

        private IList<KeyValuePair<string, bool>> InitMetaData(ICollection<string> schemas)
        {
            // With no schemas requested, only the connected user's schema is matched.
            if (schemas == null || schemas.Count == 0) {
                var currentUser = DatabaseUtils.GetCurrentUser(m_Connection);
                m_Logger.Info("No schemas specified - populating current user schema: "+ currentUser);
                schemas = new[] { currentUser };
            }
            var result = GetAllSchemas(schemas);
            DatabaseVersion = DatabaseUtils.GetDatabaseVersion(m_Connection);
            return result;
        }

        private List<KeyValuePair<string, bool>> GetAllSchemas(IEnumerable<string> schemas)
        {
            var result = new List<KeyValuePair<string, bool>>();
            // Duplicates are removed first. Then every double quote is removed and single quotes
            // are trimmed from the ends, e.g. "'SCOTT'" becomes SCOTT. Matching against USERNAME
            // is an exact, case-sensitive string comparison.
            var schemasNotFound = new Set<string>(schemas).Select(x => x.Replace("\"", string.Empty).Trim('\'')).ToList();

            using (var schemasReader = DatabaseUtils.GetSchemasReader(m_Connection)) {
                while (schemasReader.Read()) {
                    bool found = false;
                    var username = (string) schemasReader["USERNAME"];
                    if (schemasNotFound.Contains(username))
                    {
                        found = true;
                        schemasNotFound.Remove(username);
                    }
                    // Every username the reader returns is added, so the result lists all visible
                    // schemas. Only the requested ones are flagged true.
                    result.Add(new KeyValuePair<string, bool>(username, found));
                    if (found) {
                        m_Logger.Debug("Populating schema {0}", username);
                    }
                }
            }
            // Names left in the list matched no username. They cause an exception unless
            // IgnoreCheckingSchemaExists is set, in which case they are dropped.
            if (schemasNotFound.Count > 0 && !m_IgnoreCheckingSchemaExists)
                throw new SchemaNotFoundException(typeof(SchemaNotFoundException), schemasNotFound.ToArray());
            return result;
        }

        public Permissions GetListOfAccessiblePermissions(ILiveDataSource dataSource)
        {
            // Permissions already attached to the data source take precedence; only if there are
            // none are they queried through a separate connection from the factory.
            var permissions = dataSource.PermissionsDba ?? DatabaseUtils.GetListOfAccessiblePermissions(dataSource, m_DatabaseAdapterFactory);
            var list = DatabaseUtils.GetPermissionsThatAllowAssignDbaPermissions(m_Connection);
            permissions.AssignAllPermissionsIfPossible(list, permissions);
            permissions.WriteToLogAvailablePermissions(permissions, list, m_Logger);
            return permissions;
        }

        public IDataReader ExecuteReader(string script)
        {
            m_Logger.Debug("-- Executing query\r\n{0};", script);
            var sw = new Stopwatch();
            sw.Start();
            // The timing covers only the time until the reader comes back, not fetching its rows.
            var reader = m_Connection.Execute(script);
            sw.Stop();
            m_Logger.Debug("Query returned reader in : {0} ms", sw.ElapsedMilliseconds);
            return reader;
        }

        private void ExecuteScalar(string query)
        {
            // The reader is disposed without reading any rows; success means only that the query
            // executed without an exception.
            using (m_Connection.Execute(query)) { }
        }

        protected override void Dispose(bool disposing)
        {
            // The connection belongs to this reader and is released only on an explicit Dispose,
            // not from a finalizer.
            if(disposing)
                m_Connection?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Joins the results of several queries that share one column layout into a single
        /// forward-only reader. One underlying reader is open at a time, and each is disposed
        /// before the next script runs.
        /// </summary>
        internal class UnionReader : DataReaderWrapper
        {
            private readonly IMessageLogger m_Logger;
            private readonly DatabaseReader m_DatabaseReader;
            private readonly List<string> m_Scripts;
            private int m_ScriptIndex;
            private int m_NumRecords;
            private readonly Dictionary<string, int> m_ColumnIndicesByName = new Dictionary<string,int>();
            private readonly Stopwatch m_FullReadTimer = new Stopwatch();
            private readonly Stopwatch m_SingleQueryTimer = new Stopwatch();

            internal UnionReader(List<string> scripts, DatabaseReader databaseReader)
            {
                m_Logger = LogManager.GetLogger(databaseReader.Identifier);
                m_Scripts = scripts;
                m_DatabaseReader = databaseReader;
            }

            public override bool Read()
            {
                // m_ScriptIndex is 0 before any script has run. After that, the current wrapped
                // reader belongs to script m_ScriptIndex - 1.
                if (m_ScriptIndex != 0)
                {
                    if (!m_SingleQueryTimer.IsRunning)
                        m_SingleQueryTimer.Restart();
                    if (base.Read())
                    {
                        m_NumRecords++;
                        return true;
                    }

                    // The current script has no more rows, so its reader is closed and control
                    // falls through to open the next script.
                    m_SingleQueryTimer.Stop();
                    WrapperReader.Dispose();
                    WrapperReader = null;
                    m_Logger.Debug("Reading dependencies step {1} took {0} ms for {2} records", m_SingleQueryTimer.ElapsedMilliseconds, m_ScriptIndex - 1, m_NumRecords);
                    m_NumRecords = 0;
                }

                if (m_ScriptIndex < m_Scripts.Count)
                {
                    if (m_ScriptIndex == 0)
                        m_FullReadTimer.Restart();

                    var script = m_Scripts[m_ScriptIndex];
                    var s = Stopwatch.StartNew();
                    WrapperReader = m_DatabaseReader.ExecuteReader(script);
                    s.Stop();
                    m_Logger.Debug("Executing Dependencies Script {3} : {0}{1}{0} took {2} ms", Environment.NewLine, script, s.ElapsedMilliseconds, m_ScriptIndex);
                    // The column map is built from the first script only. GetOrdinal, GetName and
                    // the string indexer assume every later script returns the same columns in the
                    // same order.
                    if (m_ColumnIndicesByName.Count == 0)
                    {
                        for (int i = 0; i < WrapperReader.FieldCount; i++)
                        {
                            m_ColumnIndicesByName.Add(WrapperReader.GetName(i), i);
                        }
                    }
                    m_ScriptIndex++;
                    // Calls Read again to fetch the first row of the script just opened, and this
                    // skips scripts that return no rows. Example: scripts [A, B] with A empty: A
                    // opens (index 1), Read finds no row, A is disposed, B opens (index 2), and
                    // Read returns B's first row.
                    return Read();
                }
                // Reached once every script is exhausted. Later calls come back here and return
                // false again.
                m_FullReadTimer.Stop();
                m_Logger.Debug("Total dependencies took {0} ms", m_FullReadTimer.ElapsedMilliseconds);
                return false;
            }

            public override bool NextResult()
            {
                throw new NotImplementedException("UnionReader.NextResult");
            }


            /// <summary>
            /// Reverse lookup by a linear scan of the name map; an index with no column throws.
            /// </summary>
            public override string GetName(int i)
            {
                foreach (var keyValuePair in m_ColumnIndicesByName)
                {
                    if (keyValuePair.Value == i)
                    {
                        return keyValuePair.Key;
                    }
                }
                throw new ArgumentOutOfRangeException();
            }

            public override int GetOrdinal(string name)
            {
                return m_ColumnIndicesByName[name];
            }

            /// <summary>
            /// Turns the name into the first script's ordinal, then reads the current row by
            /// position.
            /// </summary>
            public override object this[string name] => this[m_ColumnIndicesByName[name]];
        }
    }
}
