/*
 * Shows a fixed-size confirmation dialog before a synchronization runs. It names the database that
 * will be changed and, when the executor is set to back up or snapshot the target first, which of
 * those will happen. The constructor builds the layout, finds the affected data source from the
 * project's direction, picks the message and loads the project into the title strip. The two
 * bottom buttons set the result: OK to synchronize and Cancel to stop. Overrides route Enter and
 * help requests.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.Shared.SQL;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.Projects;
using ZalriLio.SQLToolsUI.Synchronization;

internal class ConfirmSynchronization : BaseForm
{
    private System.Windows.Forms.Panel m_BottomPanel;
    private System.Windows.Forms.Panel panel2;
    private DevExpress.XtraEditors.SimpleButton m_SyncNow;
    private SmallComparisonTitleControl m_TitleControl;
    private System.Windows.Forms.Panel m_DataSourcesBorder;
    private System.Windows.Forms.Label m_lblText;
    private DevExpress.XtraEditors.SimpleButton m_Cancel;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Picks the side the synchronization writes to: with direction From1To2 the second data source
    /// is the target, and any other direction falls back to the first. It reads the global
    /// controller's project, not the controller passed to the constructor.
    /// </summary>
    internal static IDataSource GetDataSourceToAffect()
    {
        if (ApplicationConfiguration.Controller.Project.Direction == UISyncDirection.From1To2)
        {
            return ApplicationConfiguration.Controller.Project.DataSource2;
        }

        return ApplicationConfiguration.Controller.Project.DataSource1;
    }

    public ConfirmSynchronization(IController controller, SynchronizationWizardExecutor syncExecutor)
	{
		InitializeComponent();

        IDataSource dataSourceToBeAffected = GetDataSourceToAffect();
        DataSourcePainter painter = ApplicationConfiguration.ProjectUtilities.PainterForDataSource(dataSourceToBeAffected);
        string text;

        // With a backup step, the message gets four arguments: the target's description, the
        // action wording, the data-source kind in lower case and the product name. An unrecognised
        // BackupAction shows its enum name as the action.
        if (syncExecutor.BackupOrSnapshotTarget)
        {
            string actionText;
            switch (syncExecutor.TargetBackupAction)
            {
                case BackupAction.Backup:
                    actionText = Strings.ConfirmSyncCreateBackupDesc();
                    break;
                case BackupAction.Snapshot:
                    actionText = Strings.ConfirmSyncCreateSnapshotDesc();
                    break;
                default:
                    actionText = syncExecutor.TargetBackupAction.ToString();
                    break;
            }

            text = string.Format(
                Strings.ConfirmSyncSyncTextWithBackup(),
                painter.Description(ApplicationConfiguration.Controller.TargetDatabase), 
                actionText,
                painter.DataSourceText.ToLower(),
                ApplicationConfiguration.ProductName);
        }
        else
        {
            // Without a backup step, the message takes only the target's description.
            text = string.Format(Strings.ConfirmSyncSyncText(), painter.Description(ApplicationConfiguration.Controller.TargetDatabase));
        }

        m_TitleControl.LoadProject(controller.Project);

        m_lblText.Text = text;

    }

	#region Windows Forms Designer generated code
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Masking with KeyCode drops the modifier bits, so Shift+Enter or Ctrl+Enter also count as
        // Enter. Returning true stops the key from reaching the focused control.
        if (((keyData & Keys.KeyCode) == Keys.Return))
        {
            NativeUtils.InvokeButton(NativeUtils.ActiveControlIsButton(Controls), AcceptButton);
            return true;
        }
        else
            return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing && (components != null) )
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	}

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
        this.m_BottomPanel = new System.Windows.Forms.Panel();
        this.m_Cancel = new DevExpress.XtraEditors.SimpleButton();
        this.m_SyncNow = new DevExpress.XtraEditors.SimpleButton();
        this.panel2 = new System.Windows.Forms.Panel();
        this.m_DataSourcesBorder = new System.Windows.Forms.Panel();
        this.m_lblText = new System.Windows.Forms.Label();
        this.m_TitleControl = new SmallComparisonTitleControl();
        this.m_BottomPanel.SuspendLayout();
        this.panel2.SuspendLayout();
        this.SuspendLayout();
        // 
        // m_BottomPanel
        // 
        this.m_BottomPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.m_BottomPanel.Controls.Add(this.m_Cancel);
        this.m_BottomPanel.Controls.Add(this.m_SyncNow);
        this.m_BottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.m_BottomPanel.Location = new System.Drawing.Point(0, 169);
        this.m_BottomPanel.Name = "m_BottomPanel";
        this.m_BottomPanel.Size = new System.Drawing.Size(594, 39);
        this.m_BottomPanel.TabIndex = 0;
        this.m_BottomPanel.TabStop = true;
        // 
        // m_Cancel
        // 
        this.m_Cancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.m_Cancel.Location = new System.Drawing.Point(507, 7);
        this.m_Cancel.Name = "m_Cancel";
        this.m_Cancel.Size = new System.Drawing.Size(75, 23);
        this.m_Cancel.TabIndex = 0;
        this.m_Cancel.Text = "Cancel";
        // 
        // m_SyncNow
        // 
        this.m_SyncNow.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.m_SyncNow.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.m_SyncNow.Location = new System.Drawing.Point(395, 7);
        this.m_SyncNow.Name = "m_SyncNow";
        this.m_SyncNow.Size = new System.Drawing.Size(104, 23);
        this.m_SyncNow.TabIndex = 1;
        this.m_SyncNow.Text = "Synchronize &Now";
        // 
        // panel2
        // 
        this.panel2.BackColor = System.Drawing.SystemColors.Window;
        this.panel2.Controls.Add(this.m_DataSourcesBorder);
        this.panel2.Controls.Add(this.m_lblText);
        this.panel2.Controls.Add(this.m_TitleControl);
        this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panel2.Location = new System.Drawing.Point(0, 0);
        this.panel2.Name = "panel2";
        this.panel2.Size = new System.Drawing.Size(594, 169);
        this.panel2.TabIndex = 1;
        // 
        // m_DataSourcesBorder
        // 
        this.m_DataSourcesBorder.BackColor = System.Drawing.SystemColors.ActiveBorder;
        this.m_DataSourcesBorder.Dock = System.Windows.Forms.DockStyle.Top;
        this.m_DataSourcesBorder.Location = new System.Drawing.Point(0, 48);
        this.m_DataSourcesBorder.Name = "m_DataSourcesBorder";
        this.m_DataSourcesBorder.Size = new System.Drawing.Size(594, 1);
        this.m_DataSourcesBorder.TabIndex = 2;
        // 
        // m_lblText
        // 
        this.m_lblText.Dock = System.Windows.Forms.DockStyle.Fill;
        this.m_lblText.Location = new System.Drawing.Point(0, 48);
        this.m_lblText.Name = "m_lblText";
        this.m_lblText.Size = new System.Drawing.Size(594, 121);
        this.m_lblText.TabIndex = 1;
        this.m_lblText.Text = "label1";
        this.m_lblText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.m_lblText.UseMnemonic = false;
        // 
        // m_TitleControl
        // 
        this.m_TitleControl.Dock = System.Windows.Forms.DockStyle.Top;
        this.m_TitleControl.Location = new System.Drawing.Point(0, 0);
        this.m_TitleControl.Name = "m_TitleControl";
        this.m_TitleControl.Size = new System.Drawing.Size(594, 48);
        this.m_TitleControl.SetSyncChangeLabelsVisible(false);
        this.m_TitleControl.TabIndex = 0;
        this.m_TitleControl.TabStop = false;
        // 
        // ConfirmSynchronization
        // 
        this.AcceptButton = this.m_SyncNow;
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
        this.CancelButton = this.m_Cancel;
        this.ClientSize = new System.Drawing.Size(594, 208);
        this.Controls.Add(this.panel2);
        this.Controls.Add(this.m_BottomPanel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ConfirmSynchronization";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Confirm Synchronization";
        this.m_BottomPanel.ResumeLayout(false);
        this.panel2.ResumeLayout(false);
        this.ResumeLayout(false);
    }
    #endregion

    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
        // Shows the confirmation page of the synchronization-wizard help and marks the request
        // handled before passing it on to the base handler.
        ZalriLio.Shared.Controls.Help.HelpSystem.ShowHelp(this, ApplicationConfiguration.Help.SynchronizationWizardConfirmation);
        hevent.Handled = true;
        base.OnHelpRequested(hevent);
    }
    #endregion
}
