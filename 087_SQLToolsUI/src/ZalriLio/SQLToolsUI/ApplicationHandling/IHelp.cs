/*
 * Supplies help references for the UI. Int members identify help entries for forms, wizard pages
 * and configuration tabs, and string members supply text for specific controls and forms.
 */
namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public interface IHelp
    {
        int SQLBackupPassword { get; }

        int ComparisonProjects { get; }
        int ProjectConfigurationDataSources { get; }
        int OwnerSchemaMappings { get; }
        int ProjectConfigurationOptions { get; }

        /// <summary>
        /// Resolves a project configuration tab index to its int entry, so each tab can map to its
        /// own help entry and new tabs need an index the implementation handles.
        /// </summary>
        int ProjectConfigurationTabIndexContextID(int tabIndex);

        int TrialForm { get; }
        int AboutForm { get; }
        int PrintPreviewForm { get; }
        int RequestPasswordForm { get; }
        int SynchronizationWizardSummarySyncScript { get; }
        int SynchronizationWizardSummaryModificatons { get; }
        int SynchronizationWizardSummaryWarnings { get; }
        int SynchronizationWizardConfirmation { get; }
        int BackupBeforeSyncRemoteFolderBrowser { get; }

        int SynchronizationWizardCreateBackup { get; }

        int SynchronizationWizardCreateSnapshot { get; }

        int SynchronizationWizardMethodLaunchEditor { get; }

        int SynchronizationWizardMethodSync { get; }

        int CreateScriptsFolder { get; }

        int CreateSnapshot { get; }

        int EditScriptGenerationProperties { get; }

        int EditCompareScriptProperties { get; }

        /// <summary>
        /// Text members return the help text itself as a string rather than an int entry.
        /// </summary>
        string HelpText_SyncWizard_Backup_Compression { get; }

        string HelpText_SyncWizard_Backup_Encryption { get; }

        string HelpText_SyncWizard_Backup_Threads { get; }

        string HelpText_BackupPasswordForm { get; }

        string HelpText_ObjectDifferences { get; }

        string HelpText_BackupDataSource { get; }

        string HelpText_SyncWizard_Dependencies { get; }

        string HelpText_ComparisonTitle_SyncObjectSelected { get; }

        string HelpText_ScriptDataSource { get; }

        string HelpText_ScriptDataSource_Changeset { get; }

        string HelpText_ProjectConfig_Snapshot { get; }

        string HelpText_CreateSnapshotForm { get; }

        string HelpText_CreateScriptsForm { get; }

        string HelpText_ParserMessagesForm { get; }

        string HelpText_OptionsForm_FolderStructure { get; }

        string HelpText_EditScriptProperties_ScriptEncoding { get; }

        /// <summary>
        /// ApplicationOptions is an int entry like those at the top, although it is declared after
        /// the text members.
        /// </summary>
        int ApplicationOptions { get; }
    }
}
