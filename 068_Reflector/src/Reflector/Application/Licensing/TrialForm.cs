/*
 * Shows a trial-licence dialog that displays the days left in the trial and lets the user
 * continue, activate a licence or cancel. Assigning Licence runs SetTrialText, which picks one of
 * three display states from the licence status and the days until expiry. Every change to the
 * accept checkbox runs SetTrialText again, so Continue and Activate stay enabled only while the
 * agreement is accepted. The button and link handlers open the configured URLs, run serial-number
 * entry, or close the dialog with OK or Cancel. A small companion control paints the divider
 * between the left panel and the days-left label.
 */
namespace Reflector.Application.Licensing
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using ZalriLio.Licensing.Client;
	using App.Licensing.Activation2;
	using App.Resources;
	using AppSupport;

	[CLSCompliant(false)]
	public class TrialForm : BaseForm
	{
		/// <summary>
		/// Read only by the integration-install handler, which resolves its install service from
		/// this provider.
		/// </summary>
		private readonly IServiceProvider m_ServiceProvider;
		private System.Windows.Forms.Panel panelControl1;
		private System.Windows.Forms.Panel m_LeftPanel;
		private System.Windows.Forms.Label m_DescriptionLabel;
		private System.Windows.Forms.Label m_ThankyouLabel;
		private System.Windows.Forms.LinkLabel m_WebsiteLink;
		private HTMLLabel m_TrialDaysLeft;
		private System.Windows.Forms.Button m_BuyNow;
		private System.Windows.Forms.Button m_Activate;
		private System.ComponentModel.IContainer components;
		private Licence m_Licence;
		private Button m_CancelButton;
		private Button m_ContinueButton;
		private string m_BuyNowUrl;
		private VerticalLinesControl verticalLinesControl1;
		private string m_FindOutMoreUrl;
		private string m_EulaUrl;
		private string m_EvalSurveyUrl;
		private string m_ThankYouText;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.CheckBox m_AcceptCheckbox;
		private System.Windows.Forms.LinkLabel m_EulaLink;
		private System.Windows.Forms.LinkLabel m_EvaluationSurveyLink;
		private System.Windows.Forms.Button m_ButtonInstallUninstallIntegration;
		private string m_SloganText;

		/// <summary>
		/// The default URLs are loaded before the controls are built, and the URL setters can
		/// replace them later. The survey link stays hidden until the expired state makes it
		/// visible.
		/// </summary>
		public TrialForm(IServiceProvider serviceProvider)
		{
			m_BuyNowUrl = StringTable2.TextAt37294Len176();
			m_FindOutMoreUrl = StringTable2.TextAt35286Len118();
			m_EulaUrl = StringTable2.TextAt33222Len102();
			m_EvalSurveyUrl = StringTable2.TextAt58890Len102();
			InitializeComponent();
            m_ServiceProvider = serviceProvider;
            m_EvaluationSurveyLink.Visible = false;
		}

        #region Dispose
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

        #endregion


        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrialForm));
			this.m_CancelButton = new System.Windows.Forms.Button();
			this.m_ContinueButton = new System.Windows.Forms.Button();
			this.panelControl1 = new System.Windows.Forms.Panel();
			this.m_EvaluationSurveyLink = new System.Windows.Forms.LinkLabel();
			this.m_LeftPanel = new System.Windows.Forms.Panel();
			this.m_ButtonInstallUninstallIntegration = new System.Windows.Forms.Button();
			this.m_EulaLink = new System.Windows.Forms.LinkLabel();
			this.m_Activate = new System.Windows.Forms.Button();
			this.m_AcceptCheckbox = new System.Windows.Forms.CheckBox();
			this.m_BuyNow = new System.Windows.Forms.Button();
			this.m_WebsiteLink = new System.Windows.Forms.LinkLabel();
			this.m_DescriptionLabel = new System.Windows.Forms.Label();
			this.m_ThankyouLabel = new System.Windows.Forms.Label();
			this.verticalLinesControl1 = new Reflector.Application.Licensing.VerticalLinesControl();
			this.m_TrialDaysLeft = new Reflector.Application.Licensing.HTMLLabel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panelControl1.SuspendLayout();
			this.m_LeftPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_CancelButton
			// 
			this.m_CancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_CancelButton.Location = new System.Drawing.Point(456, 311);
			this.m_CancelButton.Name = "m_CancelButton";
			this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
			this.m_CancelButton.TabIndex = 1;
			this.m_CancelButton.Text = "Cancel";
			// 
			// m_ContinueButton
			// 
			this.m_ContinueButton.BackColor = System.Drawing.SystemColors.Control;
			this.m_ContinueButton.Location = new System.Drawing.Point(15, 156);
			this.m_ContinueButton.Name = "m_ContinueButton";
			this.m_ContinueButton.Size = new System.Drawing.Size(94, 23);
			this.m_ContinueButton.TabIndex = 0;
			this.m_ContinueButton.Text = "Continue Trial";
			this.toolTip1.SetToolTip(this.m_ContinueButton, "Continue with a trial version, and be reminded to buy it later");
			this.m_ContinueButton.UseVisualStyleBackColor = false;
			this.m_ContinueButton.Click += new System.EventHandler(this.m_ContinueButton_Click);
			// 
			// panelControl1
			// 
			this.panelControl1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
			| AnchorStyles.Left) 
			| AnchorStyles.Right)));
			this.panelControl1.BackColor = System.Drawing.SystemColors.Window;
			this.panelControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelControl1.Controls.Add(this.m_EvaluationSurveyLink);
			this.panelControl1.Controls.Add(this.m_LeftPanel);
			this.panelControl1.Controls.Add(this.verticalLinesControl1);
			this.panelControl1.Controls.Add(this.m_TrialDaysLeft);
			this.panelControl1.Location = new System.Drawing.Point(8, 8);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Size = new System.Drawing.Size(520, 296);
			this.panelControl1.TabIndex = 2;
			this.panelControl1.Text = "panelControl1";
			// 
			// m_EvaluationSurveyLink
			// 
			this.m_EvaluationSurveyLink.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.m_EvaluationSurveyLink.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.m_EvaluationSurveyLink.LinkArea = new System.Windows.Forms.LinkArea(29, 40);
			this.m_EvaluationSurveyLink.Location = new System.Drawing.Point(364, 230);
			this.m_EvaluationSurveyLink.Name = "m_EvaluationSurveyLink";
			this.m_EvaluationSurveyLink.Size = new System.Drawing.Size(151, 57);
			this.m_EvaluationSurveyLink.TabIndex = 4;
			this.m_EvaluationSurveyLink.TabStop = true;
			this.m_EvaluationSurveyLink.Text = "<b>Thanks for trying SmartAssembly.</b>\r\nPlease click here to tell us what you th" +
				"ink of it.";
			this.m_EvaluationSurveyLink.UseCompatibleTextRendering = true;
			this.m_EvaluationSurveyLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_EvaluationSurveyLink_LinkClicked);
			// 
			// m_LeftPanel
			// 
			this.m_LeftPanel.BackColor = System.Drawing.SystemColors.Window;
			this.m_LeftPanel.Controls.Add(this.m_ButtonInstallUninstallIntegration);
			this.m_LeftPanel.Controls.Add(this.m_EulaLink);
			this.m_LeftPanel.Controls.Add(this.m_ContinueButton);
			this.m_LeftPanel.Controls.Add(this.m_Activate);
			this.m_LeftPanel.Controls.Add(this.m_AcceptCheckbox);
			this.m_LeftPanel.Controls.Add(this.m_BuyNow);
			this.m_LeftPanel.Controls.Add(this.m_WebsiteLink);
			this.m_LeftPanel.Controls.Add(this.m_DescriptionLabel);
			this.m_LeftPanel.Controls.Add(this.m_ThankyouLabel);
			this.m_LeftPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_LeftPanel.Location = new System.Drawing.Point(0, 0);
			this.m_LeftPanel.Name = "m_LeftPanel";
			this.m_LeftPanel.Padding = new System.Windows.Forms.Padding(12);
			this.m_LeftPanel.Size = new System.Drawing.Size(352, 294);
			this.m_LeftPanel.TabIndex = 1;
			this.m_LeftPanel.Text = "_leftPanel";
			// 
			// m_ButtonInstallUninstallIntegration
			// 
			this.m_ButtonInstallUninstallIntegration.BackColor = System.Drawing.SystemColors.Control;
			this.m_ButtonInstallUninstallIntegration.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_ButtonInstallUninstallIntegration.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.m_ButtonInstallUninstallIntegration.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_ButtonInstallUninstallIntegration.Location = new System.Drawing.Point(12, 233);
			this.m_ButtonInstallUninstallIntegration.Name = "m_ButtonInstallUninstallIntegration";
			this.m_ButtonInstallUninstallIntegration.Size = new System.Drawing.Size(328, 49);
			this.m_ButtonInstallUninstallIntegration.TabIndex = 5;
			this.m_ButtonInstallUninstallIntegration.Text = "Install Visual Studio Integration";
			this.m_ButtonInstallUninstallIntegration.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_ButtonInstallUninstallIntegration.UseVisualStyleBackColor = false;
			this.m_ButtonInstallUninstallIntegration.Click += new System.EventHandler(this.m_ButtonInstallUninstallIntegration_Click);
			// 
			// m_EulaLink
			// 
			this.m_EulaLink.AutoSize = true;
			this.m_EulaLink.BackColor = System.Drawing.Color.Transparent;
			this.m_EulaLink.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.m_EulaLink.LinkArea = new System.Windows.Forms.LinkArea(13, 26);
			this.m_EulaLink.Location = new System.Drawing.Point(33, 127);
			this.m_EulaLink.Name = "m_EulaLink";
			this.m_EulaLink.Size = new System.Drawing.Size(211, 18);
			this.m_EulaLink.TabIndex = 4;
			this.m_EulaLink.TabStop = true;
			this.m_EulaLink.Text = "I accept the <u>License Agreement</u>";
			this.m_EulaLink.UseCompatibleTextRendering = true;
			this.m_EulaLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_EulaLink_LinkClicked);
			this.m_EulaLink.Click += new System.EventHandler(this.m_EulaLink_Click);
			// 
			// m_Activate
			// 
			this.m_Activate.BackColor = System.Drawing.SystemColors.Control;
			this.m_Activate.Location = new System.Drawing.Point(115, 156);
			this.m_Activate.Name = "m_Activate";
			this.m_Activate.Size = new System.Drawing.Size(104, 23);
			this.m_Activate.TabIndex = 3;
			this.m_Activate.Text = "Activate License";
			this.toolTip1.SetToolTip(this.m_Activate, "Activate your purchase");
			this.m_Activate.UseVisualStyleBackColor = false;
			this.m_Activate.Click += new System.EventHandler(this.m_Activate_Click);
			// 
			// m_AcceptCheckbox
			// 
			this.m_AcceptCheckbox.AutoSize = true;
			this.m_AcceptCheckbox.Location = new System.Drawing.Point(15, 127);
			this.m_AcceptCheckbox.Name = "m_AcceptCheckbox";
			this.m_AcceptCheckbox.Size = new System.Drawing.Size(15, 14);
			this.m_AcceptCheckbox.TabIndex = 3;
			this.m_AcceptCheckbox.UseVisualStyleBackColor = true;
			this.m_AcceptCheckbox.CheckedChanged += new System.EventHandler(this.m_AcceptCheckbox_CheckedChanged);
			// 
			// m_BuyNow
			// 
			this.m_BuyNow.BackColor = System.Drawing.SystemColors.Control;
			this.m_BuyNow.Location = new System.Drawing.Point(225, 156);
			this.m_BuyNow.Name = "m_BuyNow";
			this.m_BuyNow.Size = new System.Drawing.Size(112, 23);
			this.m_BuyNow.TabIndex = 2;
			this.m_BuyNow.Text = "Buy Now";
			this.toolTip1.SetToolTip(this.m_BuyNow, "Buy a licence from Contoso Tools");
			this.m_BuyNow.UseVisualStyleBackColor = false;
			this.m_BuyNow.Click += new System.EventHandler(this.m_BuyNow_Click);
			// 
			// m_WebsiteLink
			// 
			this.m_WebsiteLink.BackColor = System.Drawing.SystemColors.Window;
			this.m_WebsiteLink.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.m_WebsiteLink.LinkArea = new System.Windows.Forms.LinkArea(23, 37);
			this.m_WebsiteLink.Location = new System.Drawing.Point(12, 186);
			this.m_WebsiteLink.Name = "m_WebsiteLink";
			this.m_WebsiteLink.Size = new System.Drawing.Size(328, 40);
			this.m_WebsiteLink.TabIndex = 0;
			this.m_WebsiteLink.TabStop = true;
			this.m_WebsiteLink.Text = "Why not <a href=\"http://www.contoso.example/products/reflector/smartassembly/index.ht" +
				"m?utm_source={STATE}&utm_medium=trialplugin&utm_content={CONTEXT}&utm_campaign=tr" +
				"ialplugin\">see for yourself</a> why the professionals use SmartAssembly";
			this.m_WebsiteLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_WebsiteLink.UseCompatibleTextRendering = true;
			this.m_WebsiteLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_WebsiteLink_LinkClicked);
			// 
			// m_DescriptionLabel
			// 
			this.m_DescriptionLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_DescriptionLabel.Font = new System.Drawing.Font("Tahoma", 9.75F);
			this.m_DescriptionLabel.Location = new System.Drawing.Point(12, 48);
			this.m_DescriptionLabel.Name = "m_DescriptionLabel";
			this.m_DescriptionLabel.Size = new System.Drawing.Size(328, 72);
			this.m_DescriptionLabel.TabIndex = 1;
			this.m_DescriptionLabel.Text = "<state here a description of your app>";
			this.m_DescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_ThankyouLabel
			// 
			this.m_ThankyouLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_ThankyouLabel.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold);
			this.m_ThankyouLabel.Location = new System.Drawing.Point(12, 12);
			this.m_ThankyouLabel.Name = "m_ThankyouLabel";
			this.m_ThankyouLabel.Size = new System.Drawing.Size(328, 36);
			this.m_ThankyouLabel.TabIndex = 0;
			this.m_ThankyouLabel.Text = "Thank you for trying %PRODUCTNAME%.";
			this.m_ThankyouLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// verticalLinesControl1
			// 
			this.verticalLinesControl1.Dock = System.Windows.Forms.DockStyle.Right;
			this.verticalLinesControl1.Location = new System.Drawing.Point(352, 0);
			this.verticalLinesControl1.Name = "verticalLinesControl1";
			this.verticalLinesControl1.Size = new System.Drawing.Size(6, 294);
			this.verticalLinesControl1.TabIndex = 3;
			// 
			// m_TrialDaysLeft
			// 
			this.m_TrialDaysLeft.BackColor = System.Drawing.SystemColors.Window;
			this.m_TrialDaysLeft.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_TrialDaysLeft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.m_TrialDaysLeft.Location = new System.Drawing.Point(358, 0);
			this.m_TrialDaysLeft.Name = "m_TrialDaysLeft";
			this.m_TrialDaysLeft.Size = new System.Drawing.Size(160, 294);
			this.m_TrialDaysLeft.TabIndex = 2;
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 20000;
			this.toolTip1.InitialDelay = 500;
			this.toolTip1.ReshowDelay = 100;
			// 
			// TrialForm
			// 
			this.AcceptButton = this.m_ContinueButton;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.CancelButton = this.m_CancelButton;
			this.ClientSize = new System.Drawing.Size(538, 343);
			this.Controls.Add(this.panelControl1);
			this.Controls.Add(this.m_CancelButton);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TrialForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Open Source %PRODUCTNAME%";
			this.panelControl1.ResumeLayout(false);
			this.m_LeftPanel.ResumeLayout(false);
			this.m_LeftPanel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

        #region "Local Variables"

        /// <summary>
        /// Write-only. SetTrialText reads m_Licence, so this must be assigned before the dialog is
        /// shown.
        /// </summary>
        public Licence Licence
        {
            set
            {
                m_Licence = value;
                SetTrialText();
            }
        }

        public string BuyNowUrl
        {
            set { m_BuyNowUrl = value; }
        }

        public string FindOutMoreUrl
        {
            set { m_FindOutMoreUrl = value; }
        }

        public string EulaUrl
        {
            set { m_EulaUrl = value; }
        }

        public string EvaluationSurveyUrl
        {
            set { m_EvalSurveyUrl = value; }
        }

        /// <summary>
        /// Replaces the placeholder heading text that InitializeComponent sets.
        /// </summary>
        public string ThankYouText
        {
            set
            {
                m_ThankYouText = value;
                m_ThankyouLabel.Text = m_ThankYouText;
            }
        }

        public string SloganText
        {
            set
            {
                m_SloganText = value;
                m_DescriptionLabel.Text = m_SloganText;
            }
        }

        public string WindowTitle
        {
            set { Text = value; }
        }

		/// <summary>
		/// If the value differs from the current state, setting it fires CheckedChanged, which runs
		/// SetTrialText and reads m_Licence, so Licence should be assigned first.
		/// </summary>
		public bool LicenceAcceptedBefore
		{
			set { m_AcceptCheckbox.Checked = value; }
		}

        #endregion

        /// <summary>
        /// A missing or tampered licence is shown as expired. Any other status is treated as a
        /// running trial, and the text depends on how many calendar days remain.
        /// </summary>
        private void SetTrialText()
		{
			if (m_Licence.Status == LicenceStatus.NotPresent || m_Licence.Status == LicenceStatus.Tampered)
			{
				TrialExpiredOrTampered();
			}
			else
			{
				// Only the date parts are compared, so the time of day is ignored. For example, an
				// expiry of tomorrow at any hour gives 1 and the one-day text. An expiry ten days
				// out gives 10. Zero or a negative count falls through to the many-days text.
				int daysLeft = (m_Licence.GetExpiryDate().Date - DateTime.Now.Date).Days;
				if (daysLeft == 1)
				{
					Trial1DayLeft();
				}
				else
				{
					TrialManyDaysLeft(daysLeft);
				}
			}
		}

        /// <summary>
        /// Enter and Escape both map to Continue, so dismissing the dialog keeps the trial going.
        /// </summary>
        internal void TrialManyDaysLeft(int daysLeft)
        {
            m_TrialDaysLeft.Text = string.Format("<b><font color=red>{0}</font> days</b> left in your trial", daysLeft);

            m_ContinueButton.Enabled = m_AcceptCheckbox.Checked;
            m_Activate.Enabled = m_AcceptCheckbox.Checked;

            CancelButton = m_ContinueButton;
            AcceptButton = m_ContinueButton;
		}

        internal void Trial1DayLeft()
        {
            m_TrialDaysLeft.Text = String.Format("<b><font color=red>tomorrow</font><br>is the last</b> day of your trial");

            m_ContinueButton.Enabled = m_AcceptCheckbox.Checked;
            m_Activate.Enabled = m_AcceptCheckbox.Checked;

            CancelButton = m_ContinueButton;
            AcceptButton = m_ContinueButton;
        }

		/// <summary>
		/// Continue is disabled whatever the checkbox state, while Activate still follows
		/// acceptance. Enter and Escape map to the Cancel button, whose DialogResult is Cancel.
		/// </summary>
		internal void TrialExpiredOrTampered()
		{
			m_TrialDaysLeft.Text = "<font color=red><b>has</b><br><center>expired</center></font>";

			m_ContinueButton.Enabled = false;
			m_Activate.Enabled = m_AcceptCheckbox.Checked;
            m_EvaluationSurveyLink.Visible = true;

            CancelButton = m_CancelButton;
            AcceptButton = m_CancelButton;
        }

		#region Event Processing

		private void m_BuyNow_Click(object sender, EventArgs e)
		{
            Startup.OpenBrowser(m_BuyNowUrl);
		}

		/// <summary>
		/// The returned licence is stored, but SetTrialText is not run again. If the licence is not
		/// OK, the dialog stays open and keeps its current text.
		/// </summary>
		private void m_Activate_Click(object sender, EventArgs e)
		{
			TheBouncer.EnterSerialNumber(this);
			this.m_Licence = TheBouncer.Licence;
			if (TheBouncer.Licence.LicenceOK())
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void m_WebsiteLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            Startup.OpenBrowser(m_FindOutMoreUrl);
		}

		/// <summary>
		/// Gives OK only when the licence is neither missing nor tampered, so the caller can tell a
		/// valid continuation from an expired one.
		/// </summary>
		private void m_ContinueButton_Click(object sender, EventArgs e)
		{
			if (m_Licence.Status == LicenceStatus.NotPresent || m_Licence.Status == LicenceStatus.Tampered)
			{
				DialogResult = DialogResult.Cancel;
			}
			else
			{
				DialogResult = DialogResult.OK;
			}
			Close();
		}

		/// <summary>
		/// Acceptance is cleared before the agreement opens, so the user has to tick the box again
		/// after reading it.
		/// </summary>
		private void m_EulaLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			m_AcceptCheckbox.Checked = false;
            Startup.OpenBrowser(m_EulaUrl);
		}

		private void m_AcceptCheckbox_CheckedChanged(object sender, EventArgs e)
		{
			SetTrialText();
		}

		/// <summary>
		/// Clicking the label text toggles the checkbox, as if the checkbox itself had been
		/// clicked.
		/// </summary>
		private void m_EulaLink_Click(object sender, EventArgs e)
		{
			m_AcceptCheckbox.Checked = !m_AcceptCheckbox.Checked;
		}

        private void m_EvaluationSurveyLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Startup.OpenBrowser(m_EvalSurveyUrl);
        }

        private void m_ButtonInstallUninstallIntegration_Click(object sender, EventArgs e)
        {
            // Resolves the install service from the provider passed to the constructor.
            var installService = (Reflector.AddinInstallation.IVisualIntegrationInstallService)m_ServiceProvider.GetService(typeof(Reflector.AddinInstallation.IVisualIntegrationInstallService));
            installService.InstallIntegrations(this, false);
        }

		#endregion
	}

	/// <summary>
	/// Paints a pair of thin vertical lines, used in TrialForm as a 6-pixel-wide divider.
	/// </summary>
	public class VerticalLinesControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components;

		public VerticalLinesControl()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "VerticalLinesControl";
            this.Size = new System.Drawing.Size(24, 504);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        }
		#endregion

		/// <summary>
		/// Draws one line a pixel to each side of the horizontal centre. With the width of 6 used
		/// in TrialForm, the centre is 3 and the lines fall at x=2 and x=4.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			System.Drawing.Graphics g = e.Graphics;
			System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.SystemColors.ControlDark);
			int horizontalStart = this.Width/2;
			g.DrawLine(pen,horizontalStart-1,0,horizontalStart-1,this.Height);
			g.DrawLine(pen,horizontalStart+1 ,0,horizontalStart+1,this.Height);
			base.OnPaint (e);
		}
	}
}
