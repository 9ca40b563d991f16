/*
 * Dialog in which the user picks a source control location for a database from Compare. The
 * constructor builds one array of location renderers and gives it to both the navigation chooser
 * and the location control, then preselects the file-system entry. On accept, the chosen
 * location's remote connection is verified. Only a successful check sets Locations and closes the
 * dialog with OK. Every other outcome leaves Locations null and the dialog open.
 */
using Ninject;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI;
using ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations;
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.Vcs.Common.Common;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.CompareInterface
{
    internal class DatabaseToSourceControlForCompareForm : BaseFormWithButtons
    {
        /// <summary>
        /// Result read by the caller after the dialog closes. It is non-null only after an accept
        /// that passed verification.
        /// </summary>
        private ISrcCLocations m_Locations;
        private readonly SourceControlLocationControl m_LocationControl;

        private System.ComponentModel.IContainer components;
        private Button m_AcceptButton;
        private Button m_CancelButton;
        private SyncWizardNavPanel m_Chooser;
        private Panel m_MainContentPanel;

        internal ISrcCLocations Locations
        {
            get => m_Locations;
            set => m_Locations = value;
        }

        /// <summary>
        /// InitializeComponent must run first, because the location control is added to
        /// m_MainContentPanel, which it creates.
        /// </summary>
        internal DatabaseToSourceControlForCompareForm() : base(ServiceLocator.Get<UIOptions>())
        {
            InitializeComponent();
            // The same array feeds the chooser and the location control, so a chooser index and an
            // array index name the same renderer.
            var renderer = LocationControlsFactory.ForCompare(ServiceLocator.Get<UIOptions>());
            m_LocationControl = CreateSourceControlLocationControl(renderer);
            m_Chooser.InitializeNavigation(renderer, UiStrings.DatabaseToSourceControlHeaderLabelText);
            // The location control is subscribed before OnNavigationChanged, which then reads its
            // Linkable value to set the Add button.
            m_Chooser.NavigationChanged += m_LocationControl.OnChooserNavigationChanged;
            m_Chooser.NavigationChanged += OnNavigationChanged;
            SelectSourceLocationControl(renderer, SrcCSystem.File);
            Text = UiStrings.AddOrLinkDatabaseToSourceControlCaption;
            m_AcceptButton.Text = UiStrings.AddOrLinkDatabaseToSourceControlAddButtonText;
            m_CancelButton.Text = UiStrings.AddOrLinkDatabaseToSourceControlCancelButtonText;
        }

        /// <summary>
        /// Index 0 is set first as the fallback. If no renderer matches the requested system, for
        /// example when File is absent, the chooser stays on the first entry.
        /// </summary>
        private void SelectSourceLocationControl(ISrcLocationControl[] srcLocationControls,
            SrcCSystem selectedSourceControlSystem)
        {
            m_Chooser.SelectedIndex = 0;
            var selectedControl = srcLocationControls.FirstOrDefault(x => x.SourceControlSystem == selectedSourceControlSystem);
            if (selectedControl != null)
                m_Chooser.SelectedIndex = Array.IndexOf(srcLocationControls, selectedControl);
        }

        private SourceControlLocationControl CreateSourceControlLocationControl(ISrcLocationControl[] srcLocationControls)
        {
            var locationControl = new SourceControlLocationControl { Location = new System.Drawing.Point(0, 0), Dock = DockStyle.Fill };
            m_MainContentPanel.Controls.Add(locationControl);
            locationControl.AddControls(srcLocationControls);
            locationControl.Select();
            // The handler reads the m_LocationControl field rather than the local variable, so it
            // relies on the constructor having assigned that field before the event fires.
            locationControl.LinkableChangedEvent += (sender, e) =>
            {
                m_AcceptButton.Enabled = m_LocationControl.Linkable;
            };
            return locationControl;
        }

        /// <summary>
        /// Runs inside ErrorDialog.Reporter. The accept button has no DialogResult, so the dialog
        /// stays open unless a verified location sets OK below.
        /// </summary>
        private void AcceptButton_Click(object sender, EventArgs e)
        {
            ErrorDialog.Reporter.Do(() =>
            {
                // No complete location was chosen, so Locations is cleared and nothing closes.
                if (!m_LocationControl.TryGetChosenSrcCLocations(out var locations))
                {
                    Locations = null;
                    return;
                }

                // The remote operations object is disposed whether verification succeeds, fails or
                // throws.
                using (var remoteVcsOperations = locations.ScriptFolderLocation.GetRemoteVcsOperations())
                {
                    try
                    {
                        var checkCanCreateFromRemote = new CheckCanCreateFromRemote(
                            new ProjectFileUtils(new FileSystem(), new ZalriLio.SQLSourceControl.Engine.Utils.IO.DirectoryHandler(), new PathRelativizer())
                        );
                        // Verification runs with a silent status, so no progress is shown while it
                        // runs.
                        if (remoteVcsOperations.VerifyConnection(new SilentCancellableOperationStatus(), checkCanCreateFromRemote))
                        {
                            Locations = locations;
                            DialogResult = DialogResult.OK;
                            return;
                        }

                        // Verification returned false. A message is shown and the code falls
                        // through to clear Locations.
                        MessageBox.Show(UiStrings.DatabaseToSourceControlForCompareFormNoZalriLioSscMessage, UiStrings.DatabaseToSourceControlForCompareFormErrorTitle);
                    }
                    catch (Exception exception)
                    {
                        // Errors from connecting or checking appear as a message box instead of
                        // reaching ErrorDialog.Reporter.
                        MessageBox.Show(exception.Message, UiStrings.DatabaseToSourceControlForCompareFormErrorTitle);
                    }
                }

                // Reached after a failed check or a caught exception, so Locations never keeps a
                // stale value.
                Locations = null;
            });
        }

        private void OnNavigationChanged(object sender, SrcLocationControlChangedEvent e)
        {
            m_AcceptButton.Enabled = m_LocationControl.Linkable;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. m_ButtonPanel comes from the base form. Each SetChildIndex(..., 0)
        /// moves a control to the front, so the button panel, set last, ends up on top.
        /// </summary>
        private void InitializeComponent()
        {
            m_AcceptButton = new Button();
            m_CancelButton = new Button();
            m_Chooser = new SyncWizardNavPanel();
            m_MainContentPanel = new Panel();
            m_ButtonPanel.SuspendLayout();
            SuspendLayout();
            // 
            // m_ButtonPanel
            // 
            m_ButtonPanel.Controls.Add(m_CancelButton);
            m_ButtonPanel.Controls.Add(m_AcceptButton);
            m_ButtonPanel.Location = new Point(0, 310);
            m_ButtonPanel.Size = new Size(894, 37);
            // 
            // m_AcceptButton
            // 
            m_AcceptButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_AcceptButton.FlatStyle = FlatStyle.System;
            m_AcceptButton.Location = new Point(726, 7);
            m_AcceptButton.Name = "m_AcceptButton";
            m_AcceptButton.Size = new Size(75, 23);
            m_AcceptButton.TabIndex = 2;
            m_AcceptButton.UseVisualStyleBackColor = true;
            m_AcceptButton.Click += AcceptButton_Click;
            // 
            // m_CancelButton
            // 
            m_CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_CancelButton.DialogResult = DialogResult.Cancel;
            m_CancelButton.Location = new Point(807, 7);
            m_CancelButton.Name = "m_CancelButton";
            m_CancelButton.Size = new Size(75, 23);
            m_CancelButton.TabIndex = 3;
            m_CancelButton.UseVisualStyleBackColor = true;
            // 
            // m_Chooser
            // 
            m_Chooser.BackColor = SystemColors.Window;
            m_Chooser.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_Chooser.Location = new Point(9, 0);
            m_Chooser.Margin = new Padding(0);
            m_Chooser.Name = "m_Chooser";
            m_Chooser.Size = new Size(225, 329);
            m_Chooser.TabIndex = 19;
            // 
            // m_MainContentPanel
            // 
            m_MainContentPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_MainContentPanel.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_MainContentPanel.Location = new Point(263, 45);
            m_MainContentPanel.Name = "m_SourceControlLocation";
            m_MainContentPanel.Size = new Size(590, 210);
            m_MainContentPanel.TabIndex = 20;
            // 
            // DatabaseToSourceControlForCompareForm
            // 
            AcceptButton = m_AcceptButton;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = m_CancelButton;
            ClientSize = new Size(894, 347);
            Controls.Add(m_Chooser);
            Controls.Add(m_MainContentPanel);
            Name = "DatabaseToSourceControlForCompareForm";
            Controls.SetChildIndex(m_MainContentPanel, 0);
            Controls.SetChildIndex(m_Chooser, 0);
            Controls.SetChildIndex(m_ButtonPanel, 0);
            m_ButtonPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
