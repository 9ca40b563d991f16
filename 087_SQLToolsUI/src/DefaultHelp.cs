/*
 * Supplies help context values for the application's forms, tabs, controls and fields, where every
 * numeric context ID returns 0 and every help-text property returns an empty string. No member
 * reads an argument or holds state, so each value is the same on every call and in any order. The
 * many members come in two kinds: int properties, plus one method, keyed by form or control, and
 * string properties for fields that have no context number.
 */
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.ApplicationHandling;

/// <summary>
/// Implements IHelp with fixed results, so any caller asking for a topic gets 0 or string.Empty and
/// never a form-specific value.
/// </summary>
internal sealed class DefaultHelp : IHelp
{
	#region Main Options Forms

	public int SQLBackupPassword
    {
        get { return 0; }
    }

    public int ComparisonProjects
    {
        get { return 0; }
    }

    public int ProjectConfigurationDataSources
    {
        get { return 0; }
    }

    public int OwnerSchemaMappings
    {
        get { return 0; }
    }

    public int ProjectConfigurationOptions
    {
        get { return 0; }
    }

    #endregion

    #	region Project Configuration Tabs

    /// <summary>
    /// The tabIndex argument is not read; tab 0 and tab 5 both yield 0.
    /// </summary>
    public int ProjectConfigurationTabIndexContextID(int tabIndex)
    {
        return 0;
    }

    #endregion

	#region Registration Forms

	public int TrialForm
	{
		get { return 0; }
	}

	#endregion

    #region Help Main Forms

    public int AboutForm
    {
        get { return 0; }
    }

	public int PrintPreviewForm
	{
		get { return 0; }
	}

	#endregion

    #region Menu option Forms

    public int RequestPasswordForm
    {
        get { return 0; }
    }

    #endregion

	#region Synchronisation Controls

    #region New Wizard

    public int SynchronizationWizardSummarySyncScript
	{
		get { return 0; }
	}

	public int SynchronizationWizardSummaryModificatons
	{
		get { return 0; }
	}

	public int SynchronizationWizardSummaryWarnings
	{
		get { return 0; }
	}

    public int SynchronizationWizardConfirmation
    {
        get { return 0; }
    }

    public int BackupBeforeSyncRemoteFolderBrowser
    {
        get { return 0; }
    }

    public int SynchronizationWizardCreateBackup
    {
        get { return 0; }
    }

	public int SynchronizationWizardCreateSnapshot
	{
		get { return 0; }
	}

	public int SynchronizationWizardMethodLaunchEditor
	{
		get { return 0; }
	}

	public int SynchronizationWizardMethodSync
	{
		get { return 0; }
	}

    #endregion

    #region Common Wizard Options

    public int CreateScriptsFolder
    {
        get { return 0; }
    }
    #endregion
    #endregion

    #region Project Configuration Controls

    public int CreateSnapshot
	{
		get { return 0; }
	}

	public int EditScriptGenerationProperties
	{
		get { return 0; }
	}

	public int EditCompareScriptProperties
	{
		get { return 0; }
	}

	#endregion

	#region	Hardcoded context topics for fields without context numbers.


	/// <summary>
	/// All help-text properties below return string.Empty, so a caller that shows this text gets an
	/// empty string, never null.
	/// </summary>
	public string HelpText_SyncWizard_Backup_Compression
	{
		get { return string.Empty; }
	}

	public string HelpText_SyncWizard_Backup_Encryption
	{
		get { return string.Empty; }
	}

	public string HelpText_SyncWizard_Backup_Threads
	{
		get { return string.Empty; }
	}

	public string HelpText_BackupPasswordForm
	{
		get { return string.Empty; }
	}

	public string HelpText_ObjectDifferences
	{
		get { return string.Empty; }
	}

	public string HelpText_BackupDataSource
	{
		get { return string.Empty; }
	}

	public string HelpText_SyncWizard_Dependencies
	{
		get { return string.Empty; }
	}

	public string HelpText_ComparisonTitle_SyncObjectSelected
	{
		get { return string.Empty; }
	}

	public string HelpText_ScriptDataSource
	{
		get { return string.Empty; }
	}

	public string HelpText_ScriptDataSource_Changeset
	{
		get { return string.Empty; }
	}

	public string HelpText_ProjectConfig_Snapshot
	{
		get { return string.Empty; }
	}

    public string HelpText_CreateSnapshotForm
    {
        get { return string.Empty;}
    }

	public string HelpText_CreateScriptsForm
	{
		get { return string.Empty; }
	}

    public string HelpText_ParserMessagesForm
    {
        get { return string.Empty; }
    }

    public string HelpText_OptionsForm_FolderStructure
    {
        get { return string.Empty;}
    }

    public string HelpText_EditScriptProperties_ScriptEncoding
    {
        get { return string.Empty; }
    }

    #endregion

	#region Application wide options

	/// <summary>
	/// Like the other context IDs, the application-wide options topic is 0.
	/// </summary>
	public int ApplicationOptions
	{
		get { return 0; }
	}

	#endregion

}
