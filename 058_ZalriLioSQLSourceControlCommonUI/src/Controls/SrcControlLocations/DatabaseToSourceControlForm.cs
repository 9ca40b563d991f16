/*
 * Shows a dialog that links a database to a source-control location and development model. The
 * constructor builds location controls for the selected system, hosts them in a
 * SourceControlLocationControl and lists them in the navigation chooser. The chooser's
 * NavigationChanged event feeds both that control and this form. After each navigation change, and
 * once at startup, the form re-reads the control's AllowedDevelopmentModel and Linkable to set up
 * the model selector and the Link button. Clicking Link passes the chosen locations and model to
 * the view controller as an IDatabaseLinkingService, and the form closes only when that call
 * succeeds.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid;
using ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI;
using ZalriLio.SQLSourceControl.CommonUI.Interfaces;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.Vcs.Common.Resources;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    [SuppressMessage("ReSharper", "LocalizableElement")]
    internal class DatabaseToSourceControlForm : Form
    {
        private readonly IViewController m_ViewController;
        private readonly IDatabaseConnection m_DatabaseConnection;
        private readonly SourceControlLocationControl m_LocationControl;
        private System.ComponentModel.IContainer components;
        private Button m_LinkButton;
        private Button m_CancelButton;
        private DatabaseContextNameLabel m_DatabaseContextNameLabel;
        private DevelopmentModelSelectionControl m_DevelopmentModelControl;
        private Panel m_ContentPanel;
        private GroupBox m_HorizontalLine;
        private SyncWizardNavPanel m_Chooser;
        private Panel m_ButtonsPanel;
        private Panel m_MainContentPanel;

        /// <summary>
        /// InitializeComponent must run first because it creates every designer field used below,
        /// and m_LocationControl must exist before its handler is subscribed. The view controller
        /// must also implement IDatabaseLinkingService, because DoTask casts to it.
        /// </summary>
        internal DatabaseToSourceControlForm(IViewController viewController, IDatabaseConnection databaseConnection, IUIOptions uiOptions, SrcCSystem selectedVcsSystem)
        {
            m_ViewController = viewController;
            m_DatabaseConnection = databaseConnection;
            InitializeComponent();

            m_DatabaseContextNameLabel.Initialize(m_ViewController, uiOptions);
            m_DevelopmentModelControl.Initialize(uiOptions);

            var srcLocationControls = GetSourceLocationControls(uiOptions, databaseConnection, selectedVcsSystem);
            m_LocationControl = CreateSourceControlLocationControl(srcLocationControls);
            m_Chooser.InitializeNavigation(srcLocationControls, UiStrings.DatabaseToSourceControlHeaderLabelText);
            // Multicast handlers run in subscription order, so the location control reacts to a
            // navigation change before OnNavigationChanged reads its updated state.
            m_Chooser.NavigationChanged += m_LocationControl.OnChooserNavigationChanged;
            m_Chooser.NavigationChanged += OnNavigationChanged;
            SelectSourceLocationControl(srcLocationControls, selectedVcsSystem);

            Text = UiStrings.AddOrLinkDatabaseToSourceControlCaption;

            m_LinkButton.Text = UiStrings.AddOrLinkDatabaseToSourceControlAddButtonText;
            m_CancelButton.Text = UiStrings.AddOrLinkDatabaseToSourceControlCancelButtonText;

            // Refreshes explicitly, so the initial state is correct whether or not the selection
            // above raised NavigationChanged.
            UpdateDevelopmentModelVisibility();
            UpdateLinkButtonEnabled();
        }

        private ISrcLocationControl[] GetSourceLocationControls(IUIOptions uiOptions, IDatabaseConnection databaseConnection, SrcCSystem selectedVcsSystem)
        {
            // Working folders get their own location set; other systems get the SQL source control
            // set, with a null database name when there is no connection.
            if (selectedVcsSystem == SrcCSystem.WorkingFolder)
                return LocationControlsFactory.ForWorkingFolder();
            return LocationControlsFactory.ForSqlSourceControl(uiOptions, databaseConnection?.DatabaseName);
        }

        private void SelectSourceLocationControl(ISrcLocationControl[] srcLocationControls, SrcCSystem selectedSourceControlSystem)
        {
            // Index 0 is the fallback when no control matches; the first match wins, so if the
            // requested system belongs to the third control the index becomes 2.
            m_Chooser.SelectedIndex = 0;
            var selectedSourceControl = srcLocationControls.FirstOrDefault(x => x.SourceControlSystem == selectedSourceControlSystem);
            if (selectedSourceControl != null)
                m_Chooser.SelectedIndex = Array.IndexOf(srcLocationControls, selectedSourceControl);
        }

        private SourceControlLocationControl CreateSourceControlLocationControl(ISrcLocationControl[] srcLocationControls)
        {
            var locationControl = new SourceControlLocationControl
            {
                Location = new System.Drawing.Point(0, 0),
                Dock = DockStyle.Fill
            };

            // Fills the main content panel, above the development model selector.
            m_MainContentPanel.Controls.Add(locationControl);

            locationControl.AddControls(srcLocationControls);
            locationControl.Select();
            locationControl.LinkableChangedEvent += (sender, e) => { UpdateLinkButtonEnabled(); };

            return locationControl;
        }

        private void OnLinkButtonClicked(object sender, EventArgs e)
        {
            Reporter.Do(() =>
            {
                // If no valid locations are chosen, the dialog stays open.
                if (!m_LocationControl.TryGetChosenSrcCLocations(out var locations))
                    return;

                // GetDevelopmentModel also stores the choice as the preferred model in the UI
                // options before linking is attempted.
                var devModel = m_DevelopmentModelControl.GetDevelopmentModel();
                if (DoTask(locations, devModel))
                    Close();
            });
        }

        private bool DoTask(ISrcCLocations locations, DevelopmentModel devModel)
        {
            var details = new DatabaseLinkingDetails(m_DatabaseConnection, locations, devModel, SourceControlStrings.AddDatabaseToSourceControlLogMessage);
            return ((IDatabaseLinkingService)m_ViewController).LinkDatabaseToSourceControl(details);
        }

        private void OnNavigationChanged(object sender, SrcLocationControlChangedEvent e)
        {
            UpdateDevelopmentModelVisibility();
            UpdateLinkButtonEnabled();
        }

        private void UpdateDevelopmentModelVisibility()
        {
            m_DevelopmentModelControl.SetDevelopmentModel(m_LocationControl.AllowedDevelopmentModel);
        }

        private void UpdateLinkButtonEnabled()
        {
            m_LinkButton.Enabled = m_LocationControl.Linkable;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docked controls are laid out in reverse order of adding. The buttons panel and the
        /// one-pixel line take the bottom, the chooser the left 225 pixels, the name label the top
        /// of the rest, and the content panel the remainder. Enter clicks Link and Escape clicks
        /// Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(DatabaseToSourceControlForm));
            this.m_LinkButton = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_ContentPanel = new System.Windows.Forms.Panel();
            this.m_MainContentPanel = new System.Windows.Forms.Panel();
            this.m_HorizontalLine = new System.Windows.Forms.GroupBox();
            this.m_ButtonsPanel = new System.Windows.Forms.Panel();
            this.m_DevelopmentModelControl = new ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations.DevelopmentModelSelectionControl();
            this.m_DatabaseContextNameLabel = new ZalriLio.SQLSourceControl.CommonUI.Controls.DatabaseContextNameLabel();
            this.m_Chooser = new ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI.SyncWizardNavPanel();
            this.m_ContentPanel.SuspendLayout();
            this.m_ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_LinkButton
            // 
            this.m_LinkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LinkButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_LinkButton.Location = new System.Drawing.Point(701, 5);
            this.m_LinkButton.Name = "m_LinkButton";
            this.m_LinkButton.Size = new System.Drawing.Size(87, 27);
            this.m_LinkButton.TabIndex = 2;
            this.m_LinkButton.Text = "Link";
            this.m_LinkButton.UseVisualStyleBackColor = true;
            this.m_LinkButton.Click += new System.EventHandler(this.OnLinkButtonClicked);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Location = new System.Drawing.Point(794, 5);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(87, 27);
            this.m_CancelButton.TabIndex = 3;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            // 
            // m_ContentPanel
            // 
            this.m_ContentPanel.BackColor = System.Drawing.Color.White;
            this.m_ContentPanel.Controls.Add(this.m_MainContentPanel);
            this.m_ContentPanel.Controls.Add(this.m_DevelopmentModelControl);
            this.m_ContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ContentPanel.Location = new System.Drawing.Point(225, 32);
            this.m_ContentPanel.Name = "m_ContentPanel";
            this.m_ContentPanel.Size = new System.Drawing.Size(659, 354);
            this.m_ContentPanel.TabIndex = 24;
            // 
            // m_MainContentPanel
            // 
            this.m_MainContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_MainContentPanel.Location = new System.Drawing.Point(0, 0);
            this.m_MainContentPanel.Name = "m_MainContentPanel";
            this.m_MainContentPanel.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.m_MainContentPanel.Size = new System.Drawing.Size(659, 215);
            this.m_MainContentPanel.TabIndex = 24;
            // 
            // m_HorizontalLine
            // 
            this.m_HorizontalLine.BackColor = System.Drawing.Color.Black;
            this.m_HorizontalLine.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_HorizontalLine.Location = new System.Drawing.Point(0, 386);
            this.m_HorizontalLine.Name = "m_HorizontalLine";
            this.m_HorizontalLine.Size = new System.Drawing.Size(884, 1);
            this.m_HorizontalLine.TabIndex = 25;
            this.m_HorizontalLine.TabStop = false;
            // 
            // m_ButtonsPanel
            // 
            this.m_ButtonsPanel.Controls.Add(this.m_LinkButton);
            this.m_ButtonsPanel.Controls.Add(this.m_CancelButton);
            this.m_ButtonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_ButtonsPanel.Location = new System.Drawing.Point(0, 387);
            this.m_ButtonsPanel.Name = "m_ButtonsPanel";
            this.m_ButtonsPanel.Size = new System.Drawing.Size(884, 38);
            this.m_ButtonsPanel.TabIndex = 26;
            // 
            // m_DevelopmentModelControl
            // 
            this.m_DevelopmentModelControl.AutoSize = true;
            this.m_DevelopmentModelControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_DevelopmentModelControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DevelopmentModelControl.Location = new System.Drawing.Point(0, 215);
            this.m_DevelopmentModelControl.Name = "m_DevelopmentModelControl";
            this.m_DevelopmentModelControl.Padding = new System.Windows.Forms.Padding(20, 0, 0, 10);
            this.m_DevelopmentModelControl.Size = new System.Drawing.Size(659, 139);
            this.m_DevelopmentModelControl.TabIndex = 23;
            // 
            // m_DatabaseContextNameLabel
            // 
            this.m_DatabaseContextNameLabel.BackColor = System.Drawing.Color.White;
            this.m_DatabaseContextNameLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_DatabaseContextNameLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DatabaseContextNameLabel.ForeColor = System.Drawing.Color.Silver;
            this.m_DatabaseContextNameLabel.Location = new System.Drawing.Point(225, 0);
            this.m_DatabaseContextNameLabel.MinimumSize = new System.Drawing.Size(350, 32);
            this.m_DatabaseContextNameLabel.Name = "m_DatabaseContextNameLabel";
            this.m_DatabaseContextNameLabel.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.m_DatabaseContextNameLabel.Size = new System.Drawing.Size(659, 32);
            this.m_DatabaseContextNameLabel.TabIndex = 0;
            // 
            // m_Chooser
            // 
            this.m_Chooser.BackColor = System.Drawing.SystemColors.Window;
            this.m_Chooser.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_Chooser.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Chooser.Location = new System.Drawing.Point(0, 0);
            this.m_Chooser.Margin = new System.Windows.Forms.Padding(0);
            this.m_Chooser.Name = "m_Chooser";
            this.m_Chooser.Size = new System.Drawing.Size(225, 386);
            this.m_Chooser.TabIndex = 25;
            // 
            // DatabaseToSourceControlForm
            // 
            this.AcceptButton = this.m_LinkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(884, 425);
            this.Controls.Add(this.m_ContentPanel);
            this.Controls.Add(this.m_DatabaseContextNameLabel);
            this.Controls.Add(this.m_Chooser);
            this.Controls.Add(this.m_HorizontalLine);
            this.Controls.Add(this.m_ButtonsPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DatabaseToSourceControlForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.m_ContentPanel.ResumeLayout(false);
            this.m_ContentPanel.PerformLayout();
            this.m_ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
