/// <summary>
/// The UI's texts. No resource file of this class is in the tree, so each text is written from
/// its caller (the wording is this build's own); texts with {n} are formatted with the values the
/// caller passes, in the order its comments give.
/// </summary>
internal static class Strings
{
    internal const string LaunchPartnerProgram_Title = "Launch {0}";
    internal const string LaunchPartnerProgram_Description_UnsavedProject = "The project must be saved before {0} can open it. Save the project to:";
    internal const string LaunchPartnerProgram_Description_PreviouslySavedProject = "The project has unsaved changes. Save them before {0} opens the project?";
    internal const string LaunchPartnerProgram_SavedProjectText = "{0} will open the saved project. Changes made since it was last saved are not included.";
    internal const string LaunchPartnerProgram_SaveButtonText = "&Save and Continue";
    internal const string LaunchPartnerProgram_DontSaveButtonText = "&Don't Save";
    internal const string LaunchPartnerProgram_OKButtonText = "&OK";
    internal const string LaunchPartnerProgram_CancelButtonText = "Cancel";
    internal const string ProgressSendReport = "Send error report";
    // The source control page's hint text links these names (its .resx, which holds the hint, is in no file).
    internal const string SourceControlName = "source control add-in";
    internal const string SSMSIPName = "integration pack";
    internal const string SourceControlLink = "http://www.toolvendor.example/sourcecontrol";
    internal const string SSMSIPLink = "http://www.toolvendor.example/integrationpack";

    /// <summary>{0} the target's description.</summary>
    internal static string ConfirmSyncSyncText()
    {
        return "{0} will be changed by the synchronization.\nDo you want to synchronize now?";
    }

    /// <summary>{0} the target's description, {1} the backup step, {2} the kind of data source,
    /// {3} the product name.</summary>
    internal static string ConfirmSyncSyncTextWithBackup()
    {
        return "{0} will be changed by the synchronization.\nBefore that, {3} will {1} of the {2}.\nDo you want to synchronize now?";
    }

    internal static string BackupFolderSelectorWindowTitle()
    {
        return "Select Backup Folder";
    }

    internal static string BackupFolderSelectorTreeViewLabel()
    {
        return "Select the folder on the server where the backup is written:";
    }

    internal static string BackupFolderSelectorPathLabel()
    {
        return "Path:";
    }

    internal static string ConfirmSyncCreateBackupDesc()
    {
        return "create a backup";
    }

    internal static string ConfirmSyncCreateSnapshotDesc()
    {
        return "create a snapshot";
    }

    /// <summary>The comment line above the backup statement of the synchronization script.</summary>
    internal static string BackupBeforeSyncNativeBackupSQLComment()
    {
        return "Back up the target database before it is synchronized";
    }

    internal static string BackupBeforeSyncFileNotEmpty()
    {
        return "Enter a file name for the backup.";
    }

    /// <summary>{0} the characters a file name can't hold, separated by ", ".</summary>
    internal static string BackupBeforeSyncFileInvalidCharacters()
    {
        return "The backup file name can't contain any of these characters: {0}";
    }

    internal static string BackupBeforeSyncFolderNotEmpty()
    {
        return "Enter the folder on the server where the backup is written.";
    }

    /// <summary>{0} the folder.</summary>
    internal static string BackupBeforeSyncFolderNotFound()
    {
        return "The folder {0} can't be found on the server.";
    }

    internal static string BackupBeforeSyncCompression1Description()
    {
        return "Fastest backup, largest file";
    }

    internal static string BackupBeforeSyncCompression2Description()
    {
        return "Slower backup, smaller file";
    }

    internal static string BackupBeforeSyncCompression3Description()
    {
        return "Slowest backup, smallest file";
    }

    /// <summary>{0} the product name.</summary>
    internal static string SyncBackupSnapshotTitle()
    {
        return "Create a {0} snapshot";
    }

    internal static string SyncBackupFullBackupTitle()
    {
        return "Perform a full backup";
    }

    internal static string SyncTargetCannotBeSynchronized()
    {
        return "The target can't be synchronized: only a live database or a scripts folder can be changed.";
    }

    /// <summary>{0} the product name.</summary>
    internal static string SyncBackupSnapshotDesc()
    {
        return "Save the target's schema as a {0} snapshot before it is synchronized.";
    }

    internal static string SyncBackupFullBackupDesc()
    {
        return "Back up the target database before it is synchronized.";
    }
}
