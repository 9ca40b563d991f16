/*
 * Edits the backup settings of a ProjectBackupOptions: compression, encryption strength and
 * password, and thread count, with an embedded BasicBackupControl handling its own shared part of
 * the same options. LoadSettings and SaveSettings each let the inner control go first, and they
 * stop with false if it fails. Edits to the controls go through BackupSettingsChanged, which
 * checks the password fields and then enables or disables the dependent controls. IsValid combines
 * that password check with the inner control's validity. PropertyChanged for "IsValid" is raised
 * after each check and on any change the inner control reports.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.InteractiveHelp;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;
using ZalriLio.SqlServer.SharedGUI.Properties;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard
{
	class SyncBackupPage_Backup : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Result of the last Validate call. It starts false, so IsValid stays false until Validate
		/// runs, either from a control edit or from an outside caller.
		/// </summary>
		private bool m_IsValid;
		private IContainer components;
		private NumericUpDown m_cmbNumberOfThreads;
		private ComboBox m_comboEncryptionStrength;
		private CheckBox m_chkCompress;
		private CheckBox m_chkEncrypt;
		private CheckBox m_chkMultipleThreads;
		private Label m_lblConfirmPassword;
		private Label m_lblPassword;
		private Label m_lblEncryptionStrength;
		private Label m_lblNumberOfThreads;
		private PictureBox m_PictNoPassword;
		[DoNotCapture]
		private TextBox m_textEncryptionPasswordConfirm;
		private PictureBox m_PicPasswordsDontMatch;
		private TableLayoutPanel m_TLPBackupOptions;
		private Label m_lblMaxSpeedDescription;
		private Label m_lblMinSpeedDescription;
		private TrackBar m_trackCompressionLevel;
		private FlowLayoutPanel m_FLPPasswords;
		private TextBox m_textEncryptionPassword;
		private TableLayoutPanel m_ErrorTableLayoutPanel;
		private Label m_PasswordWarning;
		private Label m_lblSpeedDescription;
		private ToolTip m_ToolTip;
		private BasicBackupControl m_BasicBackupControl;
		private InteractiveHelpAnchor m_IHCompressBackup;
		private InteractiveHelpAnchor m_IHEncriptBackup;
		private InteractiveHelpAnchor m_IHMultiThreaded;
		private readonly ToolTip m_ToolTipForDisabledControls = new ToolTip();

		public SyncBackupPage_Backup()
		{
			InitializeComponent();
			m_ToolTipForDisabledControls.InitialDelay = 0;
			m_IHCompressBackup.HelpText = HelpText.SyncWizard_Backup_Compression;
			m_IHEncriptBackup.HelpText = HelpText.SyncWizard_Backup_Encryption;
			m_IHMultiThreaded.HelpText = HelpText.SyncWizard_Backup_Threads;
			m_PictNoPassword.Image =
				HoneycombImageCache.GetImage(HoneycombImage.warning_16x16, Hue.Orange);
			// Must come after InitializeComponent, which sets the provider to Native.
			m_BasicBackupControl.BackupProvider = BackupProvider.SQB;
			m_BasicBackupControl.PropertyChanged += BasicBackupControlOnPropertyChanged;
			OnPropertyChanged("IsValid");
		}

		public bool IsValid
		{
			get { return m_IsValid && m_BasicBackupControl.IsValid; }
		}

		public async Task<bool> LoadSettings(IRemoteFolderValidator remoteFolderValidator, IRemoteFolderBrowserService remoteFolderBrowserService, ProjectBackupOptions projectBackupOptions, EngineEdition targetEngineEdition)
		{
			var licenseType = projectBackupOptions.CachedSqbLicenseType;

			// The inner control loads first. If it fails, none of this page's controls are
			// changed.
			if (!await m_BasicBackupControl.LoadSettings(remoteFolderValidator, remoteFolderBrowserService, projectBackupOptions, targetEngineEdition))
			{
				return false;
			}

			// Rebuilds the strength list, where only a DevelopmentTeam license gets the 256-bit
			// entry. The choice made here is overwritten a few lines below from the saved
			// encryption level.
			m_comboEncryptionStrength.Items.Clear();
			m_comboEncryptionStrength.Items.Add("128-bit key");
			if (licenseType == SqlBackupLicenseType.DevelopmentTeam)
			{
				m_comboEncryptionStrength.Items.Add("256-bit key");
			}
			int index = m_comboEncryptionStrength.SelectedIndex;
			if (index < 0)
			{
				m_comboEncryptionStrength.SelectedIndex = licenseType == SqlBackupLicenseType.DevelopmentTeam ? 1 : 0;
			}
			else
			{
				m_comboEncryptionStrength.SelectedIndex = index;
			}

			// A Web license forces encryption off and caps compression at 1. These values are
			// written back into the options object itself, not just the controls.
			if (licenseType == SqlBackupLicenseType.Web)
			{
				m_chkEncrypt.Checked = false;
				projectBackupOptions.EncryptionLevel = SqbEncryptionLevel.NoEncryption;
				if (projectBackupOptions.CompressionLevel > 1) projectBackupOptions.CompressionLevel = 1;
			}
			m_chkCompress.Checked = projectBackupOptions.CompressionLevel > 0;
			// Option levels 1 to 4 map to track positions 0 to 3. For example, level 3 shows as
			// position 2, "Standard speed". Level 0 only unchecks the box and leaves the track at
			// 0.
			m_trackCompressionLevel.Value = projectBackupOptions.CompressionLevel < 1 ? 0 : projectBackupOptions.CompressionLevel - 1;

			m_chkEncrypt.Checked = projectBackupOptions.EncryptionLevel != SqbEncryptionLevel.NoEncryption;
			// 128-bit selects index 0. Any other level, including NoEncryption, selects the last
			// entry, which is index 0 when only one entry exists.
			m_comboEncryptionStrength.SelectedIndex = projectBackupOptions.EncryptionLevel == SqbEncryptionLevel.BackupsEncrypted128BitAes ? 0 : m_comboEncryptionStrength.Items.Count - 1;
			m_chkMultipleThreads.Checked = projectBackupOptions.ThreadCount > 1;
			// A count below 2 shows the default of 3, inside the control's 2 to 32 range.
			// NumericUpDown throws if a saved count is above 32.
			m_cmbNumberOfThreads.Value = projectBackupOptions.ThreadCount < 2 ? 3 : projectBackupOptions.ThreadCount;

			await m_BasicBackupControl.ValidatePaths();
			return true;
		}

		public async Task<bool> SaveSettings(ProjectBackupOptions projectBackupOptions)
		{
			projectBackupOptions.BackupEnabled = true;
			// BackupEnabled is set before the inner save, so it stays true even when that save
			// fails.
			if (!await m_BasicBackupControl.SaveSettings(projectBackupOptions)) return false;
			projectBackupOptions.ProviderOfBackup = BackupProvider.SQB;
			// This reverses the load mapping, so track position 2 is saved as level 3.
			projectBackupOptions.CompressionLevel = !m_chkCompress.Checked ? 0 : m_trackCompressionLevel.Value + 1;
			// Writes 0 when the box is unchecked, or else the list index plus one, so index 0
			// becomes 1 and index 1 becomes 2. The result is cast straight to the enum.
			projectBackupOptions.EncryptionLevel = (SqbEncryptionLevel) (!m_chkEncrypt.Checked ? 0 : m_comboEncryptionStrength.SelectedIndex + 1);
			// The password is stored whether or not encryption is checked.
			projectBackupOptions.Password = m_textEncryptionPassword.Text;
			projectBackupOptions.ThreadCount = !m_chkMultipleThreads.Checked ? 1 : (int) m_cmbNumberOfThreads.Value;
			return true;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			var handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// The two checks cannot both fail: the first needs an empty password, and the second needs
		/// a non-empty one. So at most one icon and one message appear. The confirm box is only
		/// compared when a password has been typed.
		/// </summary>
		internal void Validate(object sender, EventArgs e)
		{
			var isValid = true;
			m_PasswordWarning.Text = "";
			if (m_chkEncrypt.Checked && m_textEncryptionPassword.Text.Length == 0)
			{
				m_PictNoPassword.Visible = true;
				m_PasswordWarning.Text = "No password provided";
				isValid = false;
			}
			else 
			{
				m_PictNoPassword.Visible = false;
			}
			
			if (m_chkEncrypt.Checked && m_textEncryptionPassword.Text.Length > 0 && m_textEncryptionPasswordConfirm.Text != m_textEncryptionPassword.Text)
			{
				m_PicPasswordsDontMatch.Visible = true;
				m_PasswordWarning.Text = "Passwords must match";
				isValid = false;
			}
			else
			{
				m_PicPasswordsDontMatch.Visible = false;
			}

			m_PasswordWarning.Visible = !string.IsNullOrEmpty(m_PasswordWarning.Text);
			m_IsValid = isValid;
			OnPropertyChanged("IsValid");
		}

		/// <summary>
		/// Any property change from the inner control, whatever its name, is passed on as a change
		/// to IsValid.
		/// </summary>
		private void BasicBackupControlOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			OnPropertyChanged("IsValid");
		}

		/// <summary>
		/// Runs for text, checkbox, combo and thread-count edits, but not for the compression
		/// track.
		/// </summary>
		private void BackupSettingsChanged(object sender, EventArgs e)
		{
			Validate(sender, e);
			EnableDisable();
		}

		/// <summary>
		/// Each group of dependent controls follows its own checkbox.
		/// </summary>
		private void EnableDisable()
		{
			m_lblMinSpeedDescription.Enabled = m_chkCompress.Checked;
			m_trackCompressionLevel.Enabled = m_chkCompress.Checked;
			m_lblMaxSpeedDescription.Enabled = m_chkCompress.Checked;
			m_lblSpeedDescription.Enabled = m_chkCompress.Checked;

			m_lblEncryptionStrength.Enabled = m_chkEncrypt.Checked;
			m_comboEncryptionStrength.Enabled = m_chkEncrypt.Checked;
			m_lblPassword.Enabled = m_chkEncrypt.Checked;
			m_textEncryptionPassword.Enabled = m_chkEncrypt.Checked;
			m_lblConfirmPassword.Enabled = m_chkEncrypt.Checked;
			m_textEncryptionPasswordConfirm.Enabled = m_chkEncrypt.Checked;
			m_PictNoPassword.Enabled = m_chkEncrypt.Checked;
			m_PasswordWarning.Enabled = m_chkEncrypt.Checked;
			
			m_lblNumberOfThreads.Enabled = m_chkMultipleThreads.Checked;
			m_cmbNumberOfThreads.Enabled = m_chkMultipleThreads.Checked;
		}

		private void SyncBackupPage_KeyDown(object sender, KeyEventArgs e)
		{
			// Alt+S and Alt+U move focus to the strength list and the thread count. Any other Alt
			// key is passed on unhandled.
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

		private void CompressionLevelChanged(object sender, EventArgs e)
		{
			// The track's Maximum is 3, so these four cases cover every position.
			switch (m_trackCompressionLevel.Value)
			{
				case 0:
					m_lblSpeedDescription.Text = "Highest speed";
					break;
				case 1:
					m_lblSpeedDescription.Text = "High speed";
					break;
				case 2:
					m_lblSpeedDescription.Text = "Standard speed";
					break;
				case 3:
					m_lblSpeedDescription.Text = "Best compression";
					break;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Wires the text boxes, checkboxes, strength list and thread count to
		/// BackupSettingsChanged. The track is wired only to CompressionLevelChanged.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.m_TLPBackupOptions = new TableLayoutPanel();
			this.m_textEncryptionPasswordConfirm = new TextBox();
			this.m_lblConfirmPassword = new Label();
			this.m_comboEncryptionStrength = new ComboBox();
			this.m_cmbNumberOfThreads = new NumericUpDown();
			this.m_chkCompress = new CheckBox();
			this.m_chkEncrypt = new CheckBox();
			this.m_chkMultipleThreads = new CheckBox();
			this.m_trackCompressionLevel = new TrackBar();
			this.m_lblMaxSpeedDescription = new Label();
			this.m_ErrorTableLayoutPanel = new TableLayoutPanel();
			this.m_PasswordWarning = new Label();
			this.m_FLPPasswords = new FlowLayoutPanel();
			this.m_PictNoPassword = new PictureBox();
			this.m_PicPasswordsDontMatch = new PictureBox();
			this.m_textEncryptionPassword = new TextBox();
			this.m_lblPassword = new Label();
			this.m_lblMinSpeedDescription = new Label();
			this.m_lblSpeedDescription = new Label();
			this.m_lblEncryptionStrength = new Label();
			this.m_lblNumberOfThreads = new Label();
			this.m_IHCompressBackup = new InteractiveHelpAnchor();
			this.m_IHEncriptBackup = new InteractiveHelpAnchor();
			this.m_IHMultiThreaded = new InteractiveHelpAnchor();
			this.m_ToolTip = new ToolTip(this.components);
			this.m_BasicBackupControl = new BasicBackupControl();
			this.m_TLPBackupOptions.SuspendLayout();
			((ISupportInitialize) this.m_cmbNumberOfThreads).BeginInit();
			((ISupportInitialize) this.m_trackCompressionLevel).BeginInit();
			this.m_ErrorTableLayoutPanel.SuspendLayout();
			this.m_FLPPasswords.SuspendLayout();
			((ISupportInitialize) this.m_PictNoPassword).BeginInit();
			((ISupportInitialize) this.m_PicPasswordsDontMatch).BeginInit();
			this.SuspendLayout();
			// 
			// m_TLPBackupOptions
			// 
			this.m_TLPBackupOptions.ColumnCount = 9;
			this.m_TLPBackupOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
			this.m_TLPBackupOptions.ColumnStyles.Add(new ColumnStyle());
			this.m_TLPBackupOptions.ColumnStyles.Add(new ColumnStyle());
			this.m_TLPBackupOptions.ColumnStyles.Add(new ColumnStyle());
			this.m_TLPBackupOptions.ColumnStyles.Add(new ColumnStyle());
			this.m_TLPBackupOptions.ColumnStyles.Add(new ColumnStyle());
			this.m_TLPBackupOptions.ColumnStyles.Add(new ColumnStyle());
			this.m_TLPBackupOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.m_TLPBackupOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
			this.m_TLPBackupOptions.Controls.Add(this.m_textEncryptionPasswordConfirm, 7, 3);
			this.m_TLPBackupOptions.Controls.Add(this.m_lblConfirmPassword, 6, 3);
			this.m_TLPBackupOptions.Controls.Add(this.m_comboEncryptionStrength, 5, 2);
			this.m_TLPBackupOptions.Controls.Add(this.m_cmbNumberOfThreads, 5, 5);
			this.m_TLPBackupOptions.Controls.Add(this.m_chkCompress, 1, 0);
			this.m_TLPBackupOptions.Controls.Add(this.m_chkEncrypt, 1, 2);
			this.m_TLPBackupOptions.Controls.Add(this.m_chkMultipleThreads, 1, 5);
			this.m_TLPBackupOptions.Controls.Add(this.m_trackCompressionLevel, 5, 0);
			this.m_TLPBackupOptions.Controls.Add(this.m_lblMaxSpeedDescription, 6, 0);
			this.m_TLPBackupOptions.Controls.Add(this.m_ErrorTableLayoutPanel, 5, 4);
			this.m_TLPBackupOptions.Controls.Add(this.m_textEncryptionPassword, 7, 2);
			this.m_TLPBackupOptions.Controls.Add(this.m_lblPassword, 6, 2);
			this.m_TLPBackupOptions.Controls.Add(this.m_lblMinSpeedDescription, 4, 0);
			this.m_TLPBackupOptions.Controls.Add(this.m_lblSpeedDescription, 5, 1);
			this.m_TLPBackupOptions.Controls.Add(this.m_lblEncryptionStrength, 4, 2);
			this.m_TLPBackupOptions.Controls.Add(this.m_lblNumberOfThreads, 4, 5);
			this.m_TLPBackupOptions.Controls.Add(this.m_IHCompressBackup, 2, 0);
			this.m_TLPBackupOptions.Controls.Add(this.m_IHEncriptBackup, 2, 2);
			this.m_TLPBackupOptions.Controls.Add(this.m_IHMultiThreaded, 2, 5);
			this.m_TLPBackupOptions.Dock = DockStyle.Fill;
			this.m_TLPBackupOptions.Location = new Point(10, 136);
			this.m_TLPBackupOptions.Margin = new Padding(0);
			this.m_TLPBackupOptions.Name = "m_TLPBackupOptions";
			this.m_TLPBackupOptions.RowCount = 7;
			this.m_TLPBackupOptions.RowStyles.Add(new RowStyle());
			this.m_TLPBackupOptions.RowStyles.Add(new RowStyle());
			this.m_TLPBackupOptions.RowStyles.Add(new RowStyle());
			this.m_TLPBackupOptions.RowStyles.Add(new RowStyle());
			this.m_TLPBackupOptions.RowStyles.Add(new RowStyle());
			this.m_TLPBackupOptions.RowStyles.Add(new RowStyle());
			this.m_TLPBackupOptions.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.m_TLPBackupOptions.Size = new Size(809, 300);
			this.m_TLPBackupOptions.TabIndex = 1;
			// 
			// m_textEncryptionPasswordConfirm
			// 
			this.m_textEncryptionPasswordConfirm.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.m_textEncryptionPasswordConfirm.Location = new Point(547, 70);
			this.m_textEncryptionPasswordConfirm.Margin = new Padding(0);
			this.m_textEncryptionPasswordConfirm.Name = "m_textEncryptionPasswordConfirm";
			this.m_textEncryptionPasswordConfirm.Size = new Size(222, 22);
			this.m_textEncryptionPasswordConfirm.TabIndex = 16;
			this.m_textEncryptionPasswordConfirm.UseSystemPasswordChar = true;
			this.m_textEncryptionPasswordConfirm.TextChanged += new EventHandler(this.BackupSettingsChanged);
			// 
			// m_lblConfirmPassword
			// 
			this.m_lblConfirmPassword.AutoSize = true;
			this.m_lblConfirmPassword.Dock = DockStyle.Fill;
			this.m_lblConfirmPassword.Location = new Point(488, 73);
			this.m_lblConfirmPassword.Margin = new Padding(3);
			this.m_lblConfirmPassword.Name = "m_lblConfirmPassword";
			this.m_lblConfirmPassword.Padding = new Padding(0, 3, 0, 0);
			this.m_lblConfirmPassword.Size = new Size(56, 16);
			this.m_lblConfirmPassword.TabIndex = 15;
			this.m_lblConfirmPassword.Text = "&Confirm";
			this.m_lblConfirmPassword.TextAlign = ContentAlignment.TopRight;
			// 
			// m_comboEncryptionStrength
			// 
			this.m_comboEncryptionStrength.Anchor = AnchorStyles.Left;
			this.m_comboEncryptionStrength.DropDownStyle = ComboBoxStyle.DropDownList;
			this.m_comboEncryptionStrength.FormattingEnabled = true;
			this.m_comboEncryptionStrength.Location = new Point(332, 46);
			this.m_comboEncryptionStrength.Name = "m_comboEncryptionStrength";
			this.m_comboEncryptionStrength.Size = new Size(150, 21);
			this.m_comboEncryptionStrength.TabIndex = 11;
			this.m_comboEncryptionStrength.SelectedIndexChanged += new EventHandler(this.BackupSettingsChanged);
			// 
			// m_cmbNumberOfThreads
			// 
			this.m_cmbNumberOfThreads.Anchor = AnchorStyles.Left;
			this.m_cmbNumberOfThreads.Location = new Point(332, 125);
			this.m_cmbNumberOfThreads.Maximum = new decimal(new int[] { 32, 0, 0, 0 });
			this.m_cmbNumberOfThreads.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
			this.m_cmbNumberOfThreads.Name = "m_cmbNumberOfThreads";
			this.m_cmbNumberOfThreads.Size = new Size(150, 22);
			this.m_cmbNumberOfThreads.TabIndex = 22;
			this.m_cmbNumberOfThreads.Value = new decimal(new int[] { 3, 0, 0, 0 });
			this.m_cmbNumberOfThreads.ValueChanged += new EventHandler(this.BackupSettingsChanged);
			// 
			// m_chkCompress
			// 
			this.m_chkCompress.Anchor = AnchorStyles.Left;
			this.m_chkCompress.AutoSize = true;
			this.m_chkCompress.Location = new Point(43, 6);
			this.m_chkCompress.Name = "m_chkCompress";
			this.m_chkCompress.Size = new Size(117, 17);
			this.m_chkCompress.TabIndex = 2;
			this.m_chkCompress.Text = "Co&mpress backup";
			this.m_chkCompress.UseVisualStyleBackColor = true;
			this.m_chkCompress.CheckedChanged += new EventHandler(this.BackupSettingsChanged);
			// 
			// m_chkEncrypt
			// 
			this.m_chkEncrypt.Anchor = AnchorStyles.Left;
			this.m_chkEncrypt.AutoSize = true;
			this.m_chkEncrypt.Location = new Point(43, 48);
			this.m_chkEncrypt.Name = "m_chkEncrypt";
			this.m_chkEncrypt.Size = new Size(105, 17);
			this.m_chkEncrypt.TabIndex = 8;
			this.m_chkEncrypt.Text = "&Encrypt backup";
			this.m_chkEncrypt.UseVisualStyleBackColor = true;
			this.m_chkEncrypt.CheckedChanged += new EventHandler(this.BackupSettingsChanged);
			// 
			// m_chkMultipleThreads
			// 
			this.m_chkMultipleThreads.Anchor = AnchorStyles.Left;
			this.m_chkMultipleThreads.AutoSize = true;
			this.m_chkMultipleThreads.Location = new Point(43, 127);
			this.m_chkMultipleThreads.Name = "m_chkMultipleThreads";
			this.m_chkMultipleThreads.Size = new Size(132, 17);
			this.m_chkMultipleThreads.TabIndex = 19;
			this.m_chkMultipleThreads.Text = "Use multiple &threads";
			this.m_chkMultipleThreads.UseVisualStyleBackColor = true;
			this.m_chkMultipleThreads.CheckedChanged += new EventHandler(this.BackupSettingsChanged);
			// 
			// m_trackCompressionLevel
			// 
			this.m_trackCompressionLevel.Anchor = AnchorStyles.Left;
			this.m_trackCompressionLevel.AutoSize = false;
			this.m_trackCompressionLevel.LargeChange = 1;
			this.m_trackCompressionLevel.Location = new Point(329, 0);
			this.m_trackCompressionLevel.Margin = new Padding(0);
			this.m_trackCompressionLevel.Maximum = 3;
			this.m_trackCompressionLevel.Name = "m_trackCompressionLevel";
			this.m_trackCompressionLevel.Size = new Size(151, 30);
			this.m_trackCompressionLevel.TabIndex = 5;
			this.m_trackCompressionLevel.ValueChanged += new EventHandler(this.CompressionLevelChanged);
			// 
			// m_lblMaxSpeedDescription
			// 
			this.m_lblMaxSpeedDescription.Anchor = AnchorStyles.Left;
			this.m_lblMaxSpeedDescription.AutoSize = true;
			this.m_TLPBackupOptions.SetColumnSpan(this.m_lblMaxSpeedDescription, 2);
			this.m_lblMaxSpeedDescription.Location = new Point(488, 7);
			this.m_lblMaxSpeedDescription.Margin = new Padding(3, 0, 3, 3);
			this.m_lblMaxSpeedDescription.Name = "m_lblMaxSpeedDescription";
			this.m_lblMaxSpeedDescription.Size = new Size(124, 13);
			this.m_lblMaxSpeedDescription.TabIndex = 6;
			this.m_lblMaxSpeedDescription.Text = "Maximum compression";
			this.m_lblMaxSpeedDescription.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// m_ErrorTableLayoutPanel
			// 
			this.m_ErrorTableLayoutPanel.ColumnCount = 2;
			this.m_TLPBackupOptions.SetColumnSpan(this.m_ErrorTableLayoutPanel, 3);
			this.m_ErrorTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.m_ErrorTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.m_ErrorTableLayoutPanel.Controls.Add(this.m_PasswordWarning, 1, 0);
			this.m_ErrorTableLayoutPanel.Controls.Add(this.m_FLPPasswords, 0, 0);
			this.m_ErrorTableLayoutPanel.Dock = DockStyle.Fill;
			this.m_ErrorTableLayoutPanel.Location = new Point(329, 92);
			this.m_ErrorTableLayoutPanel.Margin = new Padding(0);
			this.m_ErrorTableLayoutPanel.Name = "m_ErrorTableLayoutPanel";
			this.m_ErrorTableLayoutPanel.RowCount = 1;
			this.m_ErrorTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.m_ErrorTableLayoutPanel.Size = new Size(440, 30);
			this.m_ErrorTableLayoutPanel.TabIndex = 17;
			// 
			// m_PasswordWarning
			// 
			this.m_PasswordWarning.AutoSize = true;
			this.m_PasswordWarning.Dock = DockStyle.Fill;
			this.m_PasswordWarning.Location = new Point(30, 0);
			this.m_PasswordWarning.Name = "m_PasswordWarning";
			this.m_PasswordWarning.Size = new Size(407, 30);
			this.m_PasswordWarning.TabIndex = 1;
			this.m_PasswordWarning.Text = "An error message";
			this.m_PasswordWarning.TextAlign = ContentAlignment.MiddleLeft;
			this.m_PasswordWarning.Visible = false;
			// 
			// m_FLPPasswords
			// 
			this.m_FLPPasswords.Controls.Add(this.m_PictNoPassword);
			this.m_FLPPasswords.Controls.Add(this.m_PicPasswordsDontMatch);
			this.m_FLPPasswords.Dock = DockStyle.Fill;
			this.m_FLPPasswords.FlowDirection = FlowDirection.RightToLeft;
			this.m_FLPPasswords.Location = new Point(0, 0);
			this.m_FLPPasswords.Margin = new Padding(0);
			this.m_FLPPasswords.Name = "m_FLPPasswords";
			this.m_FLPPasswords.Size = new Size(27, 30);
			this.m_FLPPasswords.TabIndex = 18;
			// 
			// m_PictNoPassword
			// 
			this.m_PictNoPassword.Location = new Point(6, 6);
			this.m_PictNoPassword.Margin = new Padding(3, 6, 3, 3);
			this.m_PictNoPassword.Name = "m_PictNoPassword";
			this.m_PictNoPassword.Size = new Size(18, 17);
			this.m_PictNoPassword.TabIndex = 35;
			this.m_PictNoPassword.TabStop = false;
			this.m_ToolTip.SetToolTip(this.m_PictNoPassword, "No password provided");
			this.m_PictNoPassword.Visible = false;
			// 
			// m_PicPasswordsDontMatch
			// 
			this.m_PicPasswordsDontMatch.Location = new Point(6, 32);
			this.m_PicPasswordsDontMatch.Margin = new Padding(3, 6, 3, 3);
			this.m_PicPasswordsDontMatch.Name = "m_PicPasswordsDontMatch";
			this.m_PicPasswordsDontMatch.Size = new Size(18, 17);
			this.m_PicPasswordsDontMatch.TabIndex = 34;
			this.m_PicPasswordsDontMatch.TabStop = false;
			this.m_ToolTip.SetToolTip(this.m_PicPasswordsDontMatch, "Passwords must match");
			this.m_PicPasswordsDontMatch.Visible = false;
			// 
			// m_textEncryptionPassword
			// 
			this.m_textEncryptionPassword.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.m_textEncryptionPassword.Location = new Point(547, 45);
			this.m_textEncryptionPassword.Margin = new Padding(0);
			this.m_textEncryptionPassword.Name = "m_textEncryptionPassword";
			this.m_textEncryptionPassword.Size = new Size(222, 22);
			this.m_textEncryptionPassword.TabIndex = 14;
			this.m_textEncryptionPassword.UseSystemPasswordChar = true;
			this.m_textEncryptionPassword.TextChanged += new EventHandler(this.BackupSettingsChanged);
			// 
			// m_lblPassword
			// 
			this.m_lblPassword.AutoSize = true;
			this.m_lblPassword.Dock = DockStyle.Fill;
			this.m_lblPassword.Location = new Point(488, 46);
			this.m_lblPassword.Margin = new Padding(3);
			this.m_lblPassword.Name = "m_lblPassword";
			this.m_lblPassword.Padding = new Padding(0, 1, 0, 0);
			this.m_lblPassword.Size = new Size(56, 21);
			this.m_lblPassword.TabIndex = 13;
			this.m_lblPassword.Text = "&Password";
			this.m_lblPassword.TextAlign = ContentAlignment.MiddleRight;
			// 
			// m_lblMinSpeedDescription
			// 
			this.m_lblMinSpeedDescription.Anchor = AnchorStyles.Right;
			this.m_lblMinSpeedDescription.AutoSize = true;
			this.m_lblMinSpeedDescription.Location = new Point(203, 7);
			this.m_lblMinSpeedDescription.Margin = new Padding(3, 0, 3, 3);
			this.m_lblMinSpeedDescription.Name = "m_lblMinSpeedDescription";
			this.m_lblMinSpeedDescription.Size = new Size(123, 13);
			this.m_lblMinSpeedDescription.TabIndex = 4;
			this.m_lblMinSpeedDescription.Text = "Minimum compression";
			this.m_lblMinSpeedDescription.TextAlign = ContentAlignment.MiddleRight;
			// 
			// m_lblSpeedDescription
			// 
			this.m_lblSpeedDescription.AutoSize = true;
			this.m_lblSpeedDescription.Dock = DockStyle.Fill;
			this.m_lblSpeedDescription.Location = new Point(332, 30);
			this.m_lblSpeedDescription.Name = "m_lblSpeedDescription";
			this.m_lblSpeedDescription.Size = new Size(150, 13);
			this.m_lblSpeedDescription.TabIndex = 7;
			this.m_lblSpeedDescription.Text = "Highest speed";
			this.m_lblSpeedDescription.TextAlign = ContentAlignment.TopCenter;
			// 
			// m_lblEncryptionStrength
			// 
			this.m_lblEncryptionStrength.Anchor = AnchorStyles.Right;
			this.m_lblEncryptionStrength.Location = new Point(220, 46);
			this.m_lblEncryptionStrength.Margin = new Padding(3);
			this.m_lblEncryptionStrength.Name = "m_lblEncryptionStrength";
			this.m_lblEncryptionStrength.Padding = new Padding(0, 3, 0, 0);
			this.m_lblEncryptionStrength.Size = new Size(106, 21);
			this.m_lblEncryptionStrength.TabIndex = 10;
			this.m_lblEncryptionStrength.Text = "Encryption &strength";
			this.m_lblEncryptionStrength.TextAlign = ContentAlignment.TopRight;
			// 
			// m_lblNumberOfThreads
			// 
			this.m_lblNumberOfThreads.Anchor = AnchorStyles.Right;
			this.m_lblNumberOfThreads.AutoSize = true;
			this.m_lblNumberOfThreads.Location = new Point(222, 126);
			this.m_lblNumberOfThreads.Margin = new Padding(3, 0, 3, 3);
			this.m_lblNumberOfThreads.Name = "m_lblNumberOfThreads";
			this.m_lblNumberOfThreads.Padding = new Padding(0, 4, 0, 0);
			this.m_lblNumberOfThreads.Size = new Size(104, 17);
			this.m_lblNumberOfThreads.TabIndex = 21;
			this.m_lblNumberOfThreads.Text = "N&umber of threads";
			this.m_lblNumberOfThreads.TextAlign = ContentAlignment.TopRight;
			// 
			// m_IHCompressBackup
			// 
			this.m_IHCompressBackup.Anchor = AnchorStyles.Left;
			this.m_IHCompressBackup.Cursor = Cursors.Hand;
			this.m_IHCompressBackup.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
			this.m_IHCompressBackup.HelpSource = null;
			this.m_IHCompressBackup.Location = new Point(181, 7);
			this.m_IHCompressBackup.MaximumSize = new Size(16, 16);
			this.m_IHCompressBackup.MinimumSize = new Size(16, 16);
			this.m_IHCompressBackup.Name = "m_IHCompressBackup";
			this.m_IHCompressBackup.Size = new Size(16, 16);
			this.m_IHCompressBackup.TabIndex = 3;
			// 
			// m_IHEncriptBackup
			// 
			this.m_IHEncriptBackup.Anchor = AnchorStyles.Left;
			this.m_IHEncriptBackup.Cursor = Cursors.Hand;
			this.m_IHEncriptBackup.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
			this.m_IHEncriptBackup.HelpSource = null;
			this.m_IHEncriptBackup.Location = new Point(181, 48);
			this.m_IHEncriptBackup.MaximumSize = new Size(16, 16);
			this.m_IHEncriptBackup.MinimumSize = new Size(16, 16);
			this.m_IHEncriptBackup.Name = "m_IHEncriptBackup";
			this.m_IHEncriptBackup.Size = new Size(16, 16);
			this.m_IHEncriptBackup.TabIndex = 9;
			// 
			// m_IHMultiThreaded
			// 
			this.m_IHMultiThreaded.Anchor = AnchorStyles.Left;
			this.m_IHMultiThreaded.Cursor = Cursors.Hand;
			this.m_IHMultiThreaded.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
			this.m_IHMultiThreaded.HelpSource = null;
			this.m_IHMultiThreaded.Location = new Point(181, 128);
			this.m_IHMultiThreaded.MaximumSize = new Size(16, 16);
			this.m_IHMultiThreaded.MinimumSize = new Size(16, 16);
			this.m_IHMultiThreaded.Name = "m_IHMultiThreaded";
			this.m_IHMultiThreaded.Size = new Size(16, 16);
			this.m_IHMultiThreaded.TabIndex = 20;
			// 
			// m_BasicBackupControl
			// 
			this.m_BasicBackupControl.BackupProvider = BackupProvider.Native;
			this.m_BasicBackupControl.Dock = DockStyle.Top;
			this.m_BasicBackupControl.IsValid = true;
			this.m_BasicBackupControl.Location = new Point(10, 10);
			this.m_BasicBackupControl.Margin = new Padding(0);
			this.m_BasicBackupControl.Name = "m_BasicBackupControl";
			this.m_BasicBackupControl.Size = new Size(809, 126);
			this.m_BasicBackupControl.TabIndex = 0;
			// 
			// SyncBackupPage_Backup
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.BackColor = SystemColors.Window;
			this.Controls.Add(this.m_TLPBackupOptions);
			this.Controls.Add(this.m_BasicBackupControl);
			this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
			this.ForeColor = SystemColors.WindowText;
			this.Margin = new Padding(4);
			this.Name = "SyncBackupPage_Backup";
			this.Padding = new Padding(10);
			this.Size = new Size(829, 446);
			this.KeyDown += new KeyEventHandler(this.SyncBackupPage_KeyDown);
			this.m_TLPBackupOptions.ResumeLayout(false);
			this.m_TLPBackupOptions.PerformLayout();
			((ISupportInitialize) this.m_cmbNumberOfThreads).EndInit();
			((ISupportInitialize) this.m_trackCompressionLevel).EndInit();
			this.m_ErrorTableLayoutPanel.ResumeLayout(false);
			this.m_ErrorTableLayoutPanel.PerformLayout();
			this.m_FLPPasswords.ResumeLayout(false);
			((ISupportInitialize) this.m_PictNoPassword).EndInit();
			((ISupportInitialize) this.m_PicPasswordsDontMatch).EndInit();
			this.ResumeLayout(false);
		}
	}
}
