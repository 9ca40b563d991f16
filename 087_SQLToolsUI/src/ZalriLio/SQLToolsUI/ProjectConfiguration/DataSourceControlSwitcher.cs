/*
 * Lets the user pick between a source-control panel and a scripts-folder panel with two radio
 * buttons. Both panels are created once in the constructor, and the source-control panel is
 * swapped for a "not installed" variant when no matching entry is found in the machine's uninstall
 * registry. GetNewDataSource, PopulateFrom and IsValid are forwarded to whichever panel matches
 * the checked radio button. Each panel's ConfigurationChanged is re-raised by this control. While
 * this control is visible only the current panel is shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.Shared.SQL;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
	public class DataSourceControlSwitcher : DataSourceBase
	{
		#region designer

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_lblHeader = new System.Windows.Forms.Label();
            this.m_sourceControl = new System.Windows.Forms.RadioButton();
            this.m_scriptFolder = new System.Windows.Forms.RadioButton();
            this.m_initialiseDividerForScriptReport = new LineDivider();
            this.SuspendLayout();
            // 
            // m_lblHeader
            // 
            this.m_lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_lblHeader.Font = new System.Drawing.Font("Tahoma", 21.75F, System.Drawing.FontStyle.Bold);
            this.m_lblHeader.Location = new System.Drawing.Point(0, 0);
            this.m_lblHeader.Name = "m_lblHeader";
            this.m_lblHeader.Size = new System.Drawing.Size(470, 42);
            this.m_lblHeader.TabIndex = 3;
            this.m_lblHeader.Text = "Source Control";
            // 
            // m_sourceControl
            // 
            this.m_sourceControl.AutoSize = true;
            this.m_sourceControl.Location = new System.Drawing.Point(19, 45);
            this.m_sourceControl.Name = "m_SourceControlRadio";
            this.m_sourceControl.Size = new System.Drawing.Size(149, 17);
            this.m_sourceControl.TabIndex = 4;
            this.m_sourceControl.Text = "Direct from source control";
            this.m_sourceControl.UseVisualStyleBackColor = true;
            this.m_sourceControl.CheckedChanged += new System.EventHandler(this.SourceControlCheckedChange);
            // 
            // m_scriptFolder
            // 
            this.m_scriptFolder.AutoSize = true;
            this.m_scriptFolder.Checked = true;
            this.m_scriptFolder.Location = new System.Drawing.Point(19, 68);
            this.m_scriptFolder.Name = "m_ScriptFolderRadio";
            this.m_scriptFolder.Size = new System.Drawing.Size(88, 17);
            this.m_scriptFolder.TabIndex = 5;
            this.m_scriptFolder.TabStop = true;
            this.m_scriptFolder.Text = "Scripts folder";
            this.m_scriptFolder.UseVisualStyleBackColor = true;
            this.m_scriptFolder.CheckedChanged += new System.EventHandler(this.ScriptFolderCheckedChange);
            // 
            // m_initialiseDividerForScriptReport
            // 
            this.m_initialiseDividerForScriptReport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_initialiseDividerForScriptReport.Enabled = false;
            this.m_initialiseDividerForScriptReport.ShadowColor = System.Drawing.SystemColors.ControlDark;
            this.m_initialiseDividerForScriptReport.Location = new System.Drawing.Point(0, 97);
            this.m_initialiseDividerForScriptReport.Margin = new System.Windows.Forms.Padding(0);
            this.m_initialiseDividerForScriptReport.Name = "lineDivider1";
            this.m_initialiseDividerForScriptReport.Size = new System.Drawing.Size(470, 13);
            this.m_initialiseDividerForScriptReport.TabIndex = 6;
            this.m_initialiseDividerForScriptReport.TabStop = false;
            this.m_initialiseDividerForScriptReport.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(70)))), ((int)(((byte)(213)))));
            this.m_initialiseDividerForScriptReport.Vertical = false;
            // 
            // DataSourceControlSwitcher
            // 
            this.Controls.Add(this.m_initialiseDividerForScriptReport);
            this.Controls.Add(this.m_scriptFolder);
            this.Controls.Add(this.m_sourceControl);
            this.Controls.Add(this.m_lblHeader);
            this.Name = "DataSourceControlSwitcher";
            this.Size = new System.Drawing.Size(470, 341);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        protected System.Windows.Forms.Label m_lblHeader;
        private System.Windows.Forms.RadioButton m_sourceControl; 
        private DataSourceBase m_sourceControlPanel;
        private DataSourceBase m_scriptFolderPanel;
        private System.Windows.Forms.RadioButton m_scriptFolder;
        private LineDivider m_initialiseDividerForScriptReport;

        #region constructeurs

        /// <summary>
        /// InitializeComponent has to run first, because the panels are sized from the client area
        /// it sets (470x341).
        /// </summary>
        public DataSourceControlSwitcher()
        {
            InitializeComponent();
            // The registry is scanned only here, so software installed later is noticed only by a
            // new instance.
            InitialiseSourceControlPanel(isSourceControlInstalled());
            // Both panels share one handler, so an event from the hidden panel is also forwarded.
            m_sourceControlPanel.ConfigurationChanged += SourceControlPanelConfigurationChanged;
            m_scriptFolderPanel.ConfigurationChanged += SourceControlPanelConfigurationChanged;

            m_lblHeader.ForeColor = ApplicationConfiguration.Colors.LightGrayTextColor;
        }

        private bool isSourceControlInstalled()
        {        
            // A missing uninstall key means nothing is installed, so the method returns false.
            using (RegistryKey uninstallKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
            {
                if (uninstallKey == null)
                    return false;
                // Each subkey is opened and checked in turn, and the loop stops at the first
                // match.
                foreach (string subKeyName  in uninstallKey.GetSubKeyNames())
                {
                    using (RegistryKey subKey = uninstallKey.OpenSubKey(subKeyName))
                    {
                        if (IsSQLSourceControl(subKey))
                            return true;
                    }

                }
            }
            return false;
        }

        private bool IsSQLSourceControl(RegistryKey key)
        {
            if (key == null)
            {
                return false;
            }
            string displayName = key.GetValue("DisplayName") as string;
            // The DisplayName prefix check is case-sensitive, so "SQL Source Control 3" matches
            // but "sql source control" does not. A missing or non-string value becomes null and
            // gives false.
            bool result = displayName != null && displayName.StartsWith("SQL Source Control");
            return result;
        }

        private void SourceControlPanelConfigurationChanged(object sender, ConfigurationChangedEventArgs e)
        {
            // Passes the child's refresh flag through unchanged.
            OnConfigurationChanged(e.RefreshMappings);
        }


        #endregion

        #region attribut

        public override bool DataSource1
        {
            set
            {
                // For example, true aligns the header to the top left and false to the top right.
                m_lblHeader.TextAlign = value ? ContentAlignment.TopLeft : ContentAlignment.TopRight;
            }
        }

		#endregion

        #region methodes

        /// <summary>
        /// The scripts panel is always DataSourceScript, and only the source-control panel depends
        /// on the installation check.
        /// </summary>
        private void InitialiseSourceControlPanel(bool isSourceControlInstalled)
        {
            m_scriptFolderPanel = new DataSourceScript();
            if (isSourceControlInstalled)
            {
                m_sourceControlPanel = new DataSourceSourceControl();
            }
            else
            {
                m_sourceControlPanel = new DataSourceSourceControlNotInstalled();
            }
            m_sourceControlPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
            m_sourceControlPanel.HeaderVisible = true;
            m_sourceControlPanel.Location = new System.Drawing.Point(0, 92);
            m_sourceControlPanel.Name = "m_SourceControlPanel";
            m_sourceControlPanel.Persistent = true;
            m_sourceControlPanel.ShowSourceControl = false;
            // The client size minus the location offset is 470x341 minus (0,92), or 470x249.
            // Anchoring on all four sides keeps the panel filling the area below the radio
            // buttons.
            m_sourceControlPanel.Size = this.ClientRectangle.Size - (System.Drawing.Size)m_sourceControlPanel.Location;
            m_sourceControlPanel.TabIndex = 6;
            // Both panels start hidden, and OnVisibleChanged or a radio change decides which one
            // appears.
            m_sourceControlPanel.Visible = false;

            m_scriptFolderPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
            m_scriptFolderPanel.HeaderVisible = false;
            m_scriptFolderPanel.Location = new System.Drawing.Point(0, 92);
            m_scriptFolderPanel.Name = "m_ScriptFolderPanel";
            m_scriptFolderPanel.Persistent = true;
            m_scriptFolderPanel.ShowSourceControl = false;
            m_scriptFolderPanel.Size = this.ClientRectangle.Size - (System.Drawing.Size)m_sourceControlPanel.Location;
            m_scriptFolderPanel.TabIndex = 7;
            m_scriptFolderPanel.Visible = false;

            Controls.Add(m_scriptFolderPanel);
            Controls.Add(m_sourceControlPanel);
        }

        /// <summary>
        /// The scripts-folder panel is the default, because its radio button starts checked.
        /// </summary>
        private DataSourceBase getCurrentPanel()
        {
            if (m_sourceControl.Checked)
            {
                return m_sourceControlPanel;
            }
            else
            {
                return m_scriptFolderPanel;
            }
        }

        public override IDataSource GetNewDataSource()
        {
            return getCurrentPanel().GetNewDataSource();
        }

        /// <summary>
        /// DataSource1 is set before anything else so the header alignment matches. Checking one
        /// radio button unchecks the other, and both CheckedChanged handlers fire: they swap panel
        /// visibility and raise ConfigurationChanged before the panel is populated. A source of any
        /// other type leaves the current selection unchanged and is still passed to that panel.
        /// </summary>
        public override void PopulateFrom(IDataSource source, bool dataSource1)
        {
            DataSource1 = dataSource1;
            if (source is SourceControlDataSource)
            {
                m_sourceControl.Checked = true;
            }
            if (source is FolderDataSource)
            {
                m_scriptFolder.Checked = true;
            }
            getCurrentPanel().PopulateFrom(source, dataSource1);
        }

        public override bool IsValid
        {
            get { return getCurrentPanel().IsValid; }
        }

        #endregion

        /// <summary>
        /// Runs on both check and uncheck. It always syncs the panel's visibility, but raises the
        /// event only when the button becomes checked.
        /// </summary>
        private void SourceControlCheckedChange(object sender, EventArgs e)
        {
            var radioButton = sender as RadioButton;
            if (radioButton != null)
            {
                m_sourceControlPanel.Visible = radioButton.Checked;
                if (radioButton.Checked) OnConfigurationChanged(true);
            }
        }

        private void ScriptFolderCheckedChange(object sender, EventArgs e)
        {
            RadioButton radioButton = sender as RadioButton;
            if (radioButton != null)
            {
                m_scriptFolderPanel.Visible = radioButton.Checked;
                if (radioButton.Checked) OnConfigurationChanged(true);
            }
        }

        /// <summary>
        /// Hiding this control hides both panels, and showing it restores only the panel for the
        /// checked radio button.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible)
            {
                m_sourceControlPanel.Visible = false;
                m_scriptFolderPanel.Visible = false;
            }
            else
            {
                getCurrentPanel().Visible = true;
            }
        }
	}
}
