/*
 * Supplies the text for each engine operation as a static read-only property that looks up its
 * entry in the Resources class on every read. Nothing is cached, so each read returns whatever
 * that lookup yields at that moment, including any culture it applies. The class holds no state
 * and cannot be created from outside, so callers read a property directly, for example
 * OperationText.ConnectingToServer.
 */
using ZalriLio.SQLBackup.Engine.Properties;
namespace ZalriLio.SQLBackup.Engine
{
	/// <summary>
	/// This start off as a class of pure functions but for some reason there is no         
	/// good way of generating these texts otherwise (properties in Resources.Designer are      
	/// already implemented to use the right culture if can't use the method on its own)
	/// </summary>	
	internal class OperationText
	{
		/// <summary>
		/// Private so the class is never instantiated; every member is static.
		/// </summary>
		private OperationText() { }

		/// <summary>
		/// Each getter maps one property to one resource key and returns the string unchanged, so
		/// adding an operation means adding a key to Resources and a matching property here.
		/// </summary>
		public static string CheckingIfBackupJob
		{
			get
			{
				return Resources.Operation_CheckingIfBackupJob;
			}
		}
		public static string GettingSpaceUsage
		{
			get
			{
				return Resources.Operation_GettingSpaceUsage;
			}
		}
		public static string CreatingJob
		{
			get
			{
				return Resources.Operation_CreatingJob;
			}
		}
		public static string StartingJob
		{
			get
			{
				return Resources.Operation_StartingJob;
			}
		}
		public static string StoppingJob
		{
			get
			{
				return Resources.Operation_StoppingJob;
			}
		}
		public static string SavingJobChanges
		{
			get
			{
				return Resources.Operation_SavingJobChanges;
			}
		}
		public static string ReplayingListHistory
		{
			get
			{
				return Resources.Operation_ReplayingListHistory;
			}
		}
		public static string InitializingJob
		{
			get
			{
				// The key read here is Operation_IntializingJob, which is spelled differently from
				// the property name, so searching Resources for InitializingJob will not find it.
				return Resources.Operation_IntializingJob;
			}
		}
		public static string SavingJobStepChanges
		{
			get
			{
				return Resources.Operation_SavingJobStepChanges;
			}
		}
		public static string InitializingJobStep
		{
			get
			{
				return Resources.Operation_InitializingJobStep;
			}
		}
		public static string SavingScheduleChanges
		{
			get
			{
				return Resources.Operation_SavingScheduleChanges;
			}
		}
		public static string ConnectingToServer
		{
			get
			{
				return Resources.Operation_ConnectingToServer;
			}
		}
		public static string SavingLogFileLocation
		{
			get
			{
				return Resources.Operation_SavingLogFileLocation;
			}
		}
		public static string SavingBackupFileName
		{
			get
			{
				return Resources.Operation_SavingBackupFileName;
			}
		}
		public static string SavingBackupFolderName
		{
			get
			{
				return Resources.Operation_SavingBackupFolderName;
			}
		}
		public static string SavingDeleteSQLBackupLogFiles
		{
			get
			{
				return Resources.Operation_SavingDeleteSQLBackupLogFiles;
			}
		}
		public static string SavingDeleteLogFilesOlderThan
		{
			get
			{
				return Resources.Operation_SavingDeleteLogFilesOlderThan;
			}
		}
		public static string SavingLogDeleteOptions
		{
			get
			{
				return Resources.Operation_SavingLogDeleteOptions;
			}
		}
		public static string SavingDeleteBackupHistory
		{
			get
			{
				return Resources.Operation_SavingDeleteBackupHistory;
			}
		}
		public static string SavingDeleteHistoryOlderThan
		{
			get
			{
				return Resources.Operation_SavingDeleteHistoryOlderThan;
			}
		}
		/// <summary>
		/// Each key is a compiled member of Resources, so a key removed from Resources makes this
		/// class fail to build rather than fail when the property is read.
		/// </summary>
		public static string TestingEmailSettings
		{
			get
			{
				return Resources.Operation_TestingEmailSettings;
			}
		}
		public static string RefreshingDatabaseList
		{
			get
			{
				return Resources.Operation_RefreshingDatabaseList;
			}
		}
		public static string AddingJob
		{
			get
			{
				return Resources.Operation_AddingJob;
			}
		}
		public static string DeletingJob
		{
			get
			{
				return Resources.Operation_DeletingJob;
			}
		}
		public static string RefreshingJobList
		{
			get
			{
				return Resources.Operation_RefreshingJobList;
			}
		}
		public static string RefreshingBackupLocation
		{
			get
			{
				// Reads Operation_RefreshingBackupLocationInformation, a longer key than the
				// property name shows.
				return Resources.Operation_RefreshingBackupLocationInformation;
			}
		}
		public static string SavingEmailSettings
		{
			get
			{
				// This key starts with Operationg_ rather than Operation_, so it sorts apart from
				// the other operation keys when Resources is listed by name.
				return Resources.Operationg_SavingEmailSettings;
			}
		}
		public static string RetrievingServerInformation
		{
			get
			{
				return Resources.Operation_RetrievingServerInformation;
			}
		}
		public static string RetrievingBackupLicenseInformation
		{
			get
			{
				return Resources.Operation_RetrievingBackupLicenseInformation;
			}
		}
		public static string RetrievingBackupInstallationInformation
		{
			get
			{
				return Resources.Operation_RetrievingBackupInstallationInformation;
			}
		}
		public static string RetrivingVersionInformation
		{
			get
			{
				// The property is spelled RetrivingVersionInformation while the key is
				// Operation_RetrievingVersionInformation, and callers must use the property's
				// spelling.
				return Resources.Operation_RetrievingVersionInformation;
			}
		}
		public static string RetrievingServerSettings
		{
			get
			{
				return Resources.Operation_RetrievingServerSettings;
			}
		}
		public static string TestingConnection
		{
			get
			{
				return Resources.Operation_TestingConnection;
			}
		}
		public static string RetrievingBackupHistoryData
		{
			get
			{
				return Resources.Operation_RetrievingBackupHistoryData;
			}
		}
		public static string SavingServerSetting
		{
			get
			{
				return Resources.Operation_SavingServerSetting;
			}
		}
		public static string ParsingBackupCommand
		{
			get
			{
				return Resources.Operation_ParsingBackupCommand;
			}
		}
		public static string RetrievingJobScheduleInformation
		{
			get
			{
				return Resources.Operation_RetrievingJobScheduleInformation;
			}
		}
		public static string RetrievingJobStepInformation
		{
			get
			{
				return Resources.Operation_RetrievingJobStepInformation;
			}
		}
		public static string AddingJobSchedule
		{
			get
			{
				return Resources.Operation_AddingJobSchedule;
			}
		}
		public static string DeletingJobSchedule
		{
			get
			{
				return Resources.Operation_DeletingJobSchedule;
			}
		}
		public static string AddingJobStep
		{
			get
			{
				return Resources.Operation_AddingJobStep;
			}
		}
		public static string DeletingJobStep
		{
			get
			{
				return Resources.Operation_DeletingJobStep;
			}
		}
		public static string RetrievingServerData
		{
			get
			{
				return Resources.Operation_RetrievingServerData;
			}
		}
		public static string IsCaseSensitive
		{
			get
			{
				// Named as a question rather than an action, yet it still returns an operation
				// text, read from Operation_IsCaseSensitive.
				return Resources.Operation_IsCaseSensitive;
			}
		}
		public static string GettingDriveInformation
		{
			get
			{
				return Resources.Operation_GettingDriveInformation;
			}
		}
		public static string DatabaseRecoveryModel
		{
			get
			{
				// DatabaseRecoveryModel reads the key Operation_DatabaseRecoveryMode, so the two
				// names end differently.
				return Resources.Operation_DatabaseRecoveryMode;
			}
		}
		public static string GettingProcessInformation
		{
			get
			{
				// Each property is independent of the others, so their order in this class has no
				// effect.
				return Resources.Operation_GettingProcessInformation;
			}
		}
	}
}
