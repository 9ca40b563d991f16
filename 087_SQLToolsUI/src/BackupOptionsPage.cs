/*
 * Provides the wizard page where the user chooses how to back up before synchronization, and
 * mirrors every choice into a BackupBeforeSyncController shared with the wizard and the
 * application controller. The constructor builds that controller, but edits are ignored until
 * BeginBackupInit has run the controller's slow Init on a worker thread and EndInvoke has been
 * called for it. After that, each change is routed through control_ValueChanged. It refreshes
 * which controls are enabled, copies values into the controller and calls UpdateNavigationState,
 * which raises the validation result the wizard uses for navigation. Folder and file-name
 * validation errors appear as tooltips under the text boxes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ZalriLio.Shared.Controls.InteractiveHelp;
using ZalriLio.SQLToolsUI;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Synchronization;
using System.ComponentModel;
using System.Runtime.Remoting.Messaging;

/// <summary>
/// Interface for the main sync backup page in the synchronization wizard.
/// </summary>
internal partial class BackupOptionsPage : ValidationNotifyingControl
{
	#region fields
	/// <summary>
	/// Set once in BeginBackupInit and never cleared here, so it also serves as the flag that
	/// starts the slow initialization only once.
	/// </summary>
	private MethodInvoker m_CallSlowInitMethodInvoker;
	/// <summary>
	/// Remains null until initialization starts, and control_ValueChanged ignores all input until
	/// this result reports that EndInvoke was called.
	/// </summary>
	private IAsyncResult m_SlowInitAsyncResult;
	/// <summary>
	/// Never null after construction, because the constructor falls back to a controller with a
	/// null project when no application controller exists.
	/// </summary>
	private BackupBeforeSyncController m_Controller;
	private readonly SynchronizationWizard m_Wizard;
    #endregion

	#region constructor & destructor

	/// <summary/>
	public BackupOptionsPage(SynchronizationWizard wizard)
    {
    	InitializeComponent();

		m_Wizard = wizard;

        m_CompressBackupInteractiveHelpAnchor.HelpText = ApplicationConfiguration.Help.HelpText_SyncWizard_Backup_Compression;
        m_EncryptBackupInteractiveHelpAnchor.HelpText = ApplicationConfiguration.Help.HelpText_SyncWizard_Backup_Encryption;
		m_MultipleThreadsInteractiveHelpAnchor.HelpText = ApplicationConfiguration.Help.HelpText_SyncWizard_Backup_Threads;

		// Without an application controller, the page gets a controller that is not registered
		// anywhere, and BeginBackupInit will never start its initialization.
		if (ApplicationConfiguration.Controller != null)
		    SetController();
		else
		    m_Controller = new BackupBeforeSyncController(null);

        if (ApplicationConfiguration.ImageRepository != null)
        {
            Image warningImage = ApplicationConfiguration.ImageRepository.Warning_Med16;
            m_PictNoPassword.Image = warningImage;
            m_PicPasswordsDontMatch.Image = warningImage;
        }

        // This raises SelectedIndexChanged, but control_ValueChanged returns at once because no
        // initialization result exists yet, so the controller is not touched.
        m_comboUseBackup.SelectedIndex = 0;

        //No way to spec a sprite image in the UI, so we have to resort to this
	    m_comboUseBackup.DrawMode = DrawMode.OwnerDrawFixed;

	    // Owner drawing lets the second combo item show an image before its text.
	    m_comboUseBackup.DrawItem += m_comboUseBackup_DrawItem;
	}

    /// <summary>
    /// Paints one combo item: the second item gets the image centred vertically at the left edge,
    /// and its text starts 2 px to the right of the image. Other items draw their text across the
    /// full bounds.
    /// </summary>
    private void m_comboUseBackup_DrawItem(object sender, DrawItemEventArgs e)
    {
        e.DrawBackground();
        e.DrawFocusRectangle();
        //Draw images here:
        var v = m_comboUseBackup.Items[e.Index] as string;

		// Clipping keeps the image and text inside this item's rectangle, and ResetClip afterwards
		// restores the shared Graphics.
		e.Graphics.SetClip(e.Bounds);
    	Rectangle textRect = e.Bounds;
		if (e.Index == 1)
		{
			//SQB
		    Image sqbImage = ApplicationConfiguration.ImageRepository != null ? ApplicationConfiguration.ImageRepository.SQB : null;
		    if (sqbImage != null)
		    {
		        e.Graphics.DrawImage(sqbImage, e.Bounds.X, e.Bounds.Y + (e.Bounds.Height - sqbImage.Height)/2,
		                             sqbImage.Width, sqbImage.Height);
		        // Example: with 100 px bounds and a 16 px image, the text starts at X+18 and is 82
		        // px wide.
		        textRect = new Rectangle(e.Bounds.X + sqbImage.Width + 2, e.Bounds.Y, e.Bounds.Width  - sqbImage.Width  - 2, e.Bounds.Height);
    		}
		}

    	using (Brush sb = new SolidBrush(e.ForeColor))
			e.Graphics.DrawString(v, e.Font, sb, textRect);

		e.Graphics.ResetClip();
    }

	/// <summary>
	/// Creates the page's controller from the application's project and gives the same instance to
	/// the wizard and the application controller, so all three work on one set of backup settings.
	/// </summary>
	private void SetController()
	{
		IController controller = ApplicationConfiguration.Controller;
		BackupBeforeSyncController backupController = new BackupBeforeSyncController(ApplicationConfiguration.Controller.Project);
		m_Wizard.SetBackupController(backupController);
		controller.BackupBeforeSyncController = m_Controller = backupController;
		// At this point the constructor has not yet selected a combo item, so the SQL Backup
		// comparison uses whatever index the combo holds after InitializeComponent.
		EnableControlGroup(true, m_comboUseBackup.SelectedIndex == (int)BackupUseChoice.SqlBackup);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
				components.Dispose();
			if (DesignMode && m_Controller != null)
				m_Controller.Dispose();
		}
		base.Dispose(disposing);
	}

	#endregion

    #region event handlers

    /// <summary>
    /// Wired to VisibleChanged. The first time the page is visible with an application controller
    /// present, it reports the page invalid and runs the controller's Init asynchronously, passing
    /// EndInvokeCallback as the completion callback. Later calls do nothing because the invoker
    /// field is already set.
    /// </summary>
    internal void BeginBackupInit(object sender, EventArgs e)
    {
    	if (Visible && m_CallSlowInitMethodInvoker == null && ApplicationConfiguration.Controller != null)
		{
			RaiseValidationChanged(false);
			m_CallSlowInitMethodInvoker = m_Controller.Init;
			m_SlowInitAsyncResult = m_CallSlowInitMethodInvoker.BeginInvoke(EndInvokeCallback, null);
		}
    }

    /// <summary>
    /// With automatic naming, the filename box shows a placeholder and its TextChanged handler
    /// returns early. Unchecking it restores the controller's stored Filename.
    /// </summary>
    private void control_CheckedChanged(object sender, EventArgs e)
    {
		m_textFilename.Text = m_chkNameAutomatically.Checked ? "<AUTO>.sqb" : m_Controller.Filename;
		control_ValueChanged(sender, e);
    }

	/// <summary>
	/// Maps the three track positions (0 to 2) to their description texts. The numeric level itself
	/// is stored by control_ValueChanged.
	/// </summary>
	private void m_trackCompressionLevel_ValueChanged(object sender, EventArgs e)
    {
		control_ValueChanged(sender, e);
		switch (m_trackCompressionLevel.Value)
		{
			case 0:
				m_lblSpeedDescription.Text = Strings.BackupBeforeSyncCompression1Description();
				break;

			case 1:
				m_lblSpeedDescription.Text = Strings.BackupBeforeSyncCompression2Description();
				break;

			case 2:
				m_lblSpeedDescription.Text = Strings.BackupBeforeSyncCompression3Description();
				break;
		}
    }

	/// <summary>
	/// Also wired to the filename box's LostFocus. It hides the tooltip shown on whichever control
	/// lost focus.
	/// </summary>
	private void m_textFolder_LostFocus(object sender, EventArgs e)
	{
		IWin32Window control = sender as IWin32Window;
		if (control == null)
			return;

		m_BackupToolTip.Hide(control);
	}

	/// <summary>
	/// Handles text set by typing or by the browse dialog. It stores the folder through
	/// control_ValueChanged first, then validates it, and shows the error 10 px right of the box's
	/// left edge and 5 px below its bottom edge.
	/// </summary>
	private void m_textFolder_TextChanged(object sender, EventArgs e)
	{
        // TextChanged can fire while the page is being torn down, and touching the tooltip then is
        // avoided.
        if (m_textFolder.IsDisposed || m_textFolder.Disposing)
            return;

		control_ValueChanged(sender, e);

		String error = m_Controller.ValidateFolder();
		if (error != null)
		{
			m_BackupToolTip.Show(error, m_textFolder, 10, m_textFolder.Height + 5);
		}
		else
		{
			if (m_textFolder.IsHandleCreated)
			    m_BackupToolTip.Hide(m_textFolder);
		}
	}

    /// <summary>
    /// Also wired to GotFocus, so focusing the box shows the current filename error again. While
    /// automatic naming is on, the placeholder text is neither stored nor validated.
    /// </summary>
    private void m_textFilename_TextChanged(object sender, EventArgs e)
    {
        if (m_textFilename.IsDisposed || m_textFilename.Disposing)
            return;

        if (m_chkNameAutomatically.Checked)
            return;

        control_ValueChanged(sender, e);

        String error = m_Controller.ValidateFilename();
        if (error != null && !m_Controller.NameFileAutomatically)
        {
            if (m_textFilename.IsHandleCreated)
                m_BackupToolTip.Show(error, m_textFilename, 10, m_textFilename.Height + 5);
        }
        else
        {
            if (m_textFilename.IsHandleCreated)
                m_BackupToolTip.Hide(m_textFilename);
        }
    }

    //The values that we'll be using to control the wizard will be in the wizard's values, not the local controls, so we need to keep
    //the local controls and the wizard values (BackupBeforeSyncController) in sync. This event handler syncs any changes
    //in the local controls with the wizard values.
	private void control_ValueChanged(object sender, EventArgs e)
	{
		// Don't let events through until our slow settings have been loaded
		AsyncResult slowSettingsResult = m_SlowInitAsyncResult as AsyncResult;
		// Null until BeginBackupInit has started the slow Init.
		if (slowSettingsResult == null)
		{
			return;
		}

		// Both checks must pass: the controller must report initialization finished, and EndInvoke
		// must have been called for the Init delegate.
		if (!m_Controller.Initialised || !slowSettingsResult.EndInvokeCalled)
		{
			return;
		}

		EnableControlGroup(true, m_comboUseBackup.SelectedIndex == (int)BackupUseChoice.SqlBackup);

		// This must follow EnableControlGroup, which has just enabled the combo. Without a SQL
		// Backup licence, the combo is disabled and forced back to native SQL Server backup.
		bool enableSqlBackup = m_Controller.SqlBackupLicenseType != SqlBackupLicenseType.None;
		m_comboUseBackup.Enabled = enableSqlBackup;
		if (!enableSqlBackup)
			m_comboUseBackup.SelectedIndex = (int)BackupUseChoice.SqlServer;

		m_Controller.BackupType = m_comboUseBackup.SelectedIndex != (int)BackupUseChoice.SqlBackup ? BackupType.SqlServer : BackupType.SqlBackup;

		// Directly update the information held by the controller from defaults or involving user intervention.
		// All other user-visible controls have their changed events connected to this method
		// so that this event triggers updates to the controller's values.

		// If the backup type has changed, change other controls
		if(sender == m_comboUseBackup)
		{
			// Switching backup type reloads the naming and folder settings from the controller, so
			// the controller's values for the new type replace what the boxes showed.
			m_chkNameAutomatically.Checked = m_Controller.NameFileAutomatically;
			m_textFolder.Text = m_Controller.Folder;
		}

		// If a control has changed, change the relevant controller value
		if(sender == m_textFolder)
		    m_Controller.Folder = m_textFolder.Text;
		if(sender == m_chkNameAutomatically)
			m_Controller.NameFileAutomatically = m_chkNameAutomatically.Checked;


		m_Controller.OverwriteIfExists = m_chkOverwriteIfPresent.Checked;
		// The track's 0 to 2 range becomes level 1 to 3, and 0 means no compression. For example,
		// track value 2 with the box checked gives level 3.
		m_Controller.CompressionLevel = m_chkCompress.Checked ? m_trackCompressionLevel.Value + 1 : 0;
	    // Encryption strength is the combo index plus one, so index 0 gives 1. An unchecked box
	    // gives 0.
	    m_Controller.EncryptionStrength = m_chkEncrypt.Checked ? m_comboEncryptionStrength.SelectedIndex + 1 : 0;
	    m_Controller.Password = m_textEncryptionPassword.Text;
		// The thread spinner allows 2 to 32, so an unchecked box sends a single thread.
		m_Controller.ThreadCount = m_chkMultipleThreads.Checked ? (int)m_cmbNumberOfThreads.Value : 1;
	    // While automatic naming is on, the stored filename is kept, so the placeholder text never
	    // reaches the controller.
	    if (!m_Controller.NameFileAutomatically)
	        m_Controller.Filename = m_textFilename.Text;
		
		UpdateNavigationState(sender, e);
	}

    /// <summary>
    /// Recomputes page validity from the password boxes and the controller's folder and filename
    /// checks, and shows the matching warning icons. The result goes to RaiseValidationChanged.
    /// </summary>
    internal void UpdateNavigationState(object sender, EventArgs e)
    {
        // Encryption passwords only matter when SQL Backup is the chosen method and encryption is
        // ticked.
        bool encryptionChecked = m_comboUseBackup.SelectedIndex == (int)BackupUseChoice.SqlBackup && m_chkEncrypt.Checked;
        bool valid = true;

        if (encryptionChecked && m_textEncryptionPassword.Text.Length == 0)
        {
            m_PictNoPassword.Visible = true;
            valid = false;
        }
        else
        {
            m_PictNoPassword.Visible = false;
        }

        // The mismatch check is skipped for an empty password, so at most one of the two warning
        // icons is visible at a time.
        if (encryptionChecked && m_textEncryptionPassword.Text.Length > 0 && m_textEncryptionPasswordConfirm.Text != m_textEncryptionPassword.Text)
        {
            m_PicPasswordsDontMatch.Visible = true;
            valid = false;
        }
        else
        {
            m_PicPasswordsDontMatch.Visible = false;
        }

        if (m_Controller.ValidateFilename() != null && !m_Controller.NameFileAutomatically)
            valid = false;

        if (m_Controller.ValidateFolder() != null)
            valid = false;

        RaiseValidationChanged(valid);
    }

	/// <summary>
	/// Right arrow pressed while text is selected moves the caret to the end of the selection and
	/// clears it, and the key is consumed.
	/// </summary>
	private void m_text_KeyDown(object sender, KeyEventArgs e)
	{
		TextBox textBox = (TextBox)sender;
		if (e.KeyData == Keys.Right
			&& textBox.SelectionStart >= 0
			&& textBox.SelectionLength > 0
			)
		{
			textBox.SelectionStart += textBox.SelectionLength;
			textBox.SelectionLength = 0;
			e.Handled = true;
		}
	}

	#endregion

	#region EnableControlGroup
	/// <summary>
	/// Sets enabled state and label colours for every option group. In the calls shown, gui is
	/// always true, and sqbChecked says whether SQL Backup is selected. A Lite licence disables the
	/// compression track and the encryption checkbox.
	/// </summary>
	private void EnableControlGroup(bool gui, bool sqbChecked)
	{
		Color greyout = SystemColors.GrayText;
		Color normal = SystemColors.ControlText;

		SqlBackupLicenseType sbLicense = m_Controller.SqlBackupLicenseType;

		// Folder and name
		m_comboUseBackup.Enabled = gui;
		m_textFolder.Enabled = gui;
		m_btnBrowse.Enabled = gui && m_Controller.CanBrowseRemoteFolders;
		m_chkNameAutomatically.Enabled = gui && sqbChecked;
		m_textFilename.Enabled = gui && (!sqbChecked || !m_chkNameAutomatically.Checked);
		m_chkOverwriteIfPresent.Enabled = gui;
		m_lblBackupFolder.ForeColor = gui ? normal : greyout;

		// Compression
		m_chkCompress.Enabled = gui && sqbChecked;

		bool compressionChecked = gui && sqbChecked && m_chkCompress.Checked && sbLicense != SqlBackupLicenseType.Lite;
		m_trackCompressionLevel.Enabled = compressionChecked;
		m_lblMaximumCompression.ForeColor =
			m_lblSpeedDescription.ForeColor =
			m_lblMinimumCompression.ForeColor = compressionChecked ? normal : greyout;

		// Encryption
		m_chkEncrypt.Enabled = gui && sqbChecked && sbLicense != SqlBackupLicenseType.Lite;

		bool encryptionChecked = gui && sqbChecked && m_chkEncrypt.Checked;
		m_comboEncryptionStrength.Enabled = encryptionChecked;
		m_textEncryptionPassword.Enabled = encryptionChecked;
		m_textEncryptionPasswordConfirm.Enabled = encryptionChecked;
		m_lblEncryptionStrength.ForeColor = 
			m_lblPassword.ForeColor = 
			m_lblConfirmPassword.ForeColor = encryptionChecked ? normal : greyout;

		// Advanced
		m_chkMultipleThreads.Enabled = gui && sqbChecked;
		m_chkNameAutomatically.Enabled = gui && sqbChecked;
		// Choosing native SQL Server backup forces automatic naming off. That raises
		// CheckedChanged and puts the stored filename back in the box.
		if (m_comboUseBackup.SelectedIndex == (int)BackupUseChoice.SqlServer)
			m_chkNameAutomatically.Checked = false;
		bool multipleThreadsChecked = gui && sqbChecked && m_chkMultipleThreads.Checked;
		m_lblNumberOfThreads.ForeColor = multipleThreadsChecked ? normal : greyout;
		m_cmbNumberOfThreads.Enabled = multipleThreadsChecked;
	}
	#endregion

	#region shortcut keys
	/// <summary>
	/// Provide some shortcuts to key controls on the form
	/// </summary>
	private void SyncDialog_Backup_KeyDown(object sender, KeyEventArgs e)
	{
		// Alt+S and Alt+U move focus to the encryption strength and thread count controls,
		// matching the mnemonics in their labels. Any other Alt key is left unhandled so normal
		// mnemonics still work.
		if (e.Alt)
		{
			e.SuppressKeyPress = true;
			e.Handled = true;
			switch (e.KeyData & Keys.KeyCode)
			{
				case Keys.S:
					m_comboEncryptionStrength.Focus();
					break;

				case Keys.U:
					m_cmbNumberOfThreads.Focus();
					break;

				default:
					e.SuppressKeyPress = false;
					e.Handled = false;
					break;
			}
		}
	}


	#endregion

    #region positions

    /// <summary>
    /// Wired to Resize. It keeps the docked main table within the 800 by 475 maximum set in the
    /// designer.
    /// </summary>
    private void m_BackupMainTable_SizeChanged(object sender, EventArgs e)
    {
        if (m_BackupMainTableLayout.Height > m_BackupMainTableLayout.MaximumSize.Height)
            m_BackupMainTableLayout.Height = m_BackupMainTableLayout.MaximumSize.Height;

        if (m_BackupMainTableLayout.Width > m_BackupMainTableLayout.MaximumSize.Width)
            m_BackupMainTableLayout.Width = m_BackupMainTableLayout.MaximumSize.Width;


    }

    #endregion

    /// <summary>
    /// Wired to both Enter and Leave, so entering or leaving the page clears any validation tooltip
    /// left on the folder or filename box.
    /// </summary>
    private void SyncBackupPage_Backup_Leave(object sender, EventArgs e)
    {
        if (m_textFilename.IsHandleCreated)
            m_BackupToolTip.Hide(m_textFilename);
        if (m_textFolder.IsHandleCreated)
            m_BackupToolTip.Hide(m_textFolder);
    }

    private void m_chkMultipleThreads_CheckedChanged(object sender, EventArgs e)
    {
        control_ValueChanged(sender, e);
    }

    #region locate / browse for backup file
    /// <summary>
    /// Opens the remote folder browser at the current folder. Accepting a folder writes it to the
    /// folder box, and that box's TextChanged handler then stores and validates it.
    /// </summary>
    private void m_btnBrowse_Click(object sender, EventArgs e)
    {
        using (RemoteFolderBrowser browseDlg = new RemoteFolderBrowser(m_Controller))
        {
            browseDlg.SetSelectedPath(m_textFolder.Text);
            DialogResult result = browseDlg.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                m_textFolder.Text = browseDlg.GetSelectedPath();
            }
        }
    }
    #endregion

	#region Windows Form Designer generated code

	/// <summary>
	/// Owns the tooltip components, which Dispose releases along with this container.
	/// </summary>
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.TableLayoutPanel m_BackupMainTableLayout;
	private System.Windows.Forms.NumericUpDown m_cmbNumberOfThreads;
	private System.Windows.Forms.ComboBox m_comboEncryptionStrength;
	private System.Windows.Forms.TableLayoutPanel m_TLPBackupName;
	private System.Windows.Forms.CheckBox m_chkCompress;
	private System.Windows.Forms.CheckBox m_chkEncrypt;
	private System.Windows.Forms.ComboBox m_comboUseBackup;
	private System.Windows.Forms.TrackBar m_trackCompressionLevel;
	private System.Windows.Forms.CheckBox m_chkMultipleThreads;
	private System.Windows.Forms.CheckBox m_chkNameAutomatically;
	private System.Windows.Forms.FlowLayoutPanel m_FLPPasswords;
	private System.Windows.Forms.Label m_lblConfirmPassword;
	private System.Windows.Forms.Label m_lblPassword;
	private System.Windows.Forms.Label m_lblMinimumCompression;
	private System.Windows.Forms.Label m_lblEncryptionStrength;
	private System.Windows.Forms.Label m_lblNumberOfThreads;
	private System.Windows.Forms.Label m_lblMaximumCompression;
	private System.Windows.Forms.TextBox m_textEncryptionPassword;
	private System.Windows.Forms.PictureBox m_PictNoPassword;
	private System.Windows.Forms.TextBox m_textEncryptionPasswordConfirm;
	private System.Windows.Forms.PictureBox m_PicPasswordsDontMatch;
	private System.Windows.Forms.TextBox m_textFilename;
	private System.Windows.Forms.Button m_btnBrowse;
	private System.Windows.Forms.Label m_lblSpeedDescription;
	private System.Windows.Forms.ToolTip m_BackupToolTip;
	private DevExpress.Utils.DefaultToolTipController m_DefaultToolTipController;
	private ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor m_CompressBackupInteractiveHelpAnchor;
	private ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor m_EncryptBackupInteractiveHelpAnchor;
	private ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor m_MultipleThreadsInteractiveHelpAnchor;
	private System.Windows.Forms.SaveFileDialog m_SaveFileDialog;
	private System.Windows.Forms.Label m_BackupUsing;
	private System.Windows.Forms.Label m_lblBackupFolder;
	private System.Windows.Forms.TextBox m_textFolder;
	private System.Windows.Forms.TableLayoutPanel m_TLPBackupOptions;
	private System.Windows.Forms.FlowLayoutPanel m_CompressBackupPanel;
	private System.Windows.Forms.Panel m_CompressionLevelPanel;
	private System.Windows.Forms.FlowLayoutPanel m_EncryptBackupPanel;
	private System.Windows.Forms.FlowLayoutPanel m_MultipleThreadsPanel;
	private System.Windows.Forms.CheckBox m_chkOverwriteIfPresent;

	/// <summary>
	/// Builds the layout and wires events: most option controls raise control_ValueChanged
	/// directly, the folder and filename boxes go through their validating handlers, and the page's
	/// VisibleChanged starts BeginBackupInit.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.m_BackupMainTableLayout = new System.Windows.Forms.TableLayoutPanel();
		this.m_TLPBackupName = new System.Windows.Forms.TableLayoutPanel();
		this.m_BackupUsing = new System.Windows.Forms.Label();
		this.m_textFilename = new System.Windows.Forms.TextBox();
		this.m_comboUseBackup = new System.Windows.Forms.ComboBox();
		this.m_lblBackupFolder = new System.Windows.Forms.Label();
		this.m_btnBrowse = new System.Windows.Forms.Button();
		this.m_chkNameAutomatically = new System.Windows.Forms.CheckBox();
		this.m_textFolder = new System.Windows.Forms.TextBox();
		this.m_chkOverwriteIfPresent = new System.Windows.Forms.CheckBox();
		this.m_TLPBackupOptions = new System.Windows.Forms.TableLayoutPanel();
		this.m_textEncryptionPassword = new System.Windows.Forms.TextBox();
		this.m_lblEncryptionStrength = new System.Windows.Forms.Label();
		this.m_textEncryptionPasswordConfirm = new System.Windows.Forms.TextBox();
		this.m_lblConfirmPassword = new System.Windows.Forms.Label();
		this.m_lblMinimumCompression = new System.Windows.Forms.Label();
		this.m_CompressBackupPanel = new System.Windows.Forms.FlowLayoutPanel();
		this.m_chkCompress = new System.Windows.Forms.CheckBox();
		this.m_CompressBackupInteractiveHelpAnchor = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
		this.m_FLPPasswords = new System.Windows.Forms.FlowLayoutPanel();
		this.m_lblPassword = new System.Windows.Forms.Label();
		this.m_PictNoPassword = new System.Windows.Forms.PictureBox();
		this.m_PicPasswordsDontMatch = new System.Windows.Forms.PictureBox();
		this.m_CompressionLevelPanel = new System.Windows.Forms.Panel();
		this.m_lblSpeedDescription = new System.Windows.Forms.Label();
		this.m_trackCompressionLevel = new System.Windows.Forms.TrackBar();
		this.m_lblMaximumCompression = new System.Windows.Forms.Label();
		this.m_EncryptBackupPanel = new System.Windows.Forms.FlowLayoutPanel();
		this.m_chkEncrypt = new System.Windows.Forms.CheckBox();
		this.m_EncryptBackupInteractiveHelpAnchor = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
		this.m_comboEncryptionStrength = new System.Windows.Forms.ComboBox();
		this.m_lblNumberOfThreads = new System.Windows.Forms.Label();
		this.m_cmbNumberOfThreads = new System.Windows.Forms.NumericUpDown();
		this.m_MultipleThreadsPanel = new System.Windows.Forms.FlowLayoutPanel();
		this.m_chkMultipleThreads = new System.Windows.Forms.CheckBox();
		this.m_MultipleThreadsInteractiveHelpAnchor = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
		this.m_SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
		this.m_BackupToolTip = new System.Windows.Forms.ToolTip(this.components);
		this.m_DefaultToolTipController = new DevExpress.Utils.DefaultToolTipController(this.components);
		this.m_BackupMainTableLayout.SuspendLayout();
		this.m_TLPBackupName.SuspendLayout();
		this.m_TLPBackupOptions.SuspendLayout();
		this.m_CompressBackupPanel.SuspendLayout();
		this.m_FLPPasswords.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_PictNoPassword)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.m_PicPasswordsDontMatch)).BeginInit();
		this.m_CompressionLevelPanel.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_trackCompressionLevel)).BeginInit();
		this.m_EncryptBackupPanel.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_cmbNumberOfThreads)).BeginInit();
		this.m_MultipleThreadsPanel.SuspendLayout();
		this.SuspendLayout();
		// 
		// m_BackupMainTableLayout
		// 
		this.m_BackupMainTableLayout.ColumnCount = 2;
		this.m_BackupMainTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
		this.m_BackupMainTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.m_BackupMainTableLayout.Controls.Add(this.m_TLPBackupName, 1, 0);
		this.m_BackupMainTableLayout.Controls.Add(this.m_TLPBackupOptions, 1, 1);
		this.m_BackupMainTableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_BackupMainTableLayout.Location = new System.Drawing.Point(30, 20);
		this.m_BackupMainTableLayout.MaximumSize = new System.Drawing.Size(800, 475);
		this.m_BackupMainTableLayout.Name = "m_BackupMainTableLayout";
		this.m_BackupMainTableLayout.RowCount = 3;
		this.m_BackupMainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 37.99283F));
		this.m_BackupMainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 62.00717F));
		this.m_BackupMainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.m_BackupMainTableLayout.Size = new System.Drawing.Size(643, 300);
		this.m_BackupMainTableLayout.TabIndex = 2;
		this.m_BackupMainTableLayout.Resize += new System.EventHandler(this.m_BackupMainTable_SizeChanged);
		// 
		// m_TLPBackupName
		// 
		this.m_TLPBackupName.ColumnCount = 5;
		this.m_TLPBackupName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.30616F));
		this.m_TLPBackupName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 56.2396F));
		this.m_TLPBackupName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.m_TLPBackupName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 27.45424F));
		this.m_TLPBackupName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.m_TLPBackupName.Controls.Add(this.m_BackupUsing, 0, 0);
		this.m_TLPBackupName.Controls.Add(this.m_textFilename, 3, 2);
		this.m_TLPBackupName.Controls.Add(this.m_comboUseBackup, 1, 0);
		this.m_TLPBackupName.Controls.Add(this.m_lblBackupFolder, 0, 2);
		this.m_TLPBackupName.Controls.Add(this.m_btnBrowse, 2, 2);
		this.m_TLPBackupName.Controls.Add(this.m_chkNameAutomatically, 3, 1);
		this.m_TLPBackupName.Controls.Add(this.m_textFolder, 1, 2);
		this.m_TLPBackupName.Controls.Add(this.m_chkOverwriteIfPresent, 1, 3);
		this.m_TLPBackupName.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_TLPBackupName.Location = new System.Drawing.Point(8, 0);
		this.m_TLPBackupName.Margin = new System.Windows.Forms.Padding(0);
		this.m_TLPBackupName.Name = "m_TLPBackupName";
		this.m_TLPBackupName.RowCount = 4;
		this.m_TLPBackupName.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.m_TLPBackupName.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.m_TLPBackupName.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.m_TLPBackupName.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.m_TLPBackupName.Size = new System.Drawing.Size(635, 106);
		this.m_TLPBackupName.TabIndex = 1;
		// 
		// m_BackupUsing
		// 
		this.m_BackupUsing.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_BackupUsing.Location = new System.Drawing.Point(3, 3);
		this.m_BackupUsing.Margin = new System.Windows.Forms.Padding(3);
		this.m_BackupUsing.Name = "m_BackupUsing";
		this.m_BackupUsing.Size = new System.Drawing.Size(92, 21);
		this.m_BackupUsing.TabIndex = 2;
		this.m_BackupUsing.Text = "Back up using:";
		this.m_BackupUsing.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		// 
		// m_textFilename
		// 
		this.m_textFilename.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_textFilename.Enabled = false;
		this.m_textFilename.Location = new System.Drawing.Point(472, 53);
		this.m_textFilename.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
		this.m_textFilename.Name = "m_textFilename";
		this.m_textFilename.Size = new System.Drawing.Size(157, 21);
		this.m_textFilename.TabIndex = 6;
		this.m_textFilename.TextChanged += new System.EventHandler(this.m_textFilename_TextChanged);
		this.m_textFilename.GotFocus += new System.EventHandler(this.m_textFilename_TextChanged);
		this.m_textFilename.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_text_KeyDown);
		this.m_textFilename.LostFocus += new System.EventHandler(this.m_textFolder_LostFocus);
		// 
		// m_comboUseBackup
		// 
		this.m_comboUseBackup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.m_comboUseBackup.Enabled = false;
		this.m_comboUseBackup.FormattingEnabled = true;
		this.m_comboUseBackup.Items.AddRange(new object[] {
		"Native SQL Server",
		"ZalriLio SQL Backup"});
		this.m_comboUseBackup.Location = new System.Drawing.Point(101, 3);
		this.m_comboUseBackup.Name = "m_comboUseBackup";
		this.m_comboUseBackup.Size = new System.Drawing.Size(201, 21);
		this.m_comboUseBackup.TabIndex = 2;
		this.m_comboUseBackup.SelectedIndexChanged += new System.EventHandler(this.control_ValueChanged);
		// 
		// m_lblBackupFolder
		// 
		this.m_lblBackupFolder.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_lblBackupFolder.Location = new System.Drawing.Point(3, 53);
		this.m_lblBackupFolder.Margin = new System.Windows.Forms.Padding(3);
		this.m_lblBackupFolder.Name = "m_lblBackupFolder";
		this.m_lblBackupFolder.Size = new System.Drawing.Size(92, 21);
		this.m_lblBackupFolder.TabIndex = 5;
		this.m_lblBackupFolder.Text = "Backup folder:";
		this.m_lblBackupFolder.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		// 
		// m_btnBrowse
		// 
		this.m_btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.m_btnBrowse.BackColor = System.Drawing.SystemColors.Control;
		this.m_btnBrowse.Location = new System.Drawing.Point(439, 53);
		this.m_btnBrowse.Name = "m_btnBrowse";
		this.m_btnBrowse.Size = new System.Drawing.Size(27, 21);
		this.m_btnBrowse.TabIndex = 4;
		this.m_btnBrowse.Text = "&...";
		this.m_btnBrowse.UseVisualStyleBackColor = false;
		this.m_btnBrowse.Click += new System.EventHandler(this.m_btnBrowse_Click);
		// 
		// m_chkNameAutomatically
		// 
		this.m_chkNameAutomatically.AutoSize = true;
		this.m_chkNameAutomatically.Enabled = false;
		this.m_chkNameAutomatically.Location = new System.Drawing.Point(472, 30);
		this.m_chkNameAutomatically.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
		this.m_chkNameAutomatically.Name = "m_chkNameAutomatically";
		this.m_chkNameAutomatically.Size = new System.Drawing.Size(136, 17);
		this.m_chkNameAutomatically.TabIndex = 5;
		this.m_chkNameAutomatically.Text = "Name fi&le automatically";
		this.m_chkNameAutomatically.UseVisualStyleBackColor = true;
		this.m_chkNameAutomatically.CheckedChanged += new System.EventHandler(this.control_CheckedChanged);
		// 
		// m_textFolder
		// 
		this.m_textFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
		| System.Windows.Forms.AnchorStyles.Right)));
		this.m_textFolder.Enabled = false;
		this.m_textFolder.Location = new System.Drawing.Point(101, 53);
		this.m_textFolder.Name = "m_textFolder";
		this.m_textFolder.Size = new System.Drawing.Size(332, 21);
		this.m_textFolder.TabIndex = 4;
		this.m_textFolder.TextChanged += new System.EventHandler(this.m_textFolder_TextChanged);
		// 
		// m_chkOverwriteIfPresent
		// 
		this.m_chkOverwriteIfPresent.AutoSize = true;
		this.m_chkOverwriteIfPresent.Location = new System.Drawing.Point(101, 80);
		this.m_chkOverwriteIfPresent.Name = "m_chkOverwriteIfPresent";
		this.m_chkOverwriteIfPresent.Size = new System.Drawing.Size(262, 17);
		this.m_chkOverwriteIfPresent.TabIndex = 7;
		this.m_chkOverwriteIfPresent.Text = "&Overwrite existing backup files of the same name";
		this.m_chkOverwriteIfPresent.UseVisualStyleBackColor = true;
		this.m_chkOverwriteIfPresent.CheckedChanged += new System.EventHandler(this.control_ValueChanged);
		// 
		// m_TLPBackupOptions
		// 
		this.m_TLPBackupOptions.ColumnCount = 6;
		this.m_TLPBackupOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 9F));
		this.m_TLPBackupOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45.39827F));
		this.m_TLPBackupOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 37.14404F));
		this.m_TLPBackupOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
		this.m_TLPBackupOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 17.4577F));
		this.m_TLPBackupOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 122F));
		this.m_TLPBackupOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.m_TLPBackupOptions.Controls.Add(this.m_textEncryptionPassword, 3, 2);
		this.m_TLPBackupOptions.Controls.Add(this.m_lblEncryptionStrength, 2, 1);
		this.m_TLPBackupOptions.Controls.Add(this.m_textEncryptionPasswordConfirm, 5, 2);
		this.m_TLPBackupOptions.Controls.Add(this.m_lblConfirmPassword, 4, 2);
		this.m_TLPBackupOptions.Controls.Add(this.m_lblMinimumCompression, 2, 0);
		this.m_TLPBackupOptions.Controls.Add(this.m_CompressBackupPanel, 1, 0);
		this.m_TLPBackupOptions.Controls.Add(this.m_FLPPasswords, 2, 2);
		this.m_TLPBackupOptions.Controls.Add(this.m_CompressionLevelPanel, 3, 0);
		this.m_TLPBackupOptions.Controls.Add(this.m_lblMaximumCompression, 4, 0);
		this.m_TLPBackupOptions.Controls.Add(this.m_EncryptBackupPanel, 1, 1);
		this.m_TLPBackupOptions.Controls.Add(this.m_comboEncryptionStrength, 3, 1);
		this.m_TLPBackupOptions.Controls.Add(this.m_lblNumberOfThreads, 2, 3);
		this.m_TLPBackupOptions.Controls.Add(this.m_cmbNumberOfThreads, 3, 3);
		this.m_TLPBackupOptions.Controls.Add(this.m_MultipleThreadsPanel, 1, 3);
		this.m_TLPBackupOptions.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_TLPBackupOptions.Location = new System.Drawing.Point(11, 109);
		this.m_TLPBackupOptions.Name = "m_TLPBackupOptions";
		this.m_TLPBackupOptions.RowCount = 4;
		this.m_TLPBackupOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 37.31083F));
		this.m_TLPBackupOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 17.48945F));
		this.m_TLPBackupOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25.49728F));
		this.m_TLPBackupOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 19.70244F));
		this.m_TLPBackupOptions.Size = new System.Drawing.Size(629, 167);
		this.m_TLPBackupOptions.TabIndex = 23;
		// 
		// m_textEncryptionPassword
		// 
		this.m_textEncryptionPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
		| System.Windows.Forms.AnchorStyles.Right)));
		this.m_textEncryptionPassword.Enabled = false;
		this.m_textEncryptionPassword.Location = new System.Drawing.Point(323, 94);
		this.m_textEncryptionPassword.Name = "m_textEncryptionPassword";
		this.m_textEncryptionPassword.Size = new System.Drawing.Size(114, 21);
		this.m_textEncryptionPassword.TabIndex = 17;
		this.m_textEncryptionPassword.UseSystemPasswordChar = true;
		this.m_textEncryptionPassword.TextChanged += new System.EventHandler(this.control_ValueChanged);
		// 
		// m_lblEncryptionStrength
		// 
		this.m_lblEncryptionStrength.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_lblEncryptionStrength.Location = new System.Drawing.Point(183, 65);
		this.m_lblEncryptionStrength.Margin = new System.Windows.Forms.Padding(3);
		this.m_lblEncryptionStrength.Name = "m_lblEncryptionStrength";
		this.m_lblEncryptionStrength.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
		this.m_lblEncryptionStrength.Size = new System.Drawing.Size(134, 23);
		this.m_lblEncryptionStrength.TabIndex = 2;
		this.m_lblEncryptionStrength.Text = "Encryption &strength:";
		this.m_lblEncryptionStrength.TextAlign = System.Drawing.ContentAlignment.TopRight;
		// 
		// m_textEncryptionPasswordConfirm
		// 
		this.m_textEncryptionPasswordConfirm.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_textEncryptionPasswordConfirm.Enabled = false;
		this.m_textEncryptionPasswordConfirm.Location = new System.Drawing.Point(508, 94);
		this.m_textEncryptionPasswordConfirm.Name = "m_textEncryptionPasswordConfirm";
		this.m_textEncryptionPasswordConfirm.Size = new System.Drawing.Size(118, 21);
		this.m_textEncryptionPasswordConfirm.TabIndex = 18;
		this.m_textEncryptionPasswordConfirm.UseSystemPasswordChar = true;
		this.m_textEncryptionPasswordConfirm.TextChanged += new System.EventHandler(this.control_ValueChanged);
		// 
		// m_lblConfirmPassword
		// 
		this.m_lblConfirmPassword.AutoSize = true;
		this.m_lblConfirmPassword.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_lblConfirmPassword.Location = new System.Drawing.Point(443, 94);
		this.m_lblConfirmPassword.Margin = new System.Windows.Forms.Padding(3);
		this.m_lblConfirmPassword.Name = "m_lblConfirmPassword";
		this.m_lblConfirmPassword.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
		this.m_lblConfirmPassword.Size = new System.Drawing.Size(59, 36);
		this.m_lblConfirmPassword.TabIndex = 1;
		this.m_lblConfirmPassword.Text = "&Confirm:";
		this.m_lblConfirmPassword.TextAlign = System.Drawing.ContentAlignment.TopRight;
		// 
		// m_lblMinimumCompression
		// 
		this.m_lblMinimumCompression.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_lblMinimumCompression.Location = new System.Drawing.Point(183, 3);
		this.m_lblMinimumCompression.Margin = new System.Windows.Forms.Padding(3);
		this.m_lblMinimumCompression.Name = "m_lblMinimumCompression";
		this.m_lblMinimumCompression.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
		this.m_lblMinimumCompression.Size = new System.Drawing.Size(134, 56);
		this.m_lblMinimumCompression.TabIndex = 2;
		this.m_lblMinimumCompression.Text = "Minimum compression";
		this.m_lblMinimumCompression.TextAlign = System.Drawing.ContentAlignment.TopRight;
		// 
		// m_CompressBackupPanel
		// 
		this.m_CompressBackupPanel.Controls.Add(this.m_chkCompress);
		this.m_CompressBackupPanel.Controls.Add(this.m_CompressBackupInteractiveHelpAnchor);
		this.m_CompressBackupPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_CompressBackupPanel.Location = new System.Drawing.Point(9, 3);
		this.m_CompressBackupPanel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
		this.m_CompressBackupPanel.Name = "m_CompressBackupPanel";
		this.m_CompressBackupPanel.Size = new System.Drawing.Size(168, 56);
		this.m_CompressBackupPanel.TabIndex = 0;
		// 
		// m_chkCompress
		// 
		this.m_chkCompress.AutoSize = true;
		this.m_chkCompress.Enabled = false;
		this.m_chkCompress.Location = new System.Drawing.Point(5, 3);
		this.m_chkCompress.Margin = new System.Windows.Forms.Padding(5, 3, 0, 3);
		this.m_chkCompress.Name = "m_chkCompress";
		this.m_chkCompress.Size = new System.Drawing.Size(110, 17);
		this.m_chkCompress.TabIndex = 10;
		this.m_chkCompress.Text = "Co&mpress backup";
		this.m_chkCompress.UseVisualStyleBackColor = true;
		this.m_chkCompress.CheckedChanged += new System.EventHandler(this.control_ValueChanged);
		// 
		// m_CompressBackupInteractiveHelpAnchor
		// 
		this.m_CompressBackupInteractiveHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
		this.m_CompressBackupInteractiveHelpAnchor.Location = new System.Drawing.Point(115, 3);
		this.m_CompressBackupInteractiveHelpAnchor.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
		this.m_CompressBackupInteractiveHelpAnchor.MaximumSize = new System.Drawing.Size(16, 16);
		this.m_CompressBackupInteractiveHelpAnchor.MinimumSize = new System.Drawing.Size(16, 16);
		this.m_CompressBackupInteractiveHelpAnchor.Name = "m_ihaCompressBackup";
		this.m_CompressBackupInteractiveHelpAnchor.Size = new System.Drawing.Size(16, 16);
		this.m_CompressBackupInteractiveHelpAnchor.TabIndex = 11;
		// 
		// m_FLPPasswords
		// 
		this.m_FLPPasswords.Controls.Add(this.m_lblPassword);
		this.m_FLPPasswords.Controls.Add(this.m_PictNoPassword);
		this.m_FLPPasswords.Controls.Add(this.m_PicPasswordsDontMatch);
		this.m_FLPPasswords.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_FLPPasswords.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
		this.m_FLPPasswords.Location = new System.Drawing.Point(180, 91);
		this.m_FLPPasswords.Margin = new System.Windows.Forms.Padding(0);
		this.m_FLPPasswords.Name = "m_FLPPasswords";
		this.m_FLPPasswords.Size = new System.Drawing.Size(140, 42);
		this.m_FLPPasswords.TabIndex = 6;
		// 
		// m_lblPassword
		// 
		this.m_lblPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.m_lblPassword.AutoSize = true;
		this.m_lblPassword.Location = new System.Drawing.Point(80, 3);
		this.m_lblPassword.Margin = new System.Windows.Forms.Padding(3);
		this.m_lblPassword.Name = "m_lblPassword";
		this.m_lblPassword.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
		this.m_lblPassword.Size = new System.Drawing.Size(57, 14);
		this.m_lblPassword.TabIndex = 0;
		this.m_lblPassword.Text = "&Password:";
		this.m_lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		// 
		// m_PictNoPassword
		// 
		this.m_PictNoPassword.Location = new System.Drawing.Point(56, 6);
		this.m_PictNoPassword.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
		this.m_PictNoPassword.Name = "m_PictNoPassword";
		this.m_PictNoPassword.Size = new System.Drawing.Size(18, 17);
		this.m_PictNoPassword.TabIndex = 35;
		this.m_PictNoPassword.TabStop = false;
		this.m_DefaultToolTipController.SetToolTip(this.m_PictNoPassword, "No password provided");
		this.m_PictNoPassword.Visible = false;
		// 
		// m_PicPasswordsDontMatch
		// 
		this.m_PicPasswordsDontMatch.Location = new System.Drawing.Point(32, 6);
		this.m_PicPasswordsDontMatch.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
		this.m_PicPasswordsDontMatch.Name = "m_PicPasswordsDontMatch";
		this.m_PicPasswordsDontMatch.Size = new System.Drawing.Size(18, 17);
		this.m_PicPasswordsDontMatch.TabIndex = 34;
		this.m_PicPasswordsDontMatch.TabStop = false;
		this.m_DefaultToolTipController.SetToolTip(this.m_PicPasswordsDontMatch, "Passwords must match");
		this.m_PicPasswordsDontMatch.Visible = false;
		// 
		// m_CompressionLevelPanel
		// 
		this.m_CompressionLevelPanel.Controls.Add(this.m_lblSpeedDescription);
		this.m_CompressionLevelPanel.Controls.Add(this.m_trackCompressionLevel);
		this.m_CompressionLevelPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_CompressionLevelPanel.Location = new System.Drawing.Point(323, 3);
		this.m_CompressionLevelPanel.Name = "m_CompressionLevelPanel";
		this.m_CompressionLevelPanel.Size = new System.Drawing.Size(114, 56);
		this.m_CompressionLevelPanel.TabIndex = 3;
		// 
		// m_lblSpeedDescription
		// 
		this.m_lblSpeedDescription.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_lblSpeedDescription.Location = new System.Drawing.Point(0, 35);
		this.m_lblSpeedDescription.Name = "m_lblSpeedDescription";
		this.m_lblSpeedDescription.Size = new System.Drawing.Size(114, 21);
		this.m_lblSpeedDescription.TabIndex = 1;
		this.m_lblSpeedDescription.Text = "Highest speed";
		this.m_lblSpeedDescription.TextAlign = System.Drawing.ContentAlignment.TopCenter;
		// 
		// m_trackCompressionLevel
		// 
		this.m_trackCompressionLevel.AutoSize = false;
		this.m_trackCompressionLevel.Dock = System.Windows.Forms.DockStyle.Top;
		this.m_trackCompressionLevel.Enabled = false;
		this.m_trackCompressionLevel.LargeChange = 1;
		this.m_trackCompressionLevel.Location = new System.Drawing.Point(0, 0);
		this.m_trackCompressionLevel.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
		this.m_trackCompressionLevel.Maximum = 2;
		this.m_trackCompressionLevel.Name = "m_trackCompressionLevel";
		this.m_trackCompressionLevel.Size = new System.Drawing.Size(114, 35);
		this.m_trackCompressionLevel.TabIndex = 12;
		this.m_trackCompressionLevel.ValueChanged += new System.EventHandler(this.m_trackCompressionLevel_ValueChanged);
		// 
		// m_lblMaximumCompression
		// 
		this.m_lblMaximumCompression.AutoSize = true;
		this.m_TLPBackupOptions.SetColumnSpan(this.m_lblMaximumCompression, 2);
		this.m_lblMaximumCompression.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_lblMaximumCompression.Location = new System.Drawing.Point(443, 3);
		this.m_lblMaximumCompression.Margin = new System.Windows.Forms.Padding(3);
		this.m_lblMaximumCompression.Name = "m_lblMaximumCompression";
		this.m_lblMaximumCompression.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
		this.m_lblMaximumCompression.Size = new System.Drawing.Size(183, 56);
		this.m_lblMaximumCompression.TabIndex = 0;
		this.m_lblMaximumCompression.Text = "Maximum compression";
		// 
		// m_EncryptBackupPanel
		// 
		this.m_EncryptBackupPanel.Controls.Add(this.m_chkEncrypt);
		this.m_EncryptBackupPanel.Controls.Add(this.m_EncryptBackupInteractiveHelpAnchor);
		this.m_EncryptBackupPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_EncryptBackupPanel.Location = new System.Drawing.Point(9, 65);
		this.m_EncryptBackupPanel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
		this.m_EncryptBackupPanel.Name = "m_EncryptBackupPanel";
		this.m_EncryptBackupPanel.Size = new System.Drawing.Size(168, 23);
		this.m_EncryptBackupPanel.TabIndex = 0;
		// 
		// m_chkEncrypt
		// 
		this.m_chkEncrypt.AutoSize = true;
		this.m_chkEncrypt.Enabled = false;
		this.m_chkEncrypt.Location = new System.Drawing.Point(5, 3);
		this.m_chkEncrypt.Margin = new System.Windows.Forms.Padding(5, 3, 0, 3);
		this.m_chkEncrypt.Name = "m_chkEncrypt";
		this.m_chkEncrypt.Size = new System.Drawing.Size(100, 17);
		this.m_chkEncrypt.TabIndex = 14;
		this.m_chkEncrypt.Text = "&Encrypt backup";
		this.m_chkEncrypt.UseVisualStyleBackColor = true;
		this.m_chkEncrypt.CheckedChanged += new System.EventHandler(this.control_ValueChanged);
		// 
		// m_EncryptBackupInteractiveHelpAnchor
		// 
		this.m_EncryptBackupInteractiveHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
		this.m_EncryptBackupInteractiveHelpAnchor.Location = new System.Drawing.Point(105, 3);
		this.m_EncryptBackupInteractiveHelpAnchor.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
		this.m_EncryptBackupInteractiveHelpAnchor.MaximumSize = new System.Drawing.Size(16, 16);
		this.m_EncryptBackupInteractiveHelpAnchor.MinimumSize = new System.Drawing.Size(16, 16);
		this.m_EncryptBackupInteractiveHelpAnchor.Name = "m_ihaEncryptBackup";
		this.m_EncryptBackupInteractiveHelpAnchor.Size = new System.Drawing.Size(16, 16);
		this.m_EncryptBackupInteractiveHelpAnchor.TabIndex = 15;
		// 
		// m_comboEncryptionStrength
		// 
		this.m_comboEncryptionStrength.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_comboEncryptionStrength.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.m_comboEncryptionStrength.Enabled = false;
		this.m_comboEncryptionStrength.FormattingEnabled = true;
		this.m_comboEncryptionStrength.Location = new System.Drawing.Point(323, 65);
		this.m_comboEncryptionStrength.Name = "m_comboEncryptionStrength";
		this.m_comboEncryptionStrength.Size = new System.Drawing.Size(114, 21);
		this.m_comboEncryptionStrength.TabIndex = 16;
		this.m_comboEncryptionStrength.SelectedIndexChanged += new System.EventHandler(this.control_ValueChanged);
		// 
		// m_lblNumberOfThreads
		// 
		this.m_lblNumberOfThreads.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_lblNumberOfThreads.Location = new System.Drawing.Point(183, 136);
		this.m_lblNumberOfThreads.Margin = new System.Windows.Forms.Padding(3);
		this.m_lblNumberOfThreads.Name = "m_lblNumberOfThreads";
		this.m_lblNumberOfThreads.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
		this.m_lblNumberOfThreads.Size = new System.Drawing.Size(134, 28);
		this.m_lblNumberOfThreads.TabIndex = 2;
		this.m_lblNumberOfThreads.Text = "N&umber of threads:";
		this.m_lblNumberOfThreads.TextAlign = System.Drawing.ContentAlignment.TopRight;
		// 
		// m_cmbNumberOfThreads
		// 
		this.m_cmbNumberOfThreads.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_cmbNumberOfThreads.Location = new System.Drawing.Point(323, 136);
		this.m_cmbNumberOfThreads.Maximum = new decimal(new int[] {
		32,
		0,
		0,
		0});
		this.m_cmbNumberOfThreads.Minimum = new decimal(new int[] {
		2,
		0,
		0,
		0});
		this.m_cmbNumberOfThreads.Name = "m_cmbNumberOfThreads";
		this.m_cmbNumberOfThreads.Size = new System.Drawing.Size(114, 21);
		this.m_cmbNumberOfThreads.TabIndex = 22;
		this.m_cmbNumberOfThreads.Value = new decimal(new int[] {
		3,
		0,
		0,
		0});
		this.m_cmbNumberOfThreads.ValueChanged += new System.EventHandler(this.control_ValueChanged);
		// 
		// m_MultipleThreadsPanel
		// 
		this.m_MultipleThreadsPanel.Controls.Add(this.m_chkMultipleThreads);
		this.m_MultipleThreadsPanel.Controls.Add(this.m_MultipleThreadsInteractiveHelpAnchor);
		this.m_MultipleThreadsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_MultipleThreadsPanel.Location = new System.Drawing.Point(9, 136);
		this.m_MultipleThreadsPanel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
		this.m_MultipleThreadsPanel.Name = "m_MultipleThreadsPanel";
		this.m_MultipleThreadsPanel.Size = new System.Drawing.Size(168, 28);
		this.m_MultipleThreadsPanel.TabIndex = 4;
		// 
		// m_chkMultipleThreads
		// 
		this.m_chkMultipleThreads.AutoSize = true;
		this.m_chkMultipleThreads.Enabled = false;
		this.m_chkMultipleThreads.Location = new System.Drawing.Point(5, 3);
		this.m_chkMultipleThreads.Margin = new System.Windows.Forms.Padding(5, 3, 0, 3);
		this.m_chkMultipleThreads.Name = "m_chkMultipleThreads";
		this.m_chkMultipleThreads.Size = new System.Drawing.Size(123, 17);
		this.m_chkMultipleThreads.TabIndex = 20;
		this.m_chkMultipleThreads.Text = "Use multiple &threads";
		this.m_chkMultipleThreads.UseVisualStyleBackColor = true;
		this.m_chkMultipleThreads.CheckedChanged += new System.EventHandler(this.m_chkMultipleThreads_CheckedChanged);
		// 
		// m_MultipleThreadsInteractiveHelpAnchor
		// 
		this.m_MultipleThreadsInteractiveHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
		this.m_MultipleThreadsInteractiveHelpAnchor.Location = new System.Drawing.Point(128, 3);
		this.m_MultipleThreadsInteractiveHelpAnchor.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
		this.m_MultipleThreadsInteractiveHelpAnchor.MaximumSize = new System.Drawing.Size(16, 16);
		this.m_MultipleThreadsInteractiveHelpAnchor.MinimumSize = new System.Drawing.Size(16, 16);
		this.m_MultipleThreadsInteractiveHelpAnchor.Name = "m_ihaUseMultipleThreads";
		this.m_MultipleThreadsInteractiveHelpAnchor.Size = new System.Drawing.Size(16, 16);
		this.m_MultipleThreadsInteractiveHelpAnchor.TabIndex = 21;
		// 
		// m_SaveFileDialog
		// 
		this.m_SaveFileDialog.FileName = "doc1";
		// 
		// m_DefaultToolTipController
		// 
		this.m_DefaultToolTipController.DefaultController.AutoPopDelay = 60000;
		this.m_DefaultToolTipController.DefaultController.ToolTipType = DevExpress.Utils.ToolTipType.Standard;
		// 
		// BackupOptionsPage
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.SystemColors.Window;
		this.Controls.Add(this.m_BackupMainTableLayout);
		this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.Margin = new System.Windows.Forms.Padding(4);
		this.Name = "SyncBackupPage_Backup";
		this.Padding = new System.Windows.Forms.Padding(30, 20, 0, 0);
		this.Size = new System.Drawing.Size(673, 320);
		this.VisibleChanged += new System.EventHandler(this.BeginBackupInit);
		this.Leave += new System.EventHandler(this.SyncBackupPage_Backup_Leave);
		this.Enter += new System.EventHandler(this.SyncBackupPage_Backup_Leave);
		this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SyncDialog_Backup_KeyDown);
		this.m_BackupMainTableLayout.ResumeLayout(false);
		this.m_TLPBackupName.ResumeLayout(false);
		this.m_TLPBackupName.PerformLayout();
		this.m_TLPBackupOptions.ResumeLayout(false);
		this.m_TLPBackupOptions.PerformLayout();
		this.m_CompressBackupPanel.ResumeLayout(false);
		this.m_CompressBackupPanel.PerformLayout();
		this.m_FLPPasswords.ResumeLayout(false);
		this.m_FLPPasswords.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_PictNoPassword)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.m_PicPasswordsDontMatch)).EndInit();
		this.m_CompressionLevelPanel.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.m_trackCompressionLevel)).EndInit();
		this.m_EncryptBackupPanel.ResumeLayout(false);
		this.m_EncryptBackupPanel.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_cmbNumberOfThreads)).EndInit();
		this.m_MultipleThreadsPanel.ResumeLayout(false);
		this.m_MultipleThreadsPanel.PerformLayout();
		this.ResumeLayout(false);
	}

	#endregion
}
