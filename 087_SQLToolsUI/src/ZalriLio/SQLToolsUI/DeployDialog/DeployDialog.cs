/*
 * Runs an external command-line deploy tool against a saved project file and shows its progress,
 * output and outcome. Show clones the project, saves it into a new temporary directory, shows the
 * dialog modally with that file, and deletes the directory afterwards. Deploy starts the
 * SyncProcessRunner and passes its output stream to the CommandLinePanel; the runner's
 * ProcessExited event reaches HandleExitCode, which moves to the UI thread, records success in
 * SuccessfulDeploy and SuccessfulDeployAndClose, and may close the form. Cancel and closing the
 * form stop a running tool. The command-line panel is shown and hidden by switching MinimumSize
 * and Height between two sizes captured once at construction.
 */
using System.Drawing;

namespace ZalriLio.SQLToolsUI.DeployDialog
{
    using System;
    using System.Drawing.Drawing2D;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;
	using System.Diagnostics;
	using Microsoft.Win32;
	using System.Security.Permissions;
	using ZalriLio.Shared.Utils.IO;
	using ZalriLio.SQLToolsUI.ApplicationHandling;
	using ZalriLio.SQLToolsUI.Projects;

    /// <summary>
	/// A dialog to display messages before and after deploying and to 
	/// record and show the exe and arguments used to the deploy engine
	/// </summary>
	public class DeployDialog : Form
	{
		#region Instance Variables
		/// <summary>
		/// Full path of the saved project copy; passed to the tool and to the Edit Project launch.
		/// </summary>
		private string m_ProjectFile;
		private string m_CommandLineExe;
		private string m_GUIExe;
		/// <summary>
		/// Designer size with the command-line panel included; set by UpdateSize.
		/// </summary>
		private Size m_ExpandedSize;
		/// <summary>
		/// Expanded size minus the panel height; the form's minimum while the panel is hidden.
		/// </summary>
		private Size m_ContractedSize;
        /// <summary>
        /// One runner per dialog; its exit event is subscribed in the public constructor.
        /// </summary>
        private SyncProcessRunner Runner = new SyncProcessRunner();
        private IContainer components = null;

        private ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor m_HelpAnchor;
        private Label m_DescriptionLabel;
        private Panel m_ButtonPanel;
        private CheckBox closeAfterDeployCheck;
        private Button m_CancelButton;
        private Button m_DeployButton;
        private TopBanner m_TopBanner;
        private Label m_ShowCommandLineLabel;
        private CommandLinePanel m_CommandLinePanel;
        private PictureBox m_ShowCommandLinePicture;
        private Button m_EditProjectButton;
        private ResultPanel m_ResultPanel;
	    private ProgressBar m_ProgressBar;
	    /// <summary>
	    /// Set only by HandleExitCode, when the exit code counts as success and the close checkbox
	    /// is ticked; read by Show.
	    /// </summary>
	    private bool m_SuccessfulDeployAndClose;
	    private bool m_SuccessfulDeploy;

	    #endregion

		#region Properties
        
        public bool SuccessfulDeployAndClose
	    {
            get { return m_SuccessfulDeployAndClose; }
            private set { m_SuccessfulDeployAndClose = value; }
	    }
        
        public bool SuccessfulDeploy
	    {
	        get { return m_SuccessfulDeploy; }
            private set { m_SuccessfulDeploy = value; }
	    }

	    #endregion

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public DeployDialog(string projectFile, string commandLineExe, string guiExe) : this()
		{
		    m_ProjectFile = projectFile;
		    m_CommandLineExe = commandLineExe;
			m_GUIExe = guiExe;

            // The displayed line uses only the file names of both paths, while OnDeployClicked
            // passes the full project path to the runner.
            m_CommandLinePanel.SetCommandLineTextBox(Path.GetFileName(m_CommandLineExe), Runner.BuildArguments(Path.GetFileName(projectFile)));

		    Runner.ProcessExited += new SyncProcessRunner.ProcessExitedHandler(HandleExitCode);
		}
		#endregion

		#region Initialising
		private DeployDialog()
		{
			InitializeComponent();
			// Must run after InitializeComponent, because it reads the designer size and the panel
			// height.
			UpdateSize();
			MinimumSize = m_ContractedSize;
			m_TopBanner.SetDoubleBuffered(true);
            AcceptButton = m_DeployButton;
		}

