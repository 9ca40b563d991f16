using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLBackup.Engine.CommandLocation;
using ZalriLio.SQLBackup.Engine.Commands;
using ZalriLio.SQLBackup.Engine.Commands.Options;
using ZalriLio.SQLBackup.Engine.Functional;

namespace ZalriLio.SQLBackup.Engine.Jobs.JobData
{
    public sealed class RestoreJobData : SQLBackupJobData
    {
        private readonly BackupType m_BackupType;
        private readonly Job m_job;

        private int[] m_databaseIdentitiesCached;
        private string[] m_databaseNamesCached;

        internal RestoreJobData(Job job)
        {
            m_job = job;
            // Stays null if no restore step is found.
            m_BackupType = null;

            //
            //  this will get cached so the computing cost is not so big, and we can
            //  display as much as possible to the user that's useful
            foreach (JobStep jobStep in job.Steps)
            {
                RestoreJobStep restoreJobStep = jobStep as RestoreJobStep;
                if (restoreJobStep != null)
                {
                    if (m_BackupType == null)
                    {
                        //this is the first restore command we can find
                        //set it as our exemplar backuptype
                        m_BackupType = restoreJobStep.Command.BackupType;
                    } 
                    else
                    {
                        //if we're here then we have 2 restores
                        //this should make it obvious that the different backuptypes all cause different things
                        //to be sent to a restore server
                        m_BackupType = new BackupType(false, BackupTypes.All);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// A restore job has at least one restore step, no backup step, and every restore step
        /// targets the same single database; other steps are ignored.
        /// </summary>
        public static bool IsRestoreJob(Job job)
        {
            string currentDatabaseName = string.Empty;
            foreach (JobStep jobStep in job.Steps)
            {
                RestoreJobStep restoreJobStep = jobStep as RestoreJobStep;
                if (restoreJobStep == null)
                {
                    if (jobStep as BackupJobStep == null)
                    {
                        continue;
                    }
                    return false;
                }

                FList<string> databaseNames = restoreJobStep.LocatedCommand.Command.DatabaseSelection.DatabaseNames;
                // A restore naming other than exactly one database disqualifies the job.
                if (databaseNames.Length != 1)
                {
                    return false;
                }

                if (currentDatabaseName == string.Empty)
                {
                    // Exactly one database is named here.
                    currentDatabaseName = databaseNames[0];
                }
                else if (currentDatabaseName != databaseNames[0])
                {
                    return false;
                }
            }

            // True only when at least one restore step set a database name.
            return (currentDatabaseName != string.Empty);
        }

        public override string[] AffectedDatabaseNames
        {
            get
            {
                if (m_databaseNamesCached == null)
                {
                    CacheDatabaseNames();
                }

                return m_databaseNamesCached;
            }
        }

        public override Database AffectedDatabase
        {
            get
            {
                if ((DatabaseIdentities != null) && (DatabaseIdentities.Length == 1) && (DatabaseIdentities[0] != PhysicalHierarchyItem.InvalidIdentity))
                {
                    Database database = PhysicalHierarchyItem.GetByIdentity(DatabaseIdentities[0]) as Database;
                    if ((database != null) && (database.Server == Server))
                    {
                        return database;
                    }
                }
                return null;
            }
        }

        public override bool AffectsDatabase(Database database)
        {
            if (database.Server != m_job.Server)
            {
                return false;
            }
            if ((DatabaseIdentities == null) || (DatabaseIdentities.Length == 0))
            {
                return false;
            }

            //As we don't do much in the way of parsing the command to see
            //exactly which databases are being restored.
            if ((DatabaseIdentities.Length == 1) && (DatabaseIdentities[0] == PhysicalHierarchyItem.InvalidIdentity))
            {
                return true;
            }

            foreach (int databaseIdentity in DatabaseIdentities)
            {
                if (databaseIdentity == database.Identity)
                {
                    return true;
                }
            }

            return false;
        }

        public override BackupType BackupType
        {
            get
            {
               return m_BackupType;
            }
        }

        public override IDictionary<Database, TimeSpan> GetLastSuccessfulRunDurationsPerDatabase()
        {
            Dictionary<Database, TimeSpan> resultDict = new Dictionary<Database, TimeSpan>();

            // Restores report zero duration, since how long the restored backups took is not known
            // here.
            if (AffectedDatabase != null)
            {
                //We have no clue about the backups that will be restored and how long they took to execute, so return 0 as the execution time.
                resultDict[AffectedDatabase] = TimeSpan.Zero;
            }

            return resultDict;
        }

        public override bool IsEncrypted
        {
            get
            {
                // The job counts as encrypted if any one restore step carries a password.
                foreach (JobStep restoreObject in m_job.Steps)
                {
                    RestoreJobStep restore = restoreObject as RestoreJobStep;
                    if (restore != null)
                    {
                        if (restore.Command.Password != null)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        private Server Server
        {
            get { return m_job.Server; }
        }

        private int[] DatabaseIdentities
        {
            get
            {
                if (m_databaseIdentitiesCached == null)
                {
                    CacheDatabaseIdentities();
                }
                // An empty cached result is recomputed on each call, so only non-empty identity
                // lists are truly cached.
                if (m_databaseIdentitiesCached.Length == 0)
                {
                    CacheDatabaseIdentities();
                }
                return m_databaseIdentitiesCached;
            }
        }

        private void CacheDatabaseNames()
        {
            Dictionary<string, bool> databaseMap = new Dictionary<string, bool>();

            foreach (JobStep jobStep in m_job.Steps)
            {
                RestoreJobStep restoreJobStep = jobStep as RestoreJobStep;
                if (restoreJobStep != null)
                {
                    DatabaseSelection jobDatabaseSelection = restoreJobStep.Command.DatabaseSelection;

                    // Any exclude selection or select-all needs the server's current database
                    // list; only a plain include list is read from the command.
                    if( (jobDatabaseSelection.SelectAll && !jobDatabaseSelection.Exclude) ||
                        jobDatabaseSelection.Exclude)
                    {
                        //We cannot answer this question accurately from the restore command.
                        IList<Database> selectedDatabases = EngineUtilities.GetSelectedDatabases(Server, jobDatabaseSelection);

                        //Add each of the databases.
                        foreach (var selectedDatabase in selectedDatabases)
                        {
                            // The map drops duplicates when several restore steps name the same
                            // database.
                            databaseMap[selectedDatabase.Name] = true;
                        }
                    }
                    else
                    {
                        //The command itself holds all the information about what 
                        //databases are being restored to.
                        foreach (string databaseName in jobDatabaseSelection.DatabaseNames)
                        {
                            databaseMap[databaseName] = true;
                        }
                    }
                }
            }

            List<string> databaseNames = new List<string>(databaseMap.Keys);
            databaseNames.Sort();

            m_databaseNamesCached = databaseNames.ToArray();
        }

        private void CacheDatabaseIdentities()
        {
            Dictionary<int, bool> databaseIdMap = new Dictionary<int, bool>();
            foreach (JobStep jobStep in m_job.Steps)
            {
                RestoreJobStep restoreJobStep = jobStep as RestoreJobStep;
                if (restoreJobStep != null)
                {
                    DatabaseSelection jobDatabaseSelection = restoreJobStep.Command.DatabaseSelection;


                    // A select-all, or an exclude that removes nothing, makes the whole job apply
                    // to all databases, and the marker is returned at once regardless of other
                    // steps.
                    if( (jobDatabaseSelection.SelectAll && !jobDatabaseSelection.Exclude) ||
                        (jobDatabaseSelection.Exclude && (jobDatabaseSelection.DatabaseNames == null || jobDatabaseSelection.DatabaseNames.IsEmpty)))
                    {
                        //We cannot answer this question accurately from the restore command.
                        m_databaseIdentitiesCached = new[] { PhysicalHierarchyItem.InvalidIdentity };
                        return;
                    }
                    else
                    {
                        //The command itself holds all the information about what 
                        //databases are being restored to.
                        IList<Database> selectedDatabases = EngineUtilities.GetSelectedDatabases(Server, jobDatabaseSelection);

                        //Add each of the databases.
                        foreach (var selectedDatabase in selectedDatabases)
                        {
                            databaseIdMap[selectedDatabase.Identity] = true;
                        }
                    }

                    
                }
            }

            m_databaseIdentitiesCached = new int[databaseIdMap.Count];
            int i = 0;
            // The order of identities follows the dictionary and is not sorted.
            foreach (KeyValuePair<int, bool> kvp in databaseIdMap)
            {
                m_databaseIdentitiesCached[i] = kvp.Key;
                i += 1;
            }
        }
    }
}
