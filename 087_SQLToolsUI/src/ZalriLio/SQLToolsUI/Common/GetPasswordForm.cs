/*
 * Dialog that asks for credentials for the two data sources of a comparison. A caller runs
 * Populate, which shows a CredentialsPanel on each side that needs a password or a "not required"
 * label otherwise, then shows the form and calls Update to write the panels' settings back and
 * learn whether anything changed. Authenticate starts disabled; Populate enables it when neither
 * side yields a LiveDatabaseSource, and afterwards each panel change enables it only while both
 * panels report valid credentials.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Projects;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Controls.Help;

namespace ZalriLio.SQLToolsUI.Common
{
	public class GetPasswordForm : BaseForm
	{
		private DevExpress.XtraEditors.PanelControl m_Footer;
		private System.Windows.Forms.Button m_Authenticate;
		private System.Windows.Forms.Button m_Cancel;
		private DevExpress.XtraEditors.PanelControl m_Body;
		private DevExpress.XtraEditors.PanelControl m_Inner;
		private DataSourcesSummaryHeader m_DataSourcesSummaryHeader1;
		private DevExpress.XtraEditors.PanelControl m_Right;
		private DevExpress.XtraEditors.PanelControl m_Left;
		private CredentialsPanel m_UserCredentials1;
		private CredentialsPanel m_UserCredentials2;
		private DevExpress.XtraEditors.PanelControl m_topPanel;
		private System.Windows.Forms.Label m_Explanatory;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label m_NotNeededRight;
		private System.Windows.Forms.Label m_NotNeededLeft;
		private DevExpress.Utils.DefaultToolTipController defaultToolTipController1;
		private System.ComponentModel.IContainer components;

		public GetPasswordForm() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Both handlers just rerun CheckAuthenticateButton, so an edit in either panel
			// re-evaluates the button.
			m_UserCredentials1.AddCredentialsChanged(new EventHandler(OnUserCredentialsChange));
            m_UserCredentials2.AddCredentialsChanged(new EventHandler(OnUserCredentialsChanged));
		}

		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
		{
			//Hit RETURN => click the default button
			if((keyData & Keys.KeyCode) == Keys.Return)
			{
				// Masking with Keys.KeyCode makes Return match with any modifier held too; the
				// focused control found among Controls and the AcceptButton go to NativeUtils, and
				// returning true keeps the key from further processing.
				Control activeControl = NativeUtils.ActiveControlIsButton(Controls);
				NativeUtils.InvokeButton(activeControl, AcceptButton);
				return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		public void Populate(IProject project, bool needPassword1, bool needPassword2, UISyncDirection direction)
		{
			Populate(project.DataSource1, project.DataSource2, needPassword1, needPassword2, direction);
		}

		public void Populate(IDataSource d1, IDataSource d2, bool needPassword1, bool needPassword2, UISyncDirection direction)
		{
            m_DataSourcesSummaryHeader1.Direction = direction;
			m_DataSourcesSummaryHeader1.Populate(d1, d2);

			LiveDatabaseSource lds1 = null;
			if (needPassword1)
			{
				// The as cast yields null when d1 is not a LiveDatabaseSource; that null is what
				// LoadSettings receives and what keeps lds1 null for the check below.
				lds1 = d1 as LiveDatabaseSource;
				m_UserCredentials1.Enabled = m_UserCredentials1.Visible = true;
				m_UserCredentials1.LoadSettings(lds1);
			}
			else
			{
				m_UserCredentials1.Enabled = m_UserCredentials1.Visible = false;
				m_NotNeededLeft.Visible = true;
				// Filling the side panel, the label takes the space left by the hidden credentials
				// panel.
				m_NotNeededLeft.Dock = DockStyle.Fill;
			}


			LiveDatabaseSource lds2 = null;
			if (needPassword2)
			{
				lds2 = d2 as LiveDatabaseSource;
				m_UserCredentials2.Enabled = m_UserCredentials2.Visible = true;
				m_UserCredentials2.LoadSettings(lds2);
			}
			else
			{
				m_UserCredentials2.Enabled = m_UserCredentials2.Visible = false;
				m_NotNeededRight.Visible = true;
				m_NotNeededRight.Dock = DockStyle.Fill;
			}

			// This only ever enables the button; if either side yielded a LiveDatabaseSource the
			// button keeps its current state until a credentials change calls
			// CheckAuthenticateButton.
			if (lds1 == null && lds2 == null)
			{
				m_Authenticate.Enabled = true;
			}
		}

		public void Update(IProject project)
		{
			// Dirty is set when Update reports a change and is never cleared here.
			if(Update(project.DataSource1, project.DataSource2))
                project.Dirty = true;
		}

        public bool Update(IDataSource ds1, IDataSource ds2)
		{
			bool isProjectDirty = false;

			// A side is saved only when it has a data source and Populate enabled its panel; both
			// sides are always attempted, even if the first already reported a change.
			if (ds1 != null && m_UserCredentials1.Enabled)
			{
				if (m_UserCredentials1.SaveSettings(ds1 as LiveDatabaseSource))
					isProjectDirty = true;
			}

			if (ds2 != null && m_UserCredentials2.Enabled)
			{
				if (m_UserCredentials2.SaveSettings(ds2 as LiveDatabaseSource))
					isProjectDirty = true;
			}

            return isProjectDirty;
		}

		public bool Persistent
		{
			get
			{
				// Reads true if either panel persists; the setter writes the same value to both.
				return m_UserCredentials1.Persist ||
					m_UserCredentials2.Persist;
			}
			set
			{
				m_UserCredentials1.Persist = m_UserCredentials2.Persist = value;
			}
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.m_Footer = new DevExpress.XtraEditors.PanelControl();
            this.m_Cancel = new System.Windows.Forms.Button();
            this.m_Authenticate = new System.Windows.Forms.Button();
            this.m_Body = new DevExpress.XtraEditors.PanelControl();
            this.m_Inner = new DevExpress.XtraEditors.PanelControl();
            this.m_DataSourcesSummaryHeader1 = new ZalriLio.SQLToolsUI.Common.DataSourcesSummaryHeader();
            this.m_Right = new DevExpress.XtraEditors.PanelControl();
            this.m_UserCredentials2 = new CredentialsPanel();
            this.m_NotNeededRight = new System.Windows.Forms.Label();
            this.m_Left = new DevExpress.XtraEditors.PanelControl();
            this.m_UserCredentials1 = new CredentialsPanel();
            this.m_NotNeededLeft = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_topPanel = new DevExpress.XtraEditors.PanelControl();
            this.m_Explanatory = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.defaultToolTipController1 = new DevExpress.Utils.DefaultToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_Footer)).BeginInit();
            this.m_Footer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_Body)).BeginInit();
            this.m_Body.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_Inner)).BeginInit();
            this.m_Inner.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_Right)).BeginInit();
            this.m_Right.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_Left)).BeginInit();
            this.m_Left.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_topPanel)).BeginInit();
            this.m_topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_Footer
            // 
            this.m_Footer.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_Footer.Controls.Add(this.m_Cancel);
            this.m_Footer.Controls.Add(this.m_Authenticate);
            this.m_Footer.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_Footer.Location = new System.Drawing.Point(0, 280);
            this.m_Footer.Name = "panelControl1";
            this.m_Footer.Size = new System.Drawing.Size(654, 40);
            this.defaultToolTipController1.SetSuperTip(this.m_Footer, null);
            this.m_Footer.TabIndex = 0;
            this.m_Footer.Text = "panelControl1";
            // 
            // m_Cancel
            // 
            this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_Cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_Cancel.Location = new System.Drawing.Point(568, 8);
            this.m_Cancel.Name = "m_Cancel";
            this.m_Cancel.Size = new System.Drawing.Size(80, 24);
            this.defaultToolTipController1.SetSuperTip(this.m_Cancel, null);
            this.m_Cancel.TabIndex = 1;
            this.m_Cancel.Text = "Cancel";
            this.defaultToolTipController1.SetToolTip(this.m_Cancel, "Exit without connecting");
            // 
            // m_Authenticate
            // 
            this.m_Authenticate.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_Authenticate.Enabled = false;
            this.m_Authenticate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_Authenticate.Location = new System.Drawing.Point(464, 8);
            this.m_Authenticate.Name = "m_Authenticate";
            this.m_Authenticate.Size = new System.Drawing.Size(96, 24);
            this.defaultToolTipController1.SetSuperTip(this.m_Authenticate, null);
            this.m_Authenticate.TabIndex = 0;
            this.m_Authenticate.Text = "A&uthenticate";
            this.defaultToolTipController1.SetToolTip(this.m_Authenticate, "Connect and run the comparison");
            // 
            // m_Body
            // 
            this.m_Body.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_Body.Controls.Add(this.m_Inner);
            this.m_Body.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Body.Location = new System.Drawing.Point(0, 0);
            this.m_Body.Name = "panelControl2";
            this.m_Body.Padding = new System.Windows.Forms.Padding(5);
            this.m_Body.Size = new System.Drawing.Size(654, 280);
            this.defaultToolTipController1.SetSuperTip(this.m_Body, null);
            this.m_Body.TabIndex = 1;
            this.m_Body.Text = "panelControl2";
            // 
            // m_Inner
            // 
            this.m_Inner.Appearance.BackColor = System.Drawing.SystemColors.Window;
            this.m_Inner.Appearance.Options.UseBackColor = true;
            this.m_Inner.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.m_Inner.Controls.Add(this.m_DataSourcesSummaryHeader1);
            this.m_Inner.Controls.Add(this.m_Right);
            this.m_Inner.Controls.Add(this.m_Left);
            this.m_Inner.Controls.Add(this.panel1);
            this.m_Inner.Controls.Add(this.m_topPanel);
            this.m_Inner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Inner.Location = new System.Drawing.Point(5, 5);
            this.m_Inner.Name = "panelControl3";
            this.m_Inner.Size = new System.Drawing.Size(644, 270);
            this.defaultToolTipController1.SetSuperTip(this.m_Inner, null);
            this.m_Inner.TabIndex = 0;
            this.m_Inner.Text = "panelControl3";
            // 
            // m_DataSourcesSummaryHeader1
            // 
            this.m_DataSourcesSummaryHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_DataSourcesSummaryHeader1.Location = new System.Drawing.Point(2, 58);
            this.m_DataSourcesSummaryHeader1.Name = "m_DataSourcesSummaryHeader1";
            this.m_DataSourcesSummaryHeader1.ScrollBarOffset = false;
            this.m_DataSourcesSummaryHeader1.Size = new System.Drawing.Size(640, 40);
            this.defaultToolTipController1.SetSuperTip(this.m_DataSourcesSummaryHeader1, null);
            this.m_DataSourcesSummaryHeader1.TabIndex = 1;
            this.m_DataSourcesSummaryHeader1.TabStop = false;
            // 
            // m_Right
            // 
            this.m_Right.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.m_Right.Controls.Add(this.m_UserCredentials2);
            this.m_Right.Controls.Add(this.m_NotNeededRight);
            this.m_Right.Location = new System.Drawing.Point(328, 112);
            this.m_Right.Name = "panelControl5";
            this.m_Right.Size = new System.Drawing.Size(304, 144);
            this.defaultToolTipController1.SetSuperTip(this.m_Right, null);
            this.m_Right.TabIndex = 3;
            this.m_Right.Text = "panelControl5";
            // 
            // m_UserCredentials2
            // 
            this.m_UserCredentials2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_UserCredentials2.Location = new System.Drawing.Point(2, 2);
            this.m_UserCredentials2.Name = "userCredentials2";
            this.m_UserCredentials2.Size = new System.Drawing.Size(300, 140);
            this.defaultToolTipController1.SetSuperTip(this.m_UserCredentials2, null);
            this.m_UserCredentials2.TabIndex = 0;
            // 
            // m_NotNeededRight
            // 
            this.m_NotNeededRight.Location = new System.Drawing.Point(-1, 129);
            this.m_NotNeededRight.Name = "m_NotNeededRight";
            this.m_NotNeededRight.Size = new System.Drawing.Size(303, 13);
            this.m_NotNeededRight.TabIndex = 3;
            this.m_NotNeededRight.Text = "Password not required";
            this.m_NotNeededRight.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_NotNeededRight.Visible = false;
            // 
            // m_Left
            // 
            this.m_Left.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.m_Left.Controls.Add(this.m_UserCredentials1);
            this.m_Left.Controls.Add(this.m_NotNeededLeft);
            this.m_Left.Location = new System.Drawing.Point(16, 112);
            this.m_Left.Name = "panelControl4";
            this.m_Left.Size = new System.Drawing.Size(296, 144);
            this.defaultToolTipController1.SetSuperTip(this.m_Left, null);
            this.m_Left.TabIndex = 2;
            this.m_Left.Text = "panelControl4";
            // 
            // m_UserCredentials1
            // 
            this.m_UserCredentials1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_UserCredentials1.Location = new System.Drawing.Point(2, 2);
            this.m_UserCredentials1.Name = "userCredentials1";
            this.m_UserCredentials1.Size = new System.Drawing.Size(292, 140);
            this.defaultToolTipController1.SetSuperTip(this.m_UserCredentials1, null);
            this.m_UserCredentials1.TabIndex = 0;
            // 
            // m_NotNeededLeft
            // 
            this.m_NotNeededLeft.Location = new System.Drawing.Point(-1, 129);
            this.m_NotNeededLeft.Name = "m_NotNeededLeft";
            this.m_NotNeededLeft.Size = new System.Drawing.Size(296, 13);
            this.m_NotNeededLeft.TabIndex = 2;
            this.m_NotNeededLeft.Text = "Password not required";
            this.m_NotNeededLeft.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_NotNeededLeft.Visible = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Black;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(2, 57);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(640, 1);
            this.defaultToolTipController1.SetSuperTip(this.panel1, null);
            this.panel1.TabIndex = 5;
            // 
            // m_topPanel
            // 
            this.m_topPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_topPanel.Controls.Add(this.m_Explanatory);
            this.m_topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_topPanel.Location = new System.Drawing.Point(2, 2);
            this.m_topPanel.Name = "panelControl6";
            this.m_topPanel.Size = new System.Drawing.Size(640, 55);
            this.defaultToolTipController1.SetSuperTip(this.m_topPanel, null);
            this.m_topPanel.TabIndex = 4;
            this.m_topPanel.Text = "panelControl6";
            // 
            // m_Explanatory
            // 
            this.m_Explanatory.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_Explanatory.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Explanatory.Location = new System.Drawing.Point(24, 0);
            this.m_Explanatory.Name = "label1";
            this.m_Explanatory.Size = new System.Drawing.Size(616, 55);
            this.defaultToolTipController1.SetSuperTip(this.m_Explanatory, null);
            this.m_Explanatory.TabIndex = 1;
            this.m_Explanatory.Text = "Enter the user names and passwords for the databases, as necessary.";
            this.m_Explanatory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel2
            // 
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(200, 100);
            this.defaultToolTipController1.SetSuperTip(this.panel2, null);
            this.panel2.TabIndex = 0;
            // 
            // defaultToolTipController1
            // 
            this.defaultToolTipController1.DefaultController.AutoPopDelay = 60000;
            this.defaultToolTipController1.DefaultController.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;
            // 
            // GetPasswordForm
            // 
            this.AcceptButton = this.m_Authenticate;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.m_Cancel;
            this.ClientSize = new System.Drawing.Size(654, 320);
            this.Controls.Add(this.m_Body);
            this.Controls.Add(this.m_Footer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GetPasswordForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.defaultToolTipController1.SetSuperTip(this, null);
            this.Text = "Password Required";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.m_Footer)).EndInit();
            this.m_Footer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_Body)).EndInit();
            this.m_Body.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_Inner)).EndInit();
            this.m_Inner.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_Right)).EndInit();
            this.m_Right.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_Left)).EndInit();
            this.m_Left.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_topPanel)).EndInit();
            this.m_topPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
		{
			HelpSystem.ShowHelp(this, (long)ApplicationConfiguration.Help.RequestPasswordForm);

			// Marking the event handled stops it from being passed on to the parent control.
			hlpevent.Handled = true;
		}

		private void OnUserCredentialsChange(object sender, EventArgs e)
		{
			CheckAuthenticateButton();
		}

		private void OnUserCredentialsChanged(object sender, EventArgs e)
		{
			CheckAuthenticateButton();
		}

		private void CheckAuthenticateButton()
		{
			if (m_UserCredentials1.HasValidCredentials && m_UserCredentials2.HasValidCredentials)
            {
                m_Authenticate.Enabled = true;
            }
            else
            {
                m_Authenticate.Enabled = false;
            }
		}
	}
}
