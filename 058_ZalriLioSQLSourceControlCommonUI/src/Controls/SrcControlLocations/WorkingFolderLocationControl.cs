/*
 * Location control for linking to a working folder. The path comes from a text box with
 * file-system autocomplete or from a Browse dialog. Linkable is true when PathValidator accepts
 * the current text. Each text change raises LinkableChangedEvent so the host can re-read Linkable.
 * TryGetChosenSrcCLocations always succeeds: it wraps the text in a working folder location with
 * blank hooks config. The event accessors use a lock-free compare-and-swap loop so that concurrent
 * subscribes and unsubscribes are not lost.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.InteractiveHelp;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    internal sealed class WorkingFolderLocationControl : UserControl, ISrcLocationControl
    {
        private TextBox m_LocalRepositoryFolderPath;
        private Button m_ButtonBrowse;
        private Label m_WorkingFolderLabel;
        private InteractiveHelpAnchor m_InteractiveHelpAnchor;
        private LinkLabel m_HelpLinkLabel;

        public SrcCSystem SourceControlSystem =>
            SrcCSystem.WorkingFolder;

        public System.Windows.Forms.UserControl AsUserControl => this;

        public AllowedDevelopmentModel AllowedDevelopmentModel =>
            AllowedDevelopmentModel.SharedAndDedicated;

        public FromSQLToolsUI.WizardDisplayDetails
            WizardDisplayDetails =>
            new FromSQLToolsUI.WizardDisplayDetails(
                Resources.CommonUI.UiStrings.UiStrings.
                    DatabaseToSourceControlWorkingFolderLabelText);


        /// <summary>
        /// Backing delegate for LinkableChangedEvent. Only the accessors below write it, and the
        /// text-changed handler invokes it.
        /// </summary>
        private EventHandler linkableChangedEvent;

        public event EventHandler LinkableChangedEvent
        {
            // Combines the handler with a snapshot, then installs the result only if the field
            // still equals that snapshot. If another thread changed the field in between,
            // CompareExchange returns the newer value and the loop retries with it.
            add
            {
                System.EventHandler localLinkableChangedEvent = linkableChangedEvent;
                System.EventHandler desiredLinkableChangedEvent;
                do
                {
                    desiredLinkableChangedEvent = localLinkableChangedEvent;
                    var newLinkableChangedEvent = (System.EventHandler)Delegate.Combine(desiredLinkableChangedEvent, value);
                    localLinkableChangedEvent =
                        System.Threading.Interlocked.CompareExchange(ref linkableChangedEvent,
                            newLinkableChangedEvent,
                            desiredLinkableChangedEvent);
                }
                while (localLinkableChangedEvent != desiredLinkableChangedEvent);
            }

            // Same retry loop as add. Delegate.Remove drops the last matching handler and leaves
            // the list unchanged if the handler is absent.
            remove
            {
                System.EventHandler localLinkableChangedEvent = linkableChangedEvent;
                System.EventHandler desiredLinkableChangedEvent;

                do
                {
                    desiredLinkableChangedEvent = localLinkableChangedEvent;
                    var newLinkableChangedEvent = (System.EventHandler)Delegate.Remove(desiredLinkableChangedEvent, value);
                    localLinkableChangedEvent =
                        System.Threading.Interlocked.CompareExchange(ref linkableChangedEvent,
                            newLinkableChangedEvent,
                            desiredLinkableChangedEvent);
                }
                while (localLinkableChangedEvent != desiredLinkableChangedEvent);
            }
        }

        internal WorkingFolderLocationControl()
        {
            InitializeComponent();
            m_InteractiveHelpAnchor.AssociatedControl = m_WorkingFolderLabel;
            // Runs on every construction, independent of any path entered later.
            Vcs.Common.Generic.Hooks.GenericHooksConfigFiles.CreateDefaultConfigsIfMissing();
        }

        /// <summary>
        /// Explicit interface member that forwards directly to Control.Visible.
        /// </summary>
        bool ISrcLocationControl.Visible
        {
            get => Visible;
            set => Visible = value;
        }

        /// <summary>
        /// Evaluated fresh on each read, so it always reflects the text box's current contents.
        /// </summary>
        public bool Linkable =>
            PathValidator.IsValidPath(m_LocalRepositoryFolderPath.Text);

        /// <summary>
        /// Returns true without consulting Linkable, so the text is passed through even if it fails
        /// validation.
        /// </summary>
        public bool TryGetChosenSrcCLocations(
            out Engine.Interfaces.Comparison.ThreeDatabase.Workspace.ISrcCLocations locations)
        {
            var chosenRepositoryFolder =
                new Vcs.Common.Generic.WorkingFolderGenericLocation(
                    m_LocalRepositoryFolderPath.Text,
                    Vcs.Common.Generic.Hooks.GenericHooksConfigFiles.Blank);

            locations = new Engine.Locations(chosenRepositoryFolder);
            return true;
        }

        private void OnButtonBrowseClick(object sender, EventArgs e)
        {
            // The using block disposes the dialog whether or not a folder is picked.
            using (var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
                folderBrowserDialog.Description = "Specify the location of your working folder";

                // Only OK overwrites the text. Setting Text fires TextChanged, which raises
                // LinkableChangedEvent just as typing would.
                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    m_LocalRepositoryFolderPath.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// The null-conditional call skips invocation when no handlers are subscribed.
        /// </summary>
        private void OnLocalRepositoryFolderPathTextChanged(object sender, EventArgs e) =>
            linkableChangedEvent?.Invoke(this, EventArgs.Empty);

        private void OnHelpLinkLabelClicked(
            object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) =>
            HelpSystem.ShowHelp(
                this,
                (long) HelpTopics.LinkingToAWorkingFolder);

        /// <summary>
        /// The TextChanged and Click subscriptions made here are what connect path edits and
        /// browsing to the linkable event.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkingFolderLocationControl));
            m_LocalRepositoryFolderPath = new TextBox();
            m_ButtonBrowse = new Button();
            m_WorkingFolderLabel = new Label();
            m_InteractiveHelpAnchor = new InteractiveHelpAnchor();
            m_HelpLinkLabel = new LinkLabel();
            SuspendLayout();
            // 
            // m_LocalRepositoryFolderPath
            // 
            m_LocalRepositoryFolderPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_LocalRepositoryFolderPath.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            m_LocalRepositoryFolderPath.AutoCompleteSource = AutoCompleteSource.FileSystemDirectories;
            m_LocalRepositoryFolderPath.Location = new Point(23, 130);
            m_LocalRepositoryFolderPath.Name = "m_LocalRepositoryFolderPath";
            m_LocalRepositoryFolderPath.Size = new Size(231, 23);
            m_LocalRepositoryFolderPath.TabIndex = 68;
            m_LocalRepositoryFolderPath.TextChanged += OnLocalRepositoryFolderPathTextChanged;
            // 
            // m_ButtonBrowse
            // 
            m_ButtonBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_ButtonBrowse.Location = new Point(262, 128);
            m_ButtonBrowse.Name = "m_ButtonBrowse";
            m_ButtonBrowse.Size = new Size(87, 27);
            m_ButtonBrowse.TabIndex = 69;
            m_ButtonBrowse.Text = "Browse...";
            m_ButtonBrowse.UseVisualStyleBackColor = true;
            m_ButtonBrowse.Click += OnButtonBrowseClick;
            // 
            // m_WorkingFolderLabel
            // 
            m_WorkingFolderLabel.AutoSize = true;
            m_WorkingFolderLabel.Location = new Point(20, 112);
            m_WorkingFolderLabel.Name = "m_WorkingFolderLabel";
            m_WorkingFolderLabel.Size = new Size(235, 15);
            m_WorkingFolderLabel.TabIndex = 79;
            m_WorkingFolderLabel.Text = "Specify the location of your working folder:";
            // 
            // m_InteractiveHelpAnchor
            // 
            m_InteractiveHelpAnchor.Cursor = Cursors.Hand;
            m_InteractiveHelpAnchor.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_InteractiveHelpAnchor.Location = new Point(331, 90);
            m_InteractiveHelpAnchor.MaximumSize = new Size(19, 18);
            m_InteractiveHelpAnchor.MinimumSize = new Size(19, 18);
            m_InteractiveHelpAnchor.Name = "m_InteractiveHelpAnchor";
            m_InteractiveHelpAnchor.ResourceName = "SOC_IH_GenericAddAndLinkDialogs";
            m_InteractiveHelpAnchor.Size = new Size(19, 18);
            m_InteractiveHelpAnchor.TabIndex = 81;
            // 
            // m_HelpLinkLabel
            // 
            m_HelpLinkLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_HelpLinkLabel.LinkArea = new LinkArea(188, 214);
            m_HelpLinkLabel.Location = new Point(20, 0);
            m_HelpLinkLabel.Name = "m_HelpLinkLabel";
            m_HelpLinkLabel.Size = new Size(327, 78);
            m_HelpLinkLabel.TabIndex = 82;
            m_HelpLinkLabel.TabStop = true;
            m_HelpLinkLabel.Text = resources.GetString("m_HelpLinkLabel.Text");
            m_HelpLinkLabel.UseCompatibleTextRendering = true;
            m_HelpLinkLabel.LinkClicked += OnHelpLinkLabelClicked;
            // 
            // WorkingFolderLocationControl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(m_HelpLinkLabel);
            Controls.Add(m_InteractiveHelpAnchor);
            Controls.Add(m_WorkingFolderLabel);
            Controls.Add(m_ButtonBrowse);
            Controls.Add(m_LocalRepositoryFolderPath);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Name = "WorkingFolderLocationControl";
            Size = new Size(353, 158);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
