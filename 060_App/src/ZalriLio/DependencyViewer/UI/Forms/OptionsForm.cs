using System;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraTab;

using App.Core;
using App.ProjectDialogs;

namespace ZalriLio.DependencyViewer.UI.Forms
{
	internal class OptionsForm : Form
	{
		private readonly Container components;

		private DependencyOptionsPage dependencyOptionsPage2;

		private Label m_BehaviourLabel;

		private PictureBox m_BehaviourUnderline;

		private SimpleButton m_CancelButton;

		private GroupControl m_DescriptionGroupControl;

		private Label m_DescriptionHeading;

		private Label m_DescriptionText;

		private XtraTabPage m_DiagramTabPage;

		private XtraTabPage m_GeneralTabPage;

		private CheckBox m_HideProgressCheckBox;

		private SimpleButton m_OKButton;

		private SimpleButton m_ResetButton;

		private CheckBox m_SavePasswordsCheckBox;

		private XtraTabControl m_TabControl;

		private readonly ResourceStrings m_Strings = AppHost.CreateResourceStrings("Forms.OptionsForm");

		public OptionsForm()
		{
			this.InitializeComponent();
			// ApplyStrings must run after InitializeComponent, which creates the controls it
			// labels and sets placeholder texts that it overwrites.
			this.ApplyStrings();
			if (!this.DesignMode)
			{
				// The description box stays blank until a checkbox is hovered or focused; the
				// designer placeholders would otherwise show.
				m_DescriptionHeading.Text = string.Empty;
				m_DescriptionText.Text = string.Empty;
			}
		}

		/// <summary>
		/// Reads and writes the checkbox directly, so the value is valid only while the form's
		/// controls exist.
		/// </summary>
		public bool SavePasswords
		{
			get
			{
				return this.m_SavePasswordsCheckBox.Checked;
			}
			set
			{
				this.m_SavePasswordsCheckBox.Checked = value;
			}
		}

		public bool HideProgress
		{
			get
			{
				return this.m_HideProgressCheckBox.Checked;
			}
			set
			{
				this.m_HideProgressCheckBox.Checked = value;
			}
		}