		/// <summary>
		/// Computes the expanded and collapsed sizes of the form
		/// </summary>
		private void UpdateSize()
		{
			// Taken before shrinking: with the designer panel height of 227, the contracted height
			// is 227 pixels less than the expanded height.
			m_ExpandedSize = Size;
			Height -= m_CommandLinePanel.Height; // Shrink it so that command stuff hides
			m_ContractedSize = Size;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Hide the command line panel
		/// </summary>
		public void HideCommandLinePanel()
		{
			if (m_CommandLinePanel.Visible)
			{
				m_ShowCommandLinePicture.Image = ZalriLio.SQLToolsUI.DeployDialog.DeployDialogResources.down;
				// MinimumSize is lowered first, or the expanded minimum would stop the Height
				// reduction below.
				MinimumSize = m_ContractedSize;
				m_CommandLinePanel.Visible = false;
				Height -= m_CommandLinePanel.Height; // Shrink it so that command stuff hides
			}
		}

		/// <summary>
		/// Show the command line panel
		/// </summary>
		public void ShowCommandLinePanel()
		{
			if (!m_CommandLinePanel.Visible)
			{
				m_ShowCommandLinePicture.Image = ZalriLio.SQLToolsUI.DeployDialog.DeployDialogResources.right;
				// Raising MinimumSize to the expanded size grows the form by itself, so no Height
				// change is needed here.
				MinimumSize = m_ExpandedSize;
				m_CommandLinePanel.Visible = true;
			}
		}
		#endregion

		#region Event Handlers
		private void OnToggleCommandLinePanel(object sender, EventArgs e)
		{
			if (m_CommandLinePanel.Visible)
			{
				HideCommandLinePanel();
			}
			else
			{
				ShowCommandLinePanel();
			}
		}

		private void OnDeployClicked(object sender, EventArgs e)
		{
		    // Deploy and Edit Project are disabled so neither can be used while the tool runs;
		    // Edit Project is re-enabled on exit or on a failed start.
		    m_DeployButton.Enabled = false;
			m_ProgressBar.Visible = true;
			m_EditProjectButton.Enabled = false;

		    try
		    {
		        // Start must come first, because the output stream belongs to the started process.
		        Runner.Start(m_CommandLineExe, m_ProjectFile);
		        m_CommandLinePanel.ReadOutput(Runner.OutputStream);
		    }
		    catch (Win32Exception ex)
		    {
		        // A Win32Exception here means the tool could not be launched, so the UI is
		        // restored and the exception message is shown instead of an exit code.
		        m_ProgressBar.Visible = false;
                m_ResultPanel.Visible = true;
                m_EditProjectButton.Enabled = true;
		        m_ResultPanel.SetDescription(ex.Message);
		    }
		}

        private void HandleExitCode(int exitCode)
        {
            // ProcessExited can arrive off the UI thread; the handler re-invokes itself on the UI
            // thread and returns.
            if (InvokeRequired)
            {
                Invoke(new Action<int>(HandleExitCode), new object[] { exitCode });
                return;
            }

            // Once the tool has exited, OnCancelClicked closes the form, so the button is
            // relabelled to match.
            m_CancelButton.Text = "&Close";
            m_ProgressBar.Visible = false;
            m_ResultPanel.Visible = true;
            m_EditProjectButton.Enabled = true;

            // We consider "0" and "63" deploy codes to mean success
            if (exitCode == 0 || exitCode == 63)
            {
                SuccessfulDeploy = true;
                // Closes only when the checkbox is ticked; SuccessfulDeployAndClose lets Show tell
                // an automatic close apart from a plain success.
                if (closeAfterDeployCheck.Checked)
                {
                    SuccessfulDeployAndClose = true;
                    Close();
                }
            } else 
            {
                SuccessfulDeploy = false;
                // On failure the panel is expanded and scrolled so the last output lines are
                // visible.
                ShowCommandLinePanel();
                m_CommandLinePanel.ScrollToEnd(); 
            }

            // Runs in both branches, including after Close in the success path.
            m_ResultPanel.SetExitCode(exitCode);
        }

        private void OnCancelClicked(object sender, EventArgs e)
        {
            // The same button stops a running tool or, when none is running, closes the dialog.
            if (Runner.IsRunning)
                Runner.Stop();
            else
                Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing while the tool runs stops it and keeps the dialog open until it has exited.
            if (Runner.IsRunning)
            {
                Runner.Stop();
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        private void OnEditProjectClicked(object sender, EventArgs e)
        {
            // The project path is quoted so a path containing spaces reaches the executable as one
            // argument.
            Process.Start(m_GUIExe, "\"" + m_ProjectFile + "\"");
            Close();
        }
		#endregion

		#region Public Properties

		/// <summary>
		/// Show the Edit Project button? This allows the dialog to be used in contexts
		/// where the project can't easily be loaded and edited by Deploy.
		/// </summary>
		public bool EditButtonShown
		{
			get { return m_EditProjectButton.Visible; }
			set { m_EditProjectButton.Visible = value; }
		}

		/// <summary>
		/// Whether the form should close after deploying if it succeeded
		/// </summary>
		public bool CloseAfterDeploy
		{
			get
			{
				return closeAfterDeployCheck.Checked;
			}
			set
			{
				closeAfterDeployCheck.Checked = value;
			}
		}

        /// <summary>
        /// Gets the CommandLinePanel Control
        /// </summary>
        public CommandLinePanel CommandLineControl
	    {
	        get { return m_CommandLinePanel; }
	    }

        /// <summary>
        /// Gets the TopBanner Control
        /// </summary>
        public TopBanner TopBannerControl
        {
            get { return m_TopBanner; }
        }

        /// <summary>
        /// The name of the help anchor resource (see InteractiveHelpAnchor)
        /// </summary>
        public string HelpAnchorResourceName
        {
            get { return m_HelpAnchor.ResourceName; }
            set { m_HelpAnchor.ResourceName = value; }
        }
		#endregion

        #region Windows Forms Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
            System.Windows.Forms.Panel bottomLinePanel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeployDialog));
            this.m_HelpAnchor = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
            this.m_DescriptionLabel = new System.Windows.Forms.Label();
            this.m_ButtonPanel = new System.Windows.Forms.Panel();
            this.m_EditProjectButton = new System.Windows.Forms.Button();
            this.closeAfterDeployCheck = new System.Windows.Forms.CheckBox();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_DeployButton = new System.Windows.Forms.Button();
            this.m_ShowCommandLineLabel = new System.Windows.Forms.Label();
            this.m_ShowCommandLinePicture = new System.Windows.Forms.PictureBox();
            this.m_ProgressBar = new System.Windows.Forms.ProgressBar();
            this.m_ResultPanel = new ResultPanel();
            this.m_CommandLinePanel = new CommandLinePanel();
            this.m_TopBanner = new TopBanner();
            bottomLinePanel = new System.Windows.Forms.Panel();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel2.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            this.m_ButtonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ShowCommandLinePicture)).BeginInit();
            this.SuspendLayout();
            // 
            // bottomLinePanel
            // 
            bottomLinePanel.Anchor = ((AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            bottomLinePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            bottomLinePanel.Location = new System.Drawing.Point(0, 1);
            bottomLinePanel.Margin = new System.Windows.Forms.Padding(0);
            bottomLinePanel.Name = "bottomLinePanel";
            bottomLinePanel.Size = new System.Drawing.Size(783, 1);
            bottomLinePanel.TabIndex = 17;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.Anchor = System.Windows.Forms.AnchorStyles.None;
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.ColumnCount = 2;
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel2.Controls.Add(this.m_HelpAnchor, 1, 0);
            tableLayoutPanel2.Controls.Add(this.m_DescriptionLabel, 0, 0);
            tableLayoutPanel2.Location = new System.Drawing.Point(39, 6);
            tableLayoutPanel2.Name = "helpLayout";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.Size = new System.Drawing.Size(704, 23);
            tableLayoutPanel2.TabIndex = 1;
            // 
            // m_HelpAnchor
            // 
            this.m_HelpAnchor.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_HelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_HelpAnchor.HelpSource = null;
            this.m_HelpAnchor.HelpText = resources.GetString("m_HelpAnchor.HelpText");
            this.m_HelpAnchor.Location = new System.Drawing.Point(688, 3);
            this.m_HelpAnchor.Margin = new System.Windows.Forms.Padding(0);
            this.m_HelpAnchor.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_HelpAnchor.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_HelpAnchor.Name = "m_HelpAnchor";
            this.m_HelpAnchor.Size = new System.Drawing.Size(16, 16);
            this.m_HelpAnchor.TabIndex = 1;
            // 
            // m_DescriptionLabel
            // 
            this.m_DescriptionLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_DescriptionLabel.AutoSize = true;
            this.m_DescriptionLabel.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DescriptionLabel.Location = new System.Drawing.Point(0, 0);
            this.m_DescriptionLabel.Margin = new System.Windows.Forms.Padding(0);
            this.m_DescriptionLabel.Name = "m_DescriptionLabel";
            this.m_DescriptionLabel.Size = new System.Drawing.Size(688, 23);
            this.m_DescriptionLabel.TabIndex = 0;
            this.m_DescriptionLabel.Text = "Deployment will overwrite the target with the selections you saved in the project" +
                ".";
            this.m_DescriptionLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.Anchor = ((AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 0);
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 100);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            tableLayoutPanel1.Size = new System.Drawing.Size(783, 36);
            tableLayoutPanel1.TabIndex = 17;
            // 
            // m_ButtonPanel
            // 
            this.m_ButtonPanel.BackColor = System.Drawing.SystemColors.Control;
            this.m_ButtonPanel.Controls.Add(bottomLinePanel);
            this.m_ButtonPanel.Controls.Add(this.m_EditProjectButton);
            this.m_ButtonPanel.Controls.Add(this.closeAfterDeployCheck);
            this.m_ButtonPanel.Controls.Add(this.m_CancelButton);
            this.m_ButtonPanel.Controls.Add(this.m_DeployButton);
            this.m_ButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_ButtonPanel.Location = new System.Drawing.Point(0, 464);
            this.m_ButtonPanel.Name = "m_ButtonPanel";
            this.m_ButtonPanel.Size = new System.Drawing.Size(783, 43);
            this.m_ButtonPanel.TabIndex = 6;
            // 
            // m_EditProjectButton
            // 
            this.m_EditProjectButton.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.m_EditProjectButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_EditProjectButton.Image = global::ZalriLio.SQLToolsUI.DeployDialog.DeployDialogResources.project;
            this.m_EditProjectButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_EditProjectButton.Location = new System.Drawing.Point(429, 7);
            this.m_EditProjectButton.Name = "m_EditProjectButton";
            this.m_EditProjectButton.Size = new System.Drawing.Size(108, 26);
            this.m_EditProjectButton.TabIndex = 3;
            this.m_EditProjectButton.Text = "&Edit Project...";
            this.m_EditProjectButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_EditProjectButton.UseVisualStyleBackColor = true;
            this.m_EditProjectButton.Click += new System.EventHandler(this.OnEditProjectClicked);
            // 
            // closeAfterDeployCheck
            // 
            this.closeAfterDeployCheck.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.closeAfterDeployCheck.AutoSize = true;
            this.closeAfterDeployCheck.Checked = true;
            this.closeAfterDeployCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.closeAfterDeployCheck.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.closeAfterDeployCheck.Location = new System.Drawing.Point(12, 9);
            this.closeAfterDeployCheck.Name = "closeAfterDeployCheck";
            this.closeAfterDeployCheck.Size = new System.Drawing.Size(204, 21);
            this.closeAfterDeployCheck.TabIndex = 0;
            this.closeAfterDeployCheck.Text = "Close after successful deploy";
            this.closeAfterDeployCheck.UseVisualStyleBackColor = true;
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.m_CancelButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_CancelButton.Location = new System.Drawing.Point(657, 7);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(113, 26);
            this.m_CancelButton.TabIndex = 2;
            this.m_CancelButton.Text = "&Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.OnCancelClicked);
            // 
            // m_DeployButton
            // 
            this.m_DeployButton.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.m_DeployButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DeployButton.Image = global::ZalriLio.SQLToolsUI.DeployDialog.DeployDialogResources.deploy;
            this.m_DeployButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_DeployButton.Location = new System.Drawing.Point(543, 7);
            this.m_DeployButton.Name = "m_DeployButton";
            this.m_DeployButton.Size = new System.Drawing.Size(108, 26);
            this.m_DeployButton.TabIndex = 1;
            this.m_DeployButton.Text = "&Deploy Now";
            this.m_DeployButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_DeployButton.UseVisualStyleBackColor = true;
            this.m_DeployButton.Click += new System.EventHandler(this.OnDeployClicked);
            // 
            // m_ShowCommandLineLabel
            // 
            this.m_ShowCommandLineLabel.AutoSize = true;
            this.m_ShowCommandLineLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ShowCommandLineLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ShowCommandLineLabel.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.m_ShowCommandLineLabel.Location = new System.Drawing.Point(39, 203);
            this.m_ShowCommandLineLabel.Name = "m_ShowCommandLineLabel";
            this.m_ShowCommandLineLabel.Size = new System.Drawing.Size(234, 21);
            this.m_ShowCommandLineLabel.TabIndex = 4;
            this.m_ShowCommandLineLabel.Text = "Show command line operators";
            this.m_ShowCommandLineLabel.DoubleClick += new System.EventHandler(this.OnToggleCommandLinePanel);
            this.m_ShowCommandLineLabel.Click += new System.EventHandler(this.OnToggleCommandLinePanel);
            // 
            // m_ShowCommandLinePicture
            // 
            this.m_ShowCommandLinePicture.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ShowCommandLinePicture.Image = global::ZalriLio.SQLToolsUI.DeployDialog.DeployDialogResources.down;
            this.m_ShowCommandLinePicture.Location = new System.Drawing.Point(15, 203);
            this.m_ShowCommandLinePicture.Name = "m_ShowCommandLinePicture";
            this.m_ShowCommandLinePicture.Size = new System.Drawing.Size(18, 18);
            this.m_ShowCommandLinePicture.TabIndex = 15;
            this.m_ShowCommandLinePicture.TabStop = false;
            this.m_ShowCommandLinePicture.DoubleClick += new System.EventHandler(this.OnToggleCommandLinePanel);
            this.m_ShowCommandLinePicture.Click += new System.EventHandler(this.OnToggleCommandLinePanel);
            // 
            // m_ProgressBar
            // 
            this.m_ProgressBar.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.m_ProgressBar.Location = new System.Drawing.Point(256, 143);
            this.m_ProgressBar.MarqueeAnimationSpeed = 30;
            this.m_ProgressBar.Name = "m_ProgressBar";
            this.m_ProgressBar.Size = new System.Drawing.Size(262, 18);
            this.m_ProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.m_ProgressBar.TabIndex = 18;
            this.m_ProgressBar.Visible = false;
            // 
            // m_ResultPanel
            // 
            this.m_ResultPanel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.m_ResultPanel.Location = new System.Drawing.Point(175, 136);
            this.m_ResultPanel.Margin = new System.Windows.Forms.Padding(4);
            this.m_ResultPanel.Name = "m_ResultPanel";
            this.m_ResultPanel.Size = new System.Drawing.Size(441, 57);
            this.m_ResultPanel.TabIndex = 2;
            this.m_ResultPanel.Visible = false;
            // 
            // m_CommandLinePanel
            // 
            this.m_CommandLinePanel.Anchor = ((AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CommandLinePanel.CommandLineVisible = true;
            this.m_CommandLinePanel.Location = new System.Drawing.Point(0, 238);
            this.m_CommandLinePanel.Margin = new System.Windows.Forms.Padding(4);
            this.m_CommandLinePanel.Name = "m_CommandLinePanel";
            this.m_CommandLinePanel.Size = new System.Drawing.Size(767, 227);
            this.m_CommandLinePanel.TabIndex = 5;
            this.m_CommandLinePanel.Visible = false;
            // 
            // m_TopBanner
            // 
            this.m_TopBanner.ArrowImage = ((System.Drawing.Image)(resources.GetObject("m_TopBanner.ArrowImage")));
            this.m_TopBanner.BoundsColor = System.Drawing.SystemColors.ControlDark;
            this.m_TopBanner.DeploymentDirection = TopBanner.DeploymentDirections.ToRight;
            this.m_TopBanner.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_TopBanner.LeftColor = System.Drawing.Color.Empty;
            this.m_TopBanner.LeftDatabaseImage = ((System.Drawing.Image)(resources.GetObject("m_TopBanner.LeftDatabaseImage")));
            this.m_TopBanner.LeftDatabaseName = "WidgetStaging";
            this.m_TopBanner.LeftServerName = "(LOCAL)";
            this.m_TopBanner.Location = new System.Drawing.Point(0, 0);
            this.m_TopBanner.Margin = new System.Windows.Forms.Padding(4);
            this.m_TopBanner.Name = "m_TopBanner";
            this.m_TopBanner.RightColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(233)))), ((int)(((byte)(251)))));
            this.m_TopBanner.RightDatabaseImage = ((System.Drawing.Image)(resources.GetObject("m_TopBanner.RightDatabaseImage")));
            this.m_TopBanner.RightDatabaseName = "WidgetProduction";
            this.m_TopBanner.RightServerName = "PRODUCTION";
            this.m_TopBanner.Size = new System.Drawing.Size(783, 82);
            this.m_TopBanner.TabIndex = 0;
            // 
            // DeployDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(783, 507);
            this.Controls.Add(this.m_ProgressBar);
            this.Controls.Add(tableLayoutPanel1);
            this.Controls.Add(this.m_ResultPanel);
            this.Controls.Add(this.m_ShowCommandLinePicture);
            this.Controls.Add(this.m_CommandLinePanel);
            this.Controls.Add(this.m_ShowCommandLineLabel);
            this.Controls.Add(this.m_TopBanner);
            this.Controls.Add(this.m_ButtonPanel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DeployDialog";
            this.Text = "Deploy Now";
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            this.m_ButtonPanel.ResumeLayout(false);
            this.m_ButtonPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ShowCommandLinePicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Show the deploy dialog and deploy, returning true if deploy succeeded (and can therefore exit).
		/// </summary>
        /// <param name="owner">Form owner</param>
		/// <param name="project">Project</param>
		/// <param name="requestExitOnSuccess">If <code>true</code> (and deployment succeeds), then the calling application can exit so that auto-update can do an update-and-restart.</param>
        public static Result Show(IWin32Window owner, IProject project, bool requestExitOnSuccess)
		{
			IProject clone = ApplicationConfiguration.ProjectUtilities.Clone(project);

			// The directory name is the system temporary path followed by a generated name.
			string temporaryPath = Path.GetTempPath() + TemporaryFileManager.GenerateName();

			try
			{
				Directory.CreateDirectory(temporaryPath);

				// The project copy is saved inside the temporary directory, and the tool and Edit
				// Project use the copy's file name, read on the next line.
				clone.SaveToDisk(UsefulFunctions.GetProjectFilename(temporaryPath, clone));

				string projectFile = clone.FileName;
				
                //fetch Deploy executable filename from configuration.
                string commandLineExe = ApplicationConfiguration.DeployNowSettings.CommandLineToolFileName;

				// Only the file name of the running executable is kept, not its full path.
				string guiExe = Path.GetFileName(Application.ExecutablePath);

                using (DeployDialog deployDlg = new DeployDialog(projectFile, commandLineExe, guiExe))
                {
                    deployDlg.PopulateFrom(clone);
                    deployDlg.StartPosition = FormStartPosition.CenterParent;
                    deployDlg.ShowDialog(owner);

                    // ExitApplication is returned only when the caller asked for it, the dialog
                    // closed itself after success, and the user answers Yes.
                    if (requestExitOnSuccess && deployDlg.SuccessfulDeployAndClose)
                    {
                        if (SuccessMessageBox.Show(owner, ApplicationConfiguration.ProductName) == DialogResult.Yes)
                        {
                            return Result.ExitApplication;
                        }
                    }

                    // Otherwise the result comes from SuccessfulDeploy, which stays false if the
                    // tool never ran or failed.
                    return deployDlg.SuccessfulDeploy ? Result.Success : Result.Failed;
                }

			}
			finally
			{
			    // Runs on every exit path, including exceptions and early returns, and removes the
			    // directory with everything in it.
			    Directory.Delete(temporaryPath, true);
			}
		}

        private void PopulateFrom(IProject project)
        {
            m_TopBanner.FillIn(project);
            
            // Edit Project is hidden whenever the dialog is opened through Show.
            EditButtonShown = false;
        }

	    public enum Result
	    {
	        Success,
            Failed,
            ExitApplication
	    }
	}
}
