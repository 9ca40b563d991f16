using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.Projects;
using ZalriLio.Shared.Controls;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.Shared.Controls.InteractiveHelp;
using ZalriLio.Shared.Controls.SQL;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Utils;
using DevExpress.Utils;
using ZalriLio.SQLToolsUI.ProjectConfiguration;
using ZalriLio.SQLToolsUI.ProjectConfiguration.Options;
using DevExpress.XtraEditors;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration {
	partial class ProjectConfigurationForm {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private ZalriLio.SQLToolsUI.ProjectConfiguration.ProjectConfiguration m_ProjectConfig;
		private PanelControl m_PanelControls;
        private SimpleButton m_btnCancel;
		private SimpleButton m_btnCompareNow;
		private SimpleButton m_btnSave;
		private SimpleButton m_btnSaveAs;
		private TabControl m_TabControl;
		private TabPage m_TabPageProjectConfig;
		private TabPage m_TabPageOptions;
		private TabPage m_TabPageMapping;
		private PanelControl m_PanelTabs;
		private ToolTipController m_TooltipController;
        private ProjectHeaderNewControl m_ProjectHeader;
		private PanelControl m_PanelLines;
        private DefaultToolTipController m_DevExpressTooltipController;
		private OwnerMappingControl m_OwnerMappingControl;
		private ZalriLio.SQLToolsUI.ProjectConfiguration.Options.OptionController m_OptionController;
		private OptionPanel m_OptionPanel;
        private SimpleButton m_ShowComparisonDetailsButton;
        private TableLayoutPanel m_FastDeployPanel;
        private PictureBox m_FastDeployRosette;
        private InteractiveHelpAnchor m_FastDeployHelp;
        private CheckEdit _checkEditEnableFastDeploy;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && ( components != null )) {
				components.Dispose();
				if (m_OptionController != null) m_OptionController.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof (ProjectConfigurationForm));
            this.m_PanelControls = new DevExpress.XtraEditors.PanelControl();
            this.m_FastDeployPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_FastDeployRosette = new System.Windows.Forms.PictureBox();
            this.m_FastDeployHelp = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
            this._checkEditEnableFastDeploy = new DevExpress.XtraEditors.CheckEdit();
            this.m_ShowComparisonDetailsButton = new DevExpress.XtraEditors.SimpleButton();
            this.m_DevExpressTooltipController = new DevExpress.Utils.DefaultToolTipController(this.components);
            this.m_btnSaveAs = new DevExpress.XtraEditors.SimpleButton();
            this.m_btnSave = new DevExpress.XtraEditors.SimpleButton();
            this.m_btnCompareNow = new DevExpress.XtraEditors.SimpleButton();
            this.m_btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.m_ProjectHeader = new ZalriLio.SQLToolsUI.ProjectConfiguration.ProjectHeaderNewControl();
            this.m_PanelLines = new DevExpress.XtraEditors.PanelControl();
            this.m_PanelTabs = new DevExpress.XtraEditors.PanelControl();
            this.m_TabControl = new System.Windows.Forms.TabControl();
            this.m_TabPageProjectConfig = new System.Windows.Forms.TabPage();
            this.m_ProjectConfig = new ZalriLio.SQLToolsUI.ProjectConfiguration.ProjectConfiguration();
            this.m_TabPageMapping = new System.Windows.Forms.TabPage();
            this.m_OwnerMappingControl = new OwnerMappingControl();
            this.m_TabPageOptions = new System.Windows.Forms.TabPage();
            this.m_OptionPanel = new OptionPanel();
            this.m_OptionController = new ZalriLio.SQLToolsUI.ProjectConfiguration.Options.OptionController();
            this.m_TooltipController = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_PanelControls)).BeginInit();
            this.m_PanelControls.SuspendLayout();
            this.m_FastDeployPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_FastDeployRosette)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkEditEnableFastDeploy.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PanelLines)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PanelTabs)).BeginInit();
            this.m_PanelTabs.SuspendLayout();
            this.m_TabPageProjectConfig.SuspendLayout();
            this.m_TabPageMapping.SuspendLayout();
            this.m_TabPageOptions.SuspendLayout();
            this.SuspendLayout();
            //
            // m_PanelControls
            //
            this.m_PanelControls.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_PanelControls.Controls.Add(this.m_FastDeployPanel);
            this.m_PanelControls.Controls.Add(this.m_ShowComparisonDetailsButton);
            this.m_PanelControls.Controls.Add(this.m_btnSaveAs);
            this.m_PanelControls.Controls.Add(this.m_btnSave);
            this.m_PanelControls.Controls.Add(this.m_btnCompareNow);
            this.m_PanelControls.Controls.Add(this.m_btnCancel);
            resources.ApplyResources(this.m_PanelControls, "panelControl1");
            this.m_PanelControls.Name = "panelControl1";
            this.m_TooltipController.SetSuperTip(this.m_PanelControls, null);
            //
            // m_FastDeployPanel
            //
            resources.ApplyResources(this.m_FastDeployPanel, "m_FastDeployPanel");
            this.m_FastDeployPanel.Controls.Add(this.m_FastDeployRosette, 0, 0);
            this.m_FastDeployPanel.Controls.Add(this.m_FastDeployHelp, 2, 0);
            this.m_FastDeployPanel.Controls.Add(this._checkEditEnableFastDeploy, 1, 0);
            this.m_FastDeployPanel.Name = "m_FastDeployPanel";
            this.m_TooltipController.SetSuperTip(this.m_FastDeployPanel, null);
            //
            // m_FastDeployRosette
            //
            resources.ApplyResources(this.m_FastDeployRosette, "m_FastDeployRosette");
            this.m_FastDeployRosette.Name = "m_FastDeployRosette";
            this.m_TooltipController.SetSuperTip(this.m_FastDeployRosette, null);
            this.m_DevExpressTooltipController.SetToolTip(this.m_FastDeployRosette, resources.GetString("m_FastDeployRosette.ToolTip"));
            this.m_FastDeployRosette.TabStop = false;
            //
            // m_FastDeployHelp
            //
            resources.ApplyResources(this.m_FastDeployHelp, "m_FastDeployHelp");
            this.m_FastDeployHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_FastDeployHelp.HelpSource = null;
            this.m_FastDeployHelp.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_FastDeployHelp.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_FastDeployHelp.Name = "m_FastDeployHelp";
            this.m_TooltipController.SetSuperTip(this.m_FastDeployHelp, null);
            //
            // _checkEditEnableFastDeploy
            //
            resources.ApplyResources(this._checkEditEnableFastDeploy, "m_FastDeployCheckBox");
            this._checkEditEnableFastDeploy.Name = "m_FastDeployCheckBox";
            this._checkEditEnableFastDeploy.Properties.Caption = resources.GetString("m_FastDeployCheckBox.Properties.Caption");
            this._checkEditEnableFastDeploy.CheckedChanged += new System.EventHandler(this.m_FastDeployCheckBox_CheckedChanged);
            //
            // m_ShowComparisonDetailsButton
            //
            resources.ApplyResources(this.m_ShowComparisonDetailsButton, "m_btnDeployNow");
            this.m_ShowComparisonDetailsButton.Appearance.Options.UseTextOptions = true;
            this.m_ShowComparisonDetailsButton.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.m_ShowComparisonDetailsButton.Image = ((System.Drawing.Image)(resources.GetObject("m_btnDeployNow.Image")));
            this.m_ShowComparisonDetailsButton.Name = "m_btnDeployNow";
            this.m_ShowComparisonDetailsButton.ToolTipController = this.m_DevExpressTooltipController.DefaultController;
            this.m_ShowComparisonDetailsButton.Click += new System.EventHandler(this.m_ShowComparisonDetailsButton_Click);
            //
            // m_DevExpressTooltipController.DefaultController
            //
            this.m_DevExpressTooltipController.DefaultController.AutoPopDelay = 60000;
            this.m_DevExpressTooltipController.DefaultController.ToolTipType = DevExpress.Utils.ToolTipType.Standard;
            //
            // m_btnSaveAs
            //
            resources.ApplyResources(this.m_btnSaveAs, "m_btnSaveAs");
            this.m_btnSaveAs.Name = "m_btnSaveAs";
            this.m_btnSaveAs.Tag = "SaveAs";
            this.m_btnSaveAs.ToolTipController = this.m_DevExpressTooltipController.DefaultController;
            this.m_btnSaveAs.Click += new System.EventHandler(this.m_btnSaveAs_Click);
            //
            // m_btnSave
            //
            resources.ApplyResources(this.m_btnSave, "m_btnSave");
            this.m_btnSave.Name = "m_btnSave";
            this.m_btnSave.Tag = "Save";
            this.m_btnSave.ToolTipController = this.m_DevExpressTooltipController.DefaultController;
            this.m_btnSave.Click += new System.EventHandler(this.m_btnSave_Click);
            //
            // m_btnCompareNow
            //
            resources.ApplyResources(this.m_btnCompareNow, "m_btnCompareNow");
            this.m_btnCompareNow.Appearance.Options.UseTextOptions = true;
            this.m_btnCompareNow.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.m_btnCompareNow.Image = ((System.Drawing.Image)(resources.GetObject("m_btnCompareNow.Image")));
            this.m_btnCompareNow.Name = "m_btnCompareNow";
            this.m_btnCompareNow.ToolTipController = this.m_DevExpressTooltipController.DefaultController;
            this.m_btnCompareNow.Click += new System.EventHandler(this.m_btnCompareNow_Click);
            //
            // m_btnCancel
            //
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.ToolTipController = this.m_DevExpressTooltipController.DefaultController;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            //
            // m_ProjectHeader
            //
            this.m_ProjectHeader.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.m_ProjectHeader, "projectConfigurationFormHeader1");
            this.m_ProjectHeader.Name = "projectConfigurationFormHeader1";
            this.m_ProjectHeader.Size = new System.Drawing.Size(920, 140);
            this.m_TooltipController.SetSuperTip(this.m_ProjectHeader, null);
            //
            // m_PanelLines
            //
            this.m_PanelLines.Appearance.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.m_PanelLines.Appearance.Options.UseBackColor = true;
            this.m_PanelLines.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.m_PanelLines, "m_PanelLines");
            this.m_PanelLines.Name = "m_PanelLines";
            this.m_PanelLines.Size = new System.Drawing.Size(920, 1);
            this.m_TooltipController.SetSuperTip(this.m_PanelLines, null);
            //
            // m_PanelTabs
            //
            this.m_PanelTabs.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_PanelTabs.Controls.Add(this.m_TabControl);
            resources.ApplyResources(this.m_PanelTabs, "m_PanelTabs");
            this.m_PanelTabs.Name = "m_PanelTabs";
            this.m_TooltipController.SetSuperTip(this.m_PanelTabs, null);
            //
            // m_TabControl
            //
            resources.ApplyResources(this.m_TabControl, "m_TabControl");
            this.m_TabControl.Name = "m_TabControl";
            this.m_TabControl.SelectedIndex = 0;
            this.m_TabControl.Size = new System.Drawing.Size(928, 531);
            this.m_TooltipController.SetSuperTip(this.m_TabControl, null);
            //
            // m_TabPageProjectConfig
            //
            this.m_TabPageProjectConfig.BackColor = System.Drawing.SystemColors.Window;
            this.m_TabPageProjectConfig.Controls.Add(this.m_ProjectConfig);
            this.m_TabPageProjectConfig.Controls.Add(this.m_PanelLines);
            this.m_TabPageProjectConfig.Controls.Add(this.m_ProjectHeader);
            resources.ApplyResources(this.m_TabPageProjectConfig, "m_TabPageProjectConfig");
            this.m_TabPageProjectConfig.Name = "m_TabPageProjectConfig";
            this.m_TooltipController.SetSuperTip(this.m_TabPageProjectConfig, null);
            this.m_TabPageProjectConfig.UseVisualStyleBackColor = true;
            //
            // m_ProjectConfig
            //
            this.m_ProjectConfig.BackColor = System.Drawing.SystemColors.Window;
            this.m_ProjectConfig.DataSource1 = null;
            this.m_ProjectConfig.DataSource2 = null;
            resources.ApplyResources(this.m_ProjectConfig, "m_ProjectConfig");
            this.m_ProjectConfig.Name = "m_ProjectConfig";
            this.m_ProjectConfig.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.m_ProjectConfig.Size = new System.Drawing.Size(920, 355);
            this.m_TooltipController.SetSuperTip(this.m_ProjectConfig, null);
            this.m_ProjectConfig.ConfigurationChanged += new System.EventHandler<ZalriLio.SQLToolsUI.ProjectConfiguration.ConfigurationChangedEventArgs>(this.EventHandler_ProjectConfiguration_ConfigurationChanged);
            //
            // m_TabPageMapping
            //
            this.m_TabPageMapping.BackColor = System.Drawing.SystemColors.Window;
            this.m_TabPageMapping.Controls.Add(this.m_OwnerMappingControl);
            resources.ApplyResources(this.m_TabPageMapping, "m_TabPageMapping");
            this.m_TabPageMapping.Name = "m_TabPageMapping";
            this.m_TooltipController.SetSuperTip(this.m_TabPageMapping, null);
            this.m_TabPageMapping.UseVisualStyleBackColor = true;
            //
            // m_OwnerMappingControl
            //
            resources.ApplyResources(this.m_OwnerMappingControl, "m_OwnerMappingControl");
            this.m_OwnerMappingControl.Name = "m_OwnerMappingControl";
            this.m_OwnerMappingControl.Size = new System.Drawing.Size(920, 496);
            this.m_TooltipController.SetSuperTip(this.m_OwnerMappingControl, null);
            //
            // m_TabPageOptions
            //
            this.m_TabPageOptions.BackColor = System.Drawing.SystemColors.Window;
            this.m_TabPageOptions.Controls.Add(this.m_OptionPanel);
            resources.ApplyResources(this.m_TabPageOptions, "m_TabPageOptions");
            this.m_TabPageOptions.Name = "m_TabPageOptions";
            this.m_TooltipController.SetSuperTip(this.m_TabPageOptions, null);
            this.m_TabPageOptions.UseVisualStyleBackColor = true;
            //
            // m_OptionPanel
            //
            this.m_OptionPanel.ConfigureFor(this.m_OptionController);
            resources.ApplyResources(this.m_OptionPanel, "m_OptionPanel");
            this.m_OptionPanel.SetFilterPhrase(null);
            this.m_OptionPanel.Name = "m_OptionPanel";
            this.m_OptionPanel.Size = new System.Drawing.Size(900, 476);
            this.m_TooltipController.SetSuperTip(this.m_OptionPanel, null);
            //
            // m_OptionController
            //
            this.m_OptionController.DefaultsInLocalMachine = false;
            this.m_OptionController.DefaultsRegistryKey = null;
            this.m_OptionController.DefaultsRegistryValue = "DefaultOptions";
            this.m_OptionController.FilterPhrase = null;
            this.m_OptionController.Options = null;
            this.m_OptionController.StandardDefaults = null;
            //
            // m_TooltipController
            //
            this.m_TooltipController.AutoPopDelay = 150000;
            //
            // ProjectConfigurationForm
            //
            this.AcceptButton = this.m_btnCompareNow;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.m_btnCancel;
            this.Controls.Add(this.m_PanelTabs);
            this.Controls.Add(this.m_PanelControls);
            this.DoubleBuffered = true;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(946, 599);
            this.Name = "ProjectConfigurationForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.m_TooltipController.SetSuperTip(this, null);
            this.Closed += new System.EventHandler(this.ProjectConfigurationForm_Closed);
            this.Activated += new System.EventHandler(this.ProjectConfigurationForm_Activated);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ProjectConfigurationForm_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.m_PanelControls)).EndInit();
            this.m_PanelControls.ResumeLayout(false);
            this.m_PanelControls.PerformLayout();
            this.m_FastDeployPanel.ResumeLayout(false);
            this.m_FastDeployPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_FastDeployRosette)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkEditEnableFastDeploy.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PanelLines)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PanelTabs)).EndInit();
            this.m_PanelTabs.ResumeLayout(false);
            this.m_TabPageProjectConfig.ResumeLayout(false);
            this.m_TabPageMapping.ResumeLayout(false);
            this.m_TabPageOptions.ResumeLayout(false);
            this.ResumeLayout(false);
        }

		#endregion
	}
}
