/*
 * Shows the synchronization options as checkboxes plus a script-file picker, and exposes each
 * option to callers through get/set pairs. The constructor uses application configuration to
 * decide whether the backup option and its description are shown, and with which text. Checking
 * the save-script box enables the picker and reports validity to the base class again. Handlers
 * added through AddValidationChangedHandler go on the backup checkbox, so they run when backup is
 * toggled, not when the script file changes. ConfigureCheckOutOptions swaps the script-saving
 * controls for the check-out and show-files boxes.
 */
using System;
using System.Windows.Forms;
using System.IO;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Synchronization;

/// <summary>
/// Synchronization method page using SQL Tools.
/// </summary>
internal partial class SyncUsingSqlToolsPage : ValidationNotifyingControl
{
	public SyncUsingSqlToolsPage()
		: base()
	{
		InitializeComponent();
        m_LaunchFolderAfterSync.Visible = false;
        // When ComponentSettings is null, no branch runs, so the backup checkbox and its
        // description keep their designer state, including the placeholder text.
        if (ApplicationConfiguration.ComponentSettings != null)
        {
            // Snapshot support wins over plain backup support; only when neither is available are
            // both the checkbox and its description hidden.
            if (ApplicationConfiguration.ComponentSettings.CanBackupWithSnapshot)
            {
                m_BackupTakeSnapshot.Visible = true;
                m_BackupTakeSnapshotDesc.Text =
                    String.Format(
                        "Create a {0} snapshot or perform a full backup at the end of the wizard.",
                        ApplicationConfiguration.ProductName);
            }
            else if (SynchronizationWizardExecutor.CanDoBackup)
            {
                m_BackupTakeSnapshot.Visible = true;
                m_BackupTakeSnapshotDesc.Text = "Adds a step to the wizard to perform a full backup of the target database.";
            }
            else
            {
                m_BackupTakeSnapshot.Visible = false;
                m_BackupTakeSnapshotDesc.Visible = false;
            }
        }
	}

	private void m_SaveCopyOfSyncScript_CheckedChanged(object sender, EventArgs e)
	{
		m_ScriptFileLocation.Enabled = m_SaveCopyOfSyncScript.Checked;
		// Reports validity again after the picker is enabled or disabled, so unchecking the box
		// makes the page valid whatever file is entered.
		OnScriptFileChanged(sender, e);
	}

    /// <summary>
    /// The `new` keyword hides the base member; the handler is attached to the backup checkbox and
    /// runs on each toggle of that box.
    /// </summary>
    internal new void AddValidationChangedHandler(EventHandler value)
    {
        m_BackupTakeSnapshot.CheckedChanged += value;
    }

    internal new void RemoveValidationChangedHandler(EventHandler value)
    {
        m_BackupTakeSnapshot.CheckedChanged -= value;
    }

	#region Properties

	internal bool GetBackupTarget()
	{
		return m_BackupTakeSnapshot.Checked;
	}

	/// <summary>
	/// This only sets the backup checkbox; its CheckedChanged then calls any handlers added through
	/// AddValidationChangedHandler.
	/// </summary>
	internal new void RaiseValidationChanged(bool value)
	{
		m_BackupTakeSnapshot.Checked = value;
	}

    internal bool GetRecompare()
    {
        return m_CompareAfterSync.Checked;
    }

    internal void SetRecompare(bool value)
    {
        m_CompareAfterSync.Checked = value;
    }

	internal bool GetShowFiles()
	{
		return m_LaunchFolderAfterSync.Checked;
	}

	internal void SetShowFiles(bool value)
	{
		m_LaunchFolderAfterSync.Checked = value;
	}

    /// <summary>
    /// The check-out box sits at the same designer position as the save-script box, so hiding the
    /// save-script controls makes room for it. showSaveOption sets whether it is visible, and
    /// allowSave sets whether it can be clicked.
    /// </summary>
    internal void ConfigureCheckOutOptions(bool showSaveOption, bool allowSave)
    {
        m_SaveCopyOfSyncScript.Visible = false;
        m_ScriptFileLocation.Visible = false;
        
        m_CheckOutFiles.Visible = showSaveOption;
        m_CheckOutFiles.Enabled = allowSave;
        m_LaunchFolderAfterSync.Visible = true;
    }

	internal bool GetSaveScript()
	{
		return m_SaveCopyOfSyncScript.Checked;
	}

	internal void SetSaveScript(bool value)
	{
		m_SaveCopyOfSyncScript.Checked = value;
	}

    internal bool GetCheckOut()
    {
        return m_CheckOutFiles.Checked;
    }

    internal void SetCheckOut(bool value)
    {
        m_CheckOutFiles.Checked = value;
    }

	internal FileInfo GetScriptFile()
	{
		return m_ScriptFileLocation.FileInfo;
	}

	internal void SetScriptFile(FileInfo value)
	{
		m_ScriptFileLocation.FileInfo = value;
	}

	#endregion

	#region Control Events

	internal void OnScriptFileChanged(object sender, EventArgs e)
	{
		// The page is valid when the picker holds a valid file or is disabled. For example, an
		// unchecked save-script box leaves Enabled false, so true is reported.
		base.RaiseValidationChanged(m_ScriptFileLocation.IsValid || !m_ScriptFileLocation.Enabled);
	}

	private void m_BackupTakeSnapshot_CheckedChanged(object sender, EventArgs e)
	{
		m_BackupTakeSnapshot.Select();
	}

	private void SyncMethodPage_SyncUsingSQLTools_Load(object sender, EventArgs e)
	{
	}

	#endregion
}