		public DependencyOptionsPage DependencyOptions
		{
			get
			{
				return this.dependencyOptionsPage2;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Disposing the container releases components registered with it.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void ApplyStrings()
		{
			this.Text = m_Strings["Caption"];
			m_OKButton.Text = m_Strings["OK"];
			m_CancelButton.Text = m_Strings["Cancel"];
			m_GeneralTabPage.Text = m_Strings["General"];
			m_DiagramTabPage.Text = m_Strings["Diagram"];
			m_ResetButton.Text = m_Strings["Reset"];
			m_BehaviourLabel.Text = m_Strings["Behaviour"];
			m_DescriptionGroupControl.Text = m_Strings["Description"];
			m_SavePasswordsCheckBox.Text = m_Strings["SavePasswords"];
			m_HideProgressCheckBox.Text = m_Strings["HideProgress"];
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(typeof(OptionsForm));
			this.m_TabControl = new DevExpress.XtraTab.XtraTabControl();
			this.m_GeneralTabPage = new DevExpress.XtraTab.XtraTabPage();
			this.m_BehaviourUnderline = new System.Windows.Forms.PictureBox();
			this.m_BehaviourLabel = new System.Windows.Forms.Label();
			this.m_DescriptionGroupControl = new DevExpress.XtraEditors.GroupControl();
			this.m_DescriptionText = new System.Windows.Forms.Label();
			this.m_DescriptionHeading = new System.Windows.Forms.Label();
			this.m_HideProgressCheckBox = new System.Windows.Forms.CheckBox();
			this.m_SavePasswordsCheckBox = new System.Windows.Forms.CheckBox();
			this.m_DiagramTabPage = new DevExpress.XtraTab.XtraTabPage();
			this.dependencyOptionsPage2 = new DependencyOptionsPage();
			this.m_CancelButton = new SimpleButton();
			this.m_OKButton = new SimpleButton();
			this.m_ResetButton = new SimpleButton();
			((System.ComponentModel.ISupportInitialize)(this.m_TabControl)).BeginInit();
			this.m_TabControl.SuspendLayout();
			this.m_GeneralTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_DescriptionGroupControl)).BeginInit();
			this.m_DescriptionGroupControl.SuspendLayout();
			this.m_DiagramTabPage.SuspendLayout();
			base.SuspendLayout();
			this.m_TabControl.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.m_TabControl.Location = new System.Drawing.Point(8, 8);
			this.m_TabControl.Name = "m_TabControl";
			this.m_TabControl.SelectedTabPage = this.m_GeneralTabPage;
			this.m_TabControl.ShowHeaderFocus = DevExpress.Utils.DefaultBoolean.True;
			this.m_TabControl.Size = new System.Drawing.Size(360, 338);
			this.m_TabControl.TabIndex = 1;
			this.m_TabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] { this.m_GeneralTabPage, this.m_DiagramTabPage });
			this.m_GeneralTabPage.Controls.Add(this.m_BehaviourUnderline);
			this.m_GeneralTabPage.Controls.Add(this.m_BehaviourLabel);
			this.m_GeneralTabPage.Controls.Add(this.m_DescriptionGroupControl);
			this.m_GeneralTabPage.Controls.Add(this.m_HideProgressCheckBox);
			this.m_GeneralTabPage.Controls.Add(this.m_SavePasswordsCheckBox);
			this.m_GeneralTabPage.Name = "m_GeneralTabPage";
			this.m_GeneralTabPage.Size = new System.Drawing.Size(351, 308);
			this.m_GeneralTabPage.Text = "general";
			this.m_BehaviourUnderline.BackColor = System.Drawing.SystemColors.ControlDark;
			this.m_BehaviourUnderline.Location = new System.Drawing.Point(16, 29);
			this.m_BehaviourUnderline.Name = "m_BehaviourUnderline";
			this.m_BehaviourUnderline.Size = new System.Drawing.Size(320, 1);
			this.m_BehaviourUnderline.TabIndex = 4;
			this.m_BehaviourUnderline.TabStop = false;
			this.m_BehaviourLabel.ForeColor = System.Drawing.SystemColors.Highlight;
			this.m_BehaviourLabel.Location = new System.Drawing.Point(16, 14);
			this.m_BehaviourLabel.Name = "m_BehaviourLabel";
			this.m_BehaviourLabel.Size = new System.Drawing.Size(320, 13);
			this.m_BehaviourLabel.TabIndex = 2;
			this.m_BehaviourLabel.Text = "behaviour";
			this.m_DescriptionGroupControl.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.m_DescriptionGroupControl.Appearance.Options.UseBackColor = true;
			this.m_DescriptionGroupControl.Controls.Add(this.m_DescriptionText);
			this.m_DescriptionGroupControl.Controls.Add(this.m_DescriptionHeading);
			this.m_DescriptionGroupControl.Location = new System.Drawing.Point(8, 168);
			this.m_DescriptionGroupControl.Name = "m_DescriptionGroupControl";
			this.m_DescriptionGroupControl.Size = new System.Drawing.Size(336, 136);
			this.m_DescriptionGroupControl.TabIndex = 5;
			this.m_DescriptionGroupControl.Text = "description";
			this.m_DescriptionText.Location = new System.Drawing.Point(8, 38);
			this.m_DescriptionText.Name = "m_DescriptionText";
			this.m_DescriptionText.Size = new System.Drawing.Size(320, 88);
			this.m_DescriptionText.TabIndex = 7;
			this.m_DescriptionText.Text = "description";
			this.m_DescriptionHeading.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.m_DescriptionHeading.Location = new System.Drawing.Point(8, 18);
			this.m_DescriptionHeading.Name = "m_DescriptionHeading";
			this.m_DescriptionHeading.Size = new System.Drawing.Size(312, 16);
			this.m_DescriptionHeading.TabIndex = 6;
			this.m_DescriptionHeading.Text = "heading";
			this.m_HideProgressCheckBox.Location = new System.Drawing.Point(16, 64);
			this.m_HideProgressCheckBox.Name = "m_HideProgressCheckBox";
			this.m_HideProgressCheckBox.Size = new System.Drawing.Size(304, 24);
			this.m_HideProgressCheckBox.TabIndex = 4;
			this.m_HideProgressCheckBox.Text = "hide progress dialogs";
			this.m_HideProgressCheckBox.Enter += new System.EventHandler(m_HideProgressCheckBox_Enter);
			this.m_HideProgressCheckBox.MouseEnter += new System.EventHandler(m_HideProgressCheckBox_MouseEnter);
			this.m_SavePasswordsCheckBox.Location = new System.Drawing.Point(16, 40);
			this.m_SavePasswordsCheckBox.Name = "m_SavePasswordsCheckBox";
			this.m_SavePasswordsCheckBox.Size = new System.Drawing.Size(296, 24);
			this.m_SavePasswordsCheckBox.TabIndex = 3;
			this.m_SavePasswordsCheckBox.Text = "save passwords";
			this.m_SavePasswordsCheckBox.Enter += new System.EventHandler(m_SavePasswordsCheckBox_Enter);
			this.m_SavePasswordsCheckBox.MouseEnter += new System.EventHandler(m_SavePasswordsCheckBox_MouseEnter);
			this.m_DiagramTabPage.Controls.Add(this.dependencyOptionsPage2);
			this.m_DiagramTabPage.Name = "m_DiagramTabPage";
			this.m_DiagramTabPage.Size = new System.Drawing.Size(354, 312);
			this.m_DiagramTabPage.Text = "diagram";
			this.dependencyOptionsPage2.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.dependencyOptionsPage2.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.dependencyOptionsPage2.Appearance.Options.UseBackColor = true;
			this.dependencyOptionsPage2.Appearance.Options.UseFont = true;
			this.dependencyOptionsPage2.Location = new System.Drawing.Point(8, 16);
			this.dependencyOptionsPage2.Name = "dependencyOptionsPage2";
			this.dependencyOptionsPage2.Size = new System.Drawing.Size(432, 384);
			this.dependencyOptionsPage2.TabIndex = 6;
			this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_CancelButton.Location = new System.Drawing.Point(280, 354);
			this.m_CancelButton.Name = "m_CancelButton";
			this.m_CancelButton.Size = new System.Drawing.Size(88, 24);
			this.m_CancelButton.TabIndex = 102;
			this.m_CancelButton.Text = "cancel";
			this.m_CancelButton.Click += new System.EventHandler(m_CancelButton_Click);
			this.m_OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.m_OKButton.Location = new System.Drawing.Point(184, 354);
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.Size = new System.Drawing.Size(88, 24);
			this.m_OKButton.TabIndex = 101;
			this.m_OKButton.Text = "ok";
			this.m_OKButton.Click += new System.EventHandler(m_OKButton_Click);
			this.m_ResetButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.m_ResetButton.Location = new System.Drawing.Point(8, 354);
			this.m_ResetButton.Name = "m_ResetButton";
			this.m_ResetButton.Size = new System.Drawing.Size(88, 24);
			this.m_ResetButton.TabIndex = 100;
			this.m_ResetButton.Text = "reset";
			this.m_ResetButton.Click += new System.EventHandler(m_ResetButton_Click);
			base.AcceptButton = m_OKButton;
			base.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			base.CancelButton = m_CancelButton;
			base.ClientSize = new System.Drawing.Size(376, 384);
			base.Controls.Add(this.m_ResetButton);
			base.Controls.Add(this.m_OKButton);
			base.Controls.Add(this.m_CancelButton);
			base.Controls.Add(this.m_TabControl);
			base.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.Icon = (System.Drawing.Icon)resourceManager.GetObject("$this.Icon");
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "OptionsForm";
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "caption";
			((System.ComponentModel.ISupportInitialize)(this.m_TabControl)).EndInit();
			this.m_TabControl.ResumeLayout(false);
			this.m_GeneralTabPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_DescriptionGroupControl)).EndInit();
			this.m_DescriptionGroupControl.ResumeLayout(false);
			this.m_DiagramTabPage.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		private void m_OKButton_Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes a modal dialog; the caller reads the properties only
			// after OK.
			DialogResult = DialogResult.OK;
		}

		private void m_CancelButton_Click(object sender, EventArgs e)
		{
			// The button's DialogResult already closes with Cancel, so this repeats the same
			// result.
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Hover and focus both fill the description, so keyboard users see the same text as mouse
		/// users; the last event wins.
		/// </summary>
		private void m_SavePasswordsCheckBox_MouseEnter(object sender, EventArgs e)
		{
			m_DescriptionHeading.Text = m_Strings["SavePasswords.DescriptionHeading"];
			m_DescriptionText.Text = m_Strings["SavePasswords.DescriptionText"];
		}

		private void m_HideProgressCheckBox_MouseEnter(object sender, EventArgs e)
		{
			m_DescriptionHeading.Text = m_Strings["HideProgress.DescriptionHeading"];
			m_DescriptionText.Text = m_Strings["HideProgress.DescriptionText"];
		}

		/// <summary>
		/// Reset changes only the controls; nothing is kept unless the dialog then closes with OK.
		/// </summary>
		private void m_ResetButton_Click(object sender, EventArgs e)
		{
			SavePasswords = false;
			HideProgress = false;
			DependencyOptions.ResetToDefaults();
		}

		private void m_SavePasswordsCheckBox_Enter(object sender, EventArgs e)
		{
			m_DescriptionHeading.Text = m_Strings["SavePasswords.DescriptionHeading"];
			m_DescriptionText.Text = m_Strings["SavePasswords.DescriptionText"];
		}

		private void m_HideProgressCheckBox_Enter(object sender, EventArgs e)
		{
			m_DescriptionHeading.Text = m_Strings["HideProgress.DescriptionHeading"];
			m_DescriptionText.Text = m_Strings["HideProgress.DescriptionText"];
		}
	}
}
