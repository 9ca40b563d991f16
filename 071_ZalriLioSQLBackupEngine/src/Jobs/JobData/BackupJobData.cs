/*
 * Describes a job that has exactly one backup step: which databases it touches, how long its last
 * runs took and whether it is encrypted. The constructor finds that single step once, and every
 * other member reads its command's DatabaseSelection, BackupType or Password. Database names and
 * identities are computed on first access and then kept for the object's lifetime, so later
 * changes on the server are not picked up. An identity array holding only
 * PhysicalHierarchyItem.InvalidIdentity stands for every database on the server, and both
 * AffectedDatabase and AffectsDatabase read it that way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLBackup.Engine.Commands;
using ZalriLio.SQLBackup.Engine.Commands.Options;

namespace ZalriLio.SQLBackup.Engine.Jobs.JobData
{
    public class BackupJobData : SQLBackupJobData
    {
        private readonly Job m_job;
        private readonly BackupJobStep m_uniqueBackupJobStep; 

        /// <summary>
        /// These caches are filled lazily: null means not yet computed, while an empty array is a
        /// computed answer of no databases.
        /// </summary>
        private int[] m_databaseIdentitiesCached;
        private string[] m_databaseNamesCached;

        internal BackupJobData(Job job)
        {
            m_job = job;
            // Null here means the job has zero backup steps, or two or more, and both cases are
            // rejected below.
            m_uniqueBackupJobStep = FindUniqueBackupJobStep(job);

            if (m_uniqueBackupJobStep == null)
            {
                throw new Exception("Job step is not backup job step");
            }
        }

        public BackupJobStep BackupJobStep
        {
            get { return m_uniqueBackupJobStep; }
        }

        public TimeSpan LastSuccessfulRunDuration
        {
            get
            {
                // The selection is resolved against the live server on every call, with nothing
                // cached. Each database adds its most recent backup duration of this job's backup
                // type, so databases taking 2, 5 and 1 minutes give 8 minutes.
                IList<Database> databases = EngineUtilities.GetSelectedDatabases(Server, m_uniqueBackupJobStep.Command.DatabaseSelection);

                TimeSpan result = TimeSpan.Zero;

                foreach (Database database in databases)
                {
                    result += DataManager.GetMostRecentBackupDuration(database, m_uniqueBackupJobStep.Command.BackupType.Type);
                }
                
                return result;
            }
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
                // Only a single concrete identity yields a database; the all-databases sentinel or
                // several identities give null.
                if ((DatabaseIdentities != null) 
                    && (DatabaseIdentities.Length == 1) 
                    && (DatabaseIdentities[0] != PhysicalHierarchyItem.InvalidIdentity))
                {
                    Database database = PhysicalHierarchyItem.GetByIdentity(DatabaseIdentities[0]) as Database;

                    // The identity lookup is not limited to this server, so a database found under
                    // another server is rejected.
                    if ((database != null) && (database.Server == Server))
                    {
                        return database;
                    }
                }

                return null;
            }
        }

        public override BackupType BackupType
        {
            get
            {
                return BackupJobStep.Command.BackupType;
            }
        }

        public override bool AffectsDatabase(Database database)
        {
            // This check comes first because identities, and the all-databases sentinel, only
            // apply on the job's own server.
            if (database.Server != Server)
            {
                return false;
            }
            // An empty array comes from a select-all-and-exclude selection, meaning the job backs
            // up nothing.
            if ((DatabaseIdentities == null) || (DatabaseIdentities.Length == 0))
            {
                return false;
            }
            // The sentinel means every database on this server, so any database that passed the
            // server check matches.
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

        public override IDictionary<Database, TimeSpan> GetLastSuccessfulRunDurationsPerDatabase()
        {
            Dictionary<Database, TimeSpan> resultDict = new Dictionary<Database, TimeSpan>();

            foreach (Database database in EngineUtilities.GetSelectedDatabases(Server, m_uniqueBackupJobStep.Command.DatabaseSelection))
            {
                TimeSpan duration = DataManager.GetMostRecentBackupDuration(database, m_uniqueBackupJobStep.Command.BackupType.Type);
                // Add throws if the selection yields the same Database twice.
                resultDict.Add(database, duration);
            }

            return resultDict;
        }

        public override bool IsEncrypted
        {
            // Encryption is judged only by whether the command carries a password.
            get { return BackupJobStep.Command.Password != null; }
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
                return m_databaseIdentitiesCached;
            }
        }

        private void CacheDatabaseNames()
        {
            var backupDbSelection = m_uniqueBackupJobStep.Command.DatabaseSelection;

            // Selecting all and excluding all leaves nothing, so no server lookup is needed.
            if ((backupDbSelection.SelectAll) && (backupDbSelection.Exclude))
            {
                //No databases are included.
                m_databaseNamesCached = new string[0];
            }
            else
            {
                List<string> databaseNames = new List<string>();
                // Either flag on its own needs the server's current database list to expand. With
                // neither flag set, the command names the databases directly.
                if(
                    (backupDbSelection.SelectAll && !backupDbSelection.Exclude) || 
                    (!backupDbSelection.SelectAll && backupDbSelection.Exclude))
                {
                    //We need to generate the list of databases to back-up.
                    IList<Database> selectedDatabases = EngineUtilities.GetSelectedDatabases(Server, backupDbSelection);
                    databaseNames.AddRange(selectedDatabases.Select(db => db.Name));
                }
                else
                {
                    //We can just read the list from the command.
                    databaseNames.AddRange(backupDbSelection.DatabaseNames);
                }

                // Sorting gives callers the same order whichever branch produced the names.
                databaseNames.Sort();
                m_databaseNamesCached = databaseNames.ToArray();
            }
        }

        private void CacheDatabaseIdentities()
        {
            // This is set before any early return, so the excluded-all case caches an empty,
            // non-null array and is not recomputed.
            m_databaseIdentitiesCached = new int[0];

            DatabaseSelection backupDbSelection = m_uniqueBackupJobStep.Command.DatabaseSelection;

            if (backupDbSelection.SelectAll)
            {
                if (backupDbSelection.Exclude)
                {
                    //Every database is excluded, so return no identities.
                    return;
                }
                else
                {
                    //The invalid identity is used for "all databases".
                    m_databaseIdentitiesCached = new[] { PhysicalHierarchyItem.InvalidIdentity };
                    return;
                }
            }

            // An exclusion list with no names equals selecting everything, so it collapses to the
            // sentinel instead of listing the server's databases.
            if (backupDbSelection.Exclude)
            {
                if(backupDbSelection.DatabaseNames == null || backupDbSelection.DatabaseNames.IsEmpty)
                {
                    //There are no databases excluded from the backup, so the backup job applies to them all
                    //We can cache the answer.
                    m_databaseIdentitiesCached = new[] { PhysicalHierarchyItem.InvalidIdentity };
                    return;
                }

                //We need to exclude specific databases, so we list the databases that remain selected.
            }

            // This is reached for an explicit include list or a non-empty exclusion list, and the
            // array is sized to the resolved list.
            IList<Database> selectedDatabases = EngineUtilities.GetSelectedDatabases(Server, backupDbSelection);
            m_databaseIdentitiesCached = new int[selectedDatabases.Count];

            int nextIndex = 0;
            foreach (Database selectedDatabase in selectedDatabases)
            {
                m_databaseIdentitiesCached[nextIndex++] = selectedDatabase.Identity;
            }
        }

        public static bool IsBackupJob(Job job)
        {
            // A job qualifies only with exactly one backup step and no restore step anywhere among
            // its steps.
            bool result = FindUniqueBackupJobStep(job) != null;

            foreach (JobStep jobStep in job.Steps)
            {
                if(jobStep is RestoreJobStep)
                {
                    result = false;
                }
            }
            return result;
        }
        private static BackupJobStep FindUniqueBackupJobStep(Job job)
        {
            int backupJobStepCount = 0;
            BackupJobStep uniqueBackupJobStep = null;

            foreach (JobStep jobStep in job.Steps)
            {
                BackupJobStep backupJobStep = jobStep as BackupJobStep;
                if (backupJobStep != null)
                {
                    // The first backup step is kept. A second sets the result back to null, and
                    // once the count is non-zero any later one leaves it null, so steps [backup,
                    // other, backup] return null.
                    uniqueBackupJobStep = (backupJobStepCount == 0 ? backupJobStep : null);
                    backupJobStepCount++;
                }
            }
            return uniqueBackupJobStep;
        }
    }
}
