using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using ZalriLio.DalbeBex.Engine.Registration.ModelFactory;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromBackup;
using ZalriLio.DalbeBex.Engine.SmartAssembly;
using BackupUtils = ZalriLio.DalbeBex.Engine.Registration.ReadFromBackup.BackupUtils;

namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// Database read from backup files instead of a live server.
	/// </summary>
	public class BackupSetDatabase : Database
	{
		private IList<string> m_BackupFiles;

		[SmartAssembly.DoNotCapture]
		private IList<string> m_BackupPasswords;

		private IBackupConnection m_BackupConnection;
	    private bool m_GettingBackupSets;
        private IBackupSet m_BackupSet;

	    public IBackupConnection BackupConnection
	    {
	        get
	        {
	            IBackupConnection connection;
	            var storedConnection = m_BackupConnection;
                // A stored connection is used only while it is open; otherwise the loader's shared
                // connection is returned.
                if (storedConnection != null && storedConnection.State == ConnectionState.Open)
	            {
	                connection = storedConnection;
	            }
	            else
	            {
	                connection = BackupReaderLoader.BackupConnection;
	            }
	            return connection;
	        }
	    }

	    /// <summary>
		/// If this is true, when setting Passwords, incorrectly pasword set will dispose silently.
		/// This flag maily is used when testing passwords are present and correct.
		/// </summary>
		public bool IgnoreWrongPasswords { get; set; }

	    #region Overrides of Database

		public override void Dispose()
        {
            if (m_BackupConnection != null)
            {
                ((IDisposable)m_BackupConnection).Dispose();
                m_BackupConnection = null;
            }
		}

        /// <summary>
        /// This method looks at the specified backup set files and populates a list of the contained backup sets
        /// </summary>
        /// <param name="filePaths">Backup files to analyse</param>
        /// <param name="passwords">Passwords for the files, if present</param>
        /// <returns>List of backup sets contained in the backup set files</returns>
        [DoNotCaptureVariables]
        public IList<IBackupSet> GetBackupSets(IList<string> filePaths, IList<string> passwords = null)
        {
            // Marks that backup sets are being listed so CancelOperation can cancel even before
            // the connection reaches Connecting; the finally block always clears the flag.
            this.m_GettingBackupSets = true;
            IList<IBackupSet> result;
            try
            {
                if (filePaths == null || filePaths.Count == 0)
                {
                    // An empty list throws ArgumentNullException too, not only a null one.
                    throw new ArgumentNullException("filePaths", @"filePaths is not set.");
                }
                DatabaseSource = DatabaseSource.Backup;
                m_BackupConnection = BackupReaderLoader.BackupConnection;
                m_BackupFiles = filePaths;
                m_BackupPasswords = passwords;
                // With IgnoreWrongPasswords set, wrong passwords are passed on to be dropped
                // silently instead of failing.
                m_BackupConnection.ConnectionString = BackupUtils.MakeConnectionString(filePaths, passwords, null, IgnoreWrongPasswords);
                m_BackupConnection.Status = Status;
                result = m_BackupConnection.GetBackupSets();
                // Status is cleared only on success; if GetBackupSets throws, the connection keeps
                // this database's Status.
                m_BackupConnection.Status = null;
            }
            finally
            {
                m_GettingBackupSets = false;
            }

            return result;
        }

        public override Database Clone()
        {
            var db = base.Clone();
            var resultDb = (BackupSetDatabase) db;
            //see if populator requested a connection..
            if (BackupConnection != null)
            {
                // Goes through the BackupConnection property, so the clone gets a copy of the
                // shared loader connection when this one is not open.
                resultDb.m_BackupConnection = (IBackupConnection) ((ICloneable) BackupConnection).Clone();
            }
            else
            {
                resultDb.m_BackupConnection = null;
            }
            if (m_BackupSet != null)
            {
                resultDb.m_BackupSet = (IBackupSet) ((ICloneable) m_BackupSet).Clone();
            }
            else
            {
                resultDb.m_BackupSet = null;
            }
            resultDb.m_GettingBackupSets = m_GettingBackupSets;
            resultDb.IgnoreWrongPasswords = IgnoreWrongPasswords;
            if (m_BackupFiles == null)
            {
                resultDb.m_BackupFiles = null;
            }
            else
            {
                // The file and password lists are copied so the clone and the original do not
                // share them.
                resultDb.m_BackupFiles = new List<string>(m_BackupFiles.Count);
                foreach (var s in m_BackupFiles)
                {
                    resultDb.m_BackupFiles.Add(s);
                }
            }
            if (m_BackupPasswords == null)
            {
                resultDb.m_BackupPasswords = null;
            }
            else
            {
                resultDb.m_BackupPasswords = new List<string>(m_BackupPasswords.Count);
                foreach (var s in m_BackupPasswords)
                {
                    resultDb.m_BackupPasswords.Add(s);
                }
            }
            return resultDb;
        }

        protected internal override void RegisterForDataCompareInner(IDatabaseFactory idbFactory)
        {
            BackupDMVModel backupModel = null;
            var factory = idbFactory as DatabaseFactory;

            // Only a DatabaseFactory whose model is a BackupDMVModel supplies a connection;
            // otherwise the current one is kept.
            if (factory != null)
                backupModel = factory.DMVModel as BackupDMVModel;
            if (backupModel != null)
                m_BackupConnection = backupModel.BackupConnection;
        }

        public override void CancelOperation()
        {
            if (m_BackupConnection != null)
            {
                // Cancels only while backup sets are being listed or the connection is connecting;
                // the base cancel always runs.
                if (m_GettingBackupSets || m_BackupConnection.State == ConnectionState.Connecting)
                {
                    m_BackupConnection.CancelOperation();
                }
            }

            base.CancelOperation();
        }

	    public void Close()
        {
            if (BackupConnection != null && BackupConnection.State == ConnectionState.Open)
            {
                BackupConnection.Close();
            }
        }
        
	    /// <summary>
		/// This method tells us if a backupset contained one or more backup files are passwordprotected
		/// </summary>
		/// <param name="filePaths">Backup files to analyse</param>
		/// <returns>bool telling whether passwords are required or not</returns>
		public static bool IsPasswordRequired(IList<string> filePaths)
		{
            if (filePaths == null || filePaths.Count == 0)
            {
                throw new ArgumentNullException("filePaths", @"filePaths is not set.");
            }
			var bc = BackupReaderLoader.BackupConnection;
		    bc.ConnectionString = BackupUtils.MakeConnectionString(filePaths, null, null, false);

			return bc.IsPasswordRequired();
		}

        /// <summary>
        /// This method tells us if the source location is sensitive
        /// </summary>
        /// <param name="connProp">Connection properties</param>
        /// <returns>bool telling whether location is case sensitive or not</returns>
        [DoNotCaptureVariables]
        public static bool IsCaseSensitive(ConnectionProperties connProp)
        {
            // A throwaway Database supplies the temporary file manager the model needs.
            using (var db = new Database())
            using (var dmvModel = new BackupDMVModel(connProp.ConnectionString, db, db.TemporaryFileManager, true))
            {
                //to obtain the collation, we can simply ask the server!
                var collation = dmvModel.CaseCheck();

                //to determine whether it is insensitive, we check for _CI_
                return (collation.IndexOf("_CI_") < 0);
            }
        }

        public static bool IsPasswordRequired(ConnectionProperties connProps)
        {
            // Overwrites the connection string on the shared loader connection.
            BackupReaderLoader.BackupConnection.ConnectionString = connProps.ConnectionString;
            return BackupReaderLoader.BackupConnection.IsPasswordRequired();
        }

        #endregion
	}
}
