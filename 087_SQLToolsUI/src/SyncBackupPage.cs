/*
 * Runs the backup step of the synchronization wizard, where the user chooses between a snapshot
 * and a full backup, and each option is offered only when configuration allows it. The constructor
 * fills the navigation panel with the available options. DoPopulationWork then picks the
 * executor's saved action, falling back to the other one when it is not allowed. OnOptionChanged
 * records the choice in m_BackupAction and swaps which of the two overlapping child pages is
 * visible. SaveState writes the choice, and for a snapshot also the file path, back to the
 * executor.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Synchronization;

internal class SyncBackupPage : SyncPageBase
{
	/// <summary>
	/// The chosen action; it is set only in OnOptionChanged and read by SaveState and
	/// ContextHelpId, so it keeps its default until a selection has been handled.
	/// </summary>
	private BackupAction m_BackupAction;
	
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private Container components;
	private SyncWizardNavPanel m_SyncNavigationPanel;
	/// <summary>
	/// Both child pages sit at the same location, and OnOptionChanged shows one and hides the
	/// other.
	/// </summary>
	private SnapshotLocationPage m_PageControl_Snapshot;
	private BackupOptionsPage m_PageControl_Backup;

    /// <summary>
    /// Initializes a new instance of the SyncBackupPage class.
    /// </summary>
	public SyncBackupPage(SynchronizationWizard wizard)
		: base(wizard)
	{
		// Snapshot is added before full backup, so that is the item order the panel holds and
		// DoPopulationWork searches.
		var items = new List<BackupActionItem>();
        if (ApplicationConfiguration.ComponentSettings.CanBackupWithSnapshot)
        {
            items.Add(new BackupActionItem(string.Format(Strings.SyncBackupSnapshotTitle(), ApplicationConfiguration.ProductName), BackupAction.Snapshot));
        }
	    if (SynchronizationWizardExecutor.CanDoBackup)
	    {
	        items.Add(new BackupActionItem(Strings.SyncBackupFullBackupTitle(), BackupAction.Backup));
	    }

		// Must run before Populate and AddSelectionChanged, which use the navigation panel it
		// creates; it also sets Text, so the panel heading becomes "Configure Backup:".
		InitializeComponent();

		SetTextLabelSizes();

		m_SyncNavigationPanel.Populate(items, Text+":");
		m_SyncNavigationPanel.AddSelectionChanged(OnOptionChanged);
	}

    /// <summary>
	/// Event that gets triggered when the valid state of the sync page is changes.
	/// </summary>
    public override event EventHandler<ValidationChangedEventArgs> ValidationChanged
    {
        add
        {
            // The handler is attached to both child pages as well as to the base event, so a
            // validation change raised by either page reaches the subscriber.
            base.ValidationChanged += value;
            m_PageControl_Backup.AddValidationChangedHandler(value);
            m_PageControl_Snapshot.AddValidationChangedHandler(value);
        }
        remove
        {
            base.ValidationChanged -= value;
            m_PageControl_Backup.RemoveValidationChangedHandler(value);
            m_PageControl_Snapshot.RemoveValidationChangedHandler(value);
        }
    }

    /// <summary>
	/// Does whatever work the page needs done to populate itself.
	/// </summary>
	/// <returns>Whether the work executed correctly.</returns>
	public override DialogResult DoPopulationWork()
	{
		BackupAction defaultBackupAction = Executor.TargetBackupAction;
		// Falls back when the stored action is not offered; for example, a stored Backup with
		// CanDoBackup false becomes Snapshot.
		if (defaultBackupAction == BackupAction.Backup && !SynchronizationWizardExecutor.CanDoBackup)
		{
			defaultBackupAction = BackupAction.Snapshot;
		}
		else if (defaultBackupAction == BackupAction.Snapshot && !ApplicationConfiguration.ComponentSettings.CanBackupWithSnapshot)
		{
			defaultBackupAction = BackupAction.Backup;
		}
		IList<BackupActionItem> items = m_SyncNavigationPanel.GetItems();
		for (int i = 0; i < items.Count; i++)
		{
			// If no item matches, nothing is selected here, but the call to OnOptionChanged below
			// still applies the default action.
			if ((BackupAction)items[i].Command == defaultBackupAction)
			{
				m_SyncNavigationPanel.SelectItem(i);
				break;
			}
		}

		//populate the currently selected page
		OnOptionChanged(m_SyncNavigationPanel, new SyncWizardNavPanel.NavSelectionEventArgs(defaultBackupAction));
		m_PageControl_Backup.BeginBackupInit(m_PageControl_Backup, System.EventArgs.Empty);
		m_PageControl_Snapshot.SetSelectedFile(Executor.SnapshotFilename);
		m_SyncNavigationPanel.PerformLayout();
		return DialogResult.OK;
	}

	/// <summary>
	/// Saves the page's current state back into an engine.
	/// </summary>
	/// <param name="moveNext">Indicates if the parent page is asking for state to be saved because they want to move to the net page.</param>
	/// <returns>Whether validation succeeded.</returns>
	public override bool SaveState(bool moveNext)
	{
		Executor.TargetBackupAction = m_BackupAction;

		// Only a snapshot needs extra state; a full backup returns true without further checks
		// here.
		switch(m_BackupAction)
		{
			case BackupAction.Snapshot:
                try
                {
                    Executor.SnapshotFilename = m_PageControl_Snapshot.GetSelectedFile();
                }
                catch (ArgumentException)
                {
                    // The error box appears only when moving forward; otherwise the same bad path
                    // makes the method return false silently.
                    if (moveNext)
                    {
                        UsefulFunctions.ShowErrorMessageBox("Snapshot path contains some invalid characters.");
                    }
                    return false;
                }
                catch (PathTooLongException)
                {
                    if (moveNext)
                    {
                        UsefulFunctions.ShowErrorMessageBox("Snapshot path exceeds the maximum path limit.");
                    }
                    return false;
                }
                catch (NotSupportedException)
                {
                    if (moveNext)
                    {
                        UsefulFunctions.ShowErrorMessageBox("Snapshot path contains some invalid characters.");
                    }
                    return false;
                }
				break;
			default:
			    break;
		}
		return true;
	}

	/// <summary>
	/// Gets the context help id for the current page.
	/// </summary>
	public override int ContextHelpId
	{
		get
		{
			switch (m_BackupAction)
			{
				case BackupAction.Backup:
					return ApplicationConfiguration.Help.SynchronizationWizardCreateBackup;
				case BackupAction.Snapshot:
					return ApplicationConfiguration.Help.SynchronizationWizardCreateSnapshot;
				default:
					return -1;
			}
		}
	}

    /// <summary>
    /// Called both by a panel selection and directly from DoPopulationWork; an action other than
    /// Snapshot or Backup leaves both pages as they were.
    /// </summary>
    private void OnOptionChanged(object sender, SyncWizardNavPanel.NavSelectionEventArgs args)
    {
        m_BackupAction = (BackupAction)args.GetCommand();
        switch (m_BackupAction)
        {
            case BackupAction.Snapshot:
                m_PageControl_Snapshot.Visible = true;
                m_PageControl_Backup.Visible = false;
                SyncStepDescription = string.Format(Strings.SyncBackupSnapshotDesc(), ApplicationConfiguration.ProductName);
                // Re-runs the newly shown page's own change handler so that its state is refreshed
                // after the switch.
                m_PageControl_Snapshot.HandleFileChanged(this, System.EventArgs.Empty);
                break;
            case BackupAction.Backup:
                m_PageControl_Snapshot.Visible = false;
                m_PageControl_Backup.Visible = true;
                SyncStepDescription = Strings.SyncBackupFullBackupDesc();
                m_PageControl_Backup.UpdateNavigationState(this, System.EventArgs.Empty);
                break;
        }
    }

    #region Windows Form Designer generated code
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	/// <summary>
	/// Runs after the base constructor, so the ParentForm passed to BackupOptionsPage is already
	/// the wizard.
	/// </summary>
	private void InitializeComponent()
	{
        this.m_SyncNavigationPanel = new ZalriLio.SQLToolsUI.Synchronization.SyncWizardNavPanel();
        this.m_PageControl_Snapshot = new SnapshotLocationPage();
        this.m_PageControl_Backup = new BackupOptionsPage(this.ParentForm);
        this.SuspendLayout();
        // 
        // m_SyncNavigationPanel
        // 
        this.m_SyncNavigationPanel.BackColor = System.Drawing.SystemColors.Window;
        this.m_SyncNavigationPanel.Dock = System.Windows.Forms.DockStyle.Left;
        this.m_SyncNavigationPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.m_SyncNavigationPanel.Location = new System.Drawing.Point(0, 0);
        this.m_SyncNavigationPanel.Margin = new System.Windows.Forms.Padding(0);
        this.m_SyncNavigationPanel.Name = "m_SyncNavigationPanel";
        this.m_SyncNavigationPanel.Size = new System.Drawing.Size(240, 404);
        this.m_SyncNavigationPanel.TabIndex = 2;
        // 
        // m_PageControl_Snapshot
        // 
        this.m_PageControl_Snapshot.BackColor = System.Drawing.Color.Transparent;
        this.m_PageControl_Snapshot.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.m_PageControl_Snapshot.Location = new System.Drawing.Point(240, 67);
        this.m_PageControl_Snapshot.Margin = new System.Windows.Forms.Padding(4);
        this.m_PageControl_Snapshot.Name = "m_SyncBackupPage_Snapshot";
        this.m_PageControl_Snapshot.Padding = new System.Windows.Forms.Padding(30, 20, 0, 0);
        this.m_PageControl_Snapshot.Size = new System.Drawing.Size(629, 299);
        this.m_PageControl_Snapshot.TabIndex = 3;
        // 
        // m_PageControl_Backup
        // 
        this.m_PageControl_Backup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.m_PageControl_Backup.BackColor = System.Drawing.SystemColors.Window;
        this.m_PageControl_Backup.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.m_PageControl_Backup.Location = new System.Drawing.Point(240, 67);
        this.m_PageControl_Backup.Margin = new System.Windows.Forms.Padding(4);
        this.m_PageControl_Backup.Name = "m_SyncBackupPage_Backup";
        this.m_PageControl_Backup.Padding = new System.Windows.Forms.Padding(30, 20, 0, 0);
        this.m_PageControl_Backup.Size = new System.Drawing.Size(629, 320);
        this.m_PageControl_Backup.TabIndex = 4;
        // 
        // SyncBackupPage
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.m_PageControl_Backup);
        this.Controls.Add(this.m_PageControl_Snapshot);
        this.Controls.Add(this.m_SyncNavigationPanel);
        this.Name = "SyncBackupPage";
        this.SyncStepOverview = "Configure backup";
        this.Text = "Configure Backup";
        this.Controls.SetChildIndex(this.m_SyncNavigationPanel, 0);
        this.Controls.SetChildIndex(this.m_PageControl_Snapshot, 0);
        this.Controls.SetChildIndex(this.m_PageControl_Backup, 0);
        this.ResumeLayout(false);
	}
	#endregion
}
