/*
 * Shows the current database context on the left and the current branch name with an icon on the
 * right. The branch part starts empty and hidden, and it is refreshed whenever a database link
 * state or database context change event arrives. Initialize supplies the branch name provider and
 * passes the view controller and options on to the embedded database name label. A branch lookup
 * that fails for any reason, including being called before Initialize while the provider is still
 * null, is shown as no branch rather than as an error.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    /// <summary>
    /// Shows the database in the Context of the Version Control Pane,
    /// and the branch name of the database under source control.
    ///
    /// It is designed to fit within the Context view,
    /// so it can be anchored to a header bar at the top.
    /// </summary>
    internal class DatabaseAndBranchNameControl
        : UserControl, IListener<DatabaseLinkStateChangedEvent>, IListener<DatabaseContextChangedEvent>, IRequireInitialization
    {
        /// <summary>
        /// Runs the branch refresh in UpdateBranchDetails.
        /// </summary>
        private readonly IBackgroundErrorReporter m_BackgroundErrorReporter;
        /// <summary>
        /// Stays null until Initialize is called.
        /// </summary>
        private CurrentBranchNameProvider m_CurrentBranchNameProvider;

        private System.ComponentModel.IContainer components;
        private Label m_BranchLabel;
        private DatabaseContextNameLabel m_DatabaseContextNameLabel;
        private PictureBox m_BranchIcon;
        private ToolTip m_ToolTip;

        /// <summary>
        /// Lets the control be created without arguments; the error reporter comes from
        /// ServiceLocator instead.
        /// </summary>
        public DatabaseAndBranchNameControl()
            : this(ServiceLocator.Get<IBackgroundErrorReporter>())
        {
        }

        public DatabaseAndBranchNameControl(IBackgroundErrorReporter backgroundErrorReporter)
        {
            m_BackgroundErrorReporter = backgroundErrorReporter;
            InitializeComponent();

            // Must run after InitializeComponent, because it replaces the resource image that the
            // designer code sets.
            m_BranchIcon.Image = (Image)UiArtwork.branch;
            // An empty name hides the label and icon and clears the "[branch name]" placeholder
            // text.
            UpdateBranchDetails(string.Empty);
        }

        /// <summary>
        /// This method initializes the control,
        /// establishing dependencies that may not exist
        /// at the time the object was constructed
        /// (when it is passed into the SSMS layout model).
        /// </summary>
        /// <param name="currentBranchNameProvider">Provides access to the current branch name </param>
        public void Initialize(CurrentBranchNameProvider currentBranchNameProvider, IDatabaseViewController viewController, IUIOptions uiOptions)
        {
            // Only the provider is checked; the view controller and options go to the label
            // unchecked.
            if (currentBranchNameProvider == null)
                throw new ArgumentNullException(nameof(currentBranchNameProvider));

            m_CurrentBranchNameProvider = currentBranchNameProvider;
            // The label binds straight away, so it reads the view controller and options during
            // this call.
            m_DatabaseContextNameLabel.Initialize(viewController, uiOptions);
        }

        /// <summary>
        /// on DatabaseLinkState change detect the name of the branch on the database git
        /// </summary>
        public void OnNext(DatabaseLinkStateChangedEvent message)
        {
            UpdateBranchDetails();
        }

        /// <summary>
        /// on a context change,
        /// detect the name of the current branch
        /// </summary>
        public void OnNext(DatabaseContextChangedEvent message)
        {
            UpdateBranchDetails();
        }

        /// <summary>
        /// Reads the branch name and applies it to the label, icon and tooltips.
        /// </summary>
        internal void UpdateBranchDetails()
        {
            m_BackgroundErrorReporter.DoWithObviousExceptionsNoRethrow(() =>
            {
                string branchName;

                try
                {
                    // If the provider is still null, the NullReferenceException is caught below as
                    // well, and the result is an empty name.
                    branchName = m_CurrentBranchNameProvider.GetBranchName();
                }
                catch (Exception)
                {
                    //DoWithObviousExceptionsNoRethrow would otherwise display a red HC.

                    branchName = string.Empty;
                }

                UpdateBranchDetails(branchName);
            });
        }

        private void UpdateBranchDetails(string branchName)
        {
            // For example, "main" shows the label and icon with "main" as the text, while an empty
            // name hides both. The tooltips are still set either way, so an empty name leaves a
            // text that ends in ": ".
            bool branchIconShouldBeVisible = !string.IsNullOrEmpty(branchName);
            m_BranchLabel.Visible = branchIconShouldBeVisible;
            m_BranchIcon.Visible = branchIconShouldBeVisible;

            m_BranchLabel.Text = branchName;
            // Overwrites the fixed "Current branch" tooltips that InitializeComponent set.
            var toolTipText = UiStrings.CurrentBranchTooltip + ": " + branchName;
            m_ToolTip.SetToolTip(m_BranchLabel, toolTipText);
            m_ToolTip.SetToolTip(m_BranchIcon, toolTipText);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the ToolTip; the child controls are disposed by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docking runs in reverse order of Controls.Add, so the icon takes the far right, the
        /// branch label sits to its left, and the database label fills what is left.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseAndBranchNameControl));
            m_BranchLabel = new Label();
            m_BranchIcon = new PictureBox();
            m_DatabaseContextNameLabel = new DatabaseContextNameLabel();
            m_ToolTip = new ToolTip(components);
            ((System.ComponentModel.ISupportInitialize)m_BranchIcon).BeginInit();
            SuspendLayout();
            // 
            // m_BranchLabel
            // 
            m_BranchLabel.BackColor = Color.Transparent;
            m_BranchLabel.Dock = DockStyle.Right;
            m_BranchLabel.Font = new Font("Segoe UI", 10F);
            m_BranchLabel.ForeColor = Color.Gray;
            m_BranchLabel.Location = new Point(381, 0);
            m_BranchLabel.Margin = new Padding(0);
            m_BranchLabel.Name = "m_BranchLabel";
            m_BranchLabel.Size = new Size(180, 28);
            m_BranchLabel.TabIndex = 1;
            m_BranchLabel.Text = "[branch name]";
            m_BranchLabel.AutoEllipsis = true;
            m_BranchLabel.UseCompatibleTextRendering = true;
            m_BranchLabel.TextAlign = ContentAlignment.MiddleRight;
            m_ToolTip.SetToolTip(m_BranchLabel, "Current branch");
            // 
            // m_BranchIcon
            // 
            m_BranchIcon.Dock = DockStyle.Right;
            m_BranchIcon.Image = (Image)resources.GetObject("m_BranchIcon.Image");
            m_BranchIcon.Location = new Point(561, 0);
            m_BranchIcon.Margin = new Padding(0, 3, 3, 3);
            m_BranchIcon.Name = "m_BranchIcon";
            m_BranchIcon.Size = new Size(18, 28);
            m_BranchIcon.SizeMode = PictureBoxSizeMode.CenterImage;
            m_BranchIcon.TabIndex = 3;
            m_BranchIcon.TabStop = false;
            m_ToolTip.SetToolTip(m_BranchIcon, "Current branch");
            // 
            // m_DatabaseContextNameLabel
            // 
            m_DatabaseContextNameLabel.BackColor = Color.Transparent;
            m_DatabaseContextNameLabel.Dock = DockStyle.Fill;
            m_DatabaseContextNameLabel.ForeColor = Color.Silver;
            m_DatabaseContextNameLabel.Location = new Point(0, 0);
            m_DatabaseContextNameLabel.MinimumSize = new Size(300, 28);
            m_DatabaseContextNameLabel.Name = "m_DatabaseContextNameLabel";
            m_DatabaseContextNameLabel.Padding = new Padding(0, 2, 0, 2);
            m_DatabaseContextNameLabel.Size = new Size(381, 28);
            m_DatabaseContextNameLabel.TabIndex = 2;
            // 
            // DatabaseAndBranchNameControl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            Controls.Add(m_DatabaseContextNameLabel);
            Controls.Add(m_BranchLabel);
            Controls.Add(m_BranchIcon);
            ForeColor = Color.Black;
            MinimumSize = new Size(300, 28);
            Name = "DatabaseAndBranchNameControl";
            Size = new Size(579, 28);
            ((System.ComponentModel.ISupportInitialize)m_BranchIcon).EndInit();
            ResumeLayout(false);
        }
    }
}
