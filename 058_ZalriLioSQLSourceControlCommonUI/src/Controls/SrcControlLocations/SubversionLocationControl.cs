/*
 * Lets the user enter or browse to a Subversion repository URL for the database scripts and turns
 * it into source-control locations. The constructor reads the recent-server store to fill
 * autocomplete and prefill the box with the last entry. Each text change re-parses the URL with
 * SvnUri.TryCreate, enables Browse when it parses and raises LinkableChangedEvent. Linkable and
 * TryGetChosenSrcCLocations parse the current text again each time, and a successful
 * TryGetChosenSrcCLocations records the URL in the store.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.RepositoryBrowser.Svn;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.Vcs.Common;
using ZalriLio.Vcs.Common.Svn;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    internal sealed class SubversionLocationControl : UserControl, ISrcLocationControl
    {
        private readonly SvnRecentScriptFolderServersStore m_RecentServersStore;
        private IContainer components;
        private TextBox m_DatabaseFolderLocationTextBox;
        private Button m_DatabaseBrowseButton;
        private Label m_HelpLabel;
        private InteractiveHelpAnchor m_InteractiveHelpAnchor;
        private ErrorProvider m_ErrorProvider;
        private Label m_DatabaseRepositoryUrlLabel;

        public SubversionLocationControl()
        {
            m_RecentServersStore = PersistenceManager.SvnRecentScriptFolderServersStoreFactory();
            // The designer fields are created here, so the text and help assignments that follow
            // must come after this call.
            InitializeComponent();
            m_HelpLabel.Text = UiStrings.LocationControlHelpText;
            m_DatabaseRepositoryUrlLabel.Text = UiStrings.LocationControlDatabaseUrl;
            m_DatabaseBrowseButton.Text = UiStrings.LocationControlBrowse;
            m_InteractiveHelpAnchor.AssociatedControl = m_DatabaseRepositoryUrlLabel;

            var autocomplete = new AutoCompleteStringCollection();
            autocomplete.AddRange(m_RecentServersStore.ServerList.ToArray());

            m_DatabaseFolderLocationTextBox.PopulateTextBoxWithServerDetails(m_RecentServersStore.ServerList.LastOrDefault(), true);
            m_DatabaseFolderLocationTextBox.AutoCompleteCustomSource = autocomplete;
            // The error provider checks the box with UrlValidator.Validate, which is separate from
            // the SvnUri parse that decides Linkable.
            m_ErrorProvider.AttachControl(m_DatabaseFolderLocationTextBox, UrlValidator.Validate);
        }

        public SrcCSystem SourceControlSystem
        {
            get { return SrcCSystem.SubVersion; }
        }

        public UserControl AsUserControl
        {
            get { return this; }
        }

        public WizardDisplayDetails WizardDisplayDetails
        {
            get { return new WizardDisplayDetails(UiStrings.DatabaseToSourceControlSubversionLabelText); }
        }

		public AllowedDevelopmentModel AllowedDevelopmentModel
		{
			get { return AllowedDevelopmentModel.SharedAndDedicated; }
		}

        public event EventHandler LinkableChangedEvent;

        /// <summary>
        /// Parses the current text on every read and discards the location; empty or unparsable
        /// text gives false.
        /// </summary>
        public bool Linkable
        {
            get
            {
                SvnLocation dummy;
                return ValidateAndGetLocation(out dummy);
            }
        }

        public bool TryGetChosenSrcCLocations(out ISrcCLocations locations)
        {
	        SvnLocation svnLocation;
	        if (ValidateAndGetLocation(out svnLocation))
	        {
		        // The URL is stored only on success, so the recent list, and the autocomplete
		        // later instances build from it, hold only URLs that parsed.
		        m_RecentServersStore.AddServer(svnLocation.RepositoryUrl.AbsoluteUri);
		        locations = new Locations(svnLocation);

		        return true;
	        }
	        locations = null;
	        return false;
        }

        private bool ValidateAndGetLocation(out SvnLocation databaseLocation)
        {
	        SvnUri refUri;
	        // The out value is null whenever parsing fails, so callers get null together with a
	        // false result.
	        databaseLocation = SvnUri.TryCreate(m_DatabaseFolderLocationTextBox.Text, out refUri) ? new SvnLocation(refUri) : null;

	        return databaseLocation != null;
        }

        private void OnUrlChanged(object sender, EventArgs e)
        {
            SvnLocation location;

            // Keeps Browse disabled, as the designer starts it, until the text parses as a
            // Subversion URL.
            m_DatabaseBrowseButton.Enabled = TryGetDatabaseBrowseToLocation(out location);

            var changedEvent = LinkableChangedEvent;
            if (changedEvent == null)
                return;

            changedEvent(this, EventArgs.Empty);
        }

        private void OnBrowseRepositoryButtonClicked(object sender, EventArgs e)
        {
            var reposBrowser = CreateScriptRepositoryBrowser();

            SvnLocation location;
            if (reposBrowser.TryGetSrcCLocation(out location))
            {
                // Writing the chosen URL into the box fires TextChanged, which re-enables Browse
                // and raises LinkableChangedEvent through OnUrlChanged; the caret is then placed
                // at the end of the text.
                m_DatabaseFolderLocationTextBox.Text = location.RepositoryUrl.AbsoluteUri;
                m_DatabaseFolderLocationTextBox.Select(m_DatabaseFolderLocationTextBox.Text.Length, 0);
                m_DatabaseFolderLocationTextBox.Focus();
            }
        }

        private IRepositoryBrowser<SvnLocation> CreateScriptRepositoryBrowser()
        {
            SvnLocation browseToLocation;
            TryGetDatabaseBrowseToLocation(out browseToLocation);
            // The browser form starts at the currently typed location, or with null when the text
            // does not parse, and is created through the factory delegate passed in.
            return new ScriptsRepositoryBrowser<SvnLocation>(this, () => new RepositoryBrowserFormScripts(new SvnFolderTree(), browseToLocation));
        }

        private bool TryGetDatabaseBrowseToLocation(out SvnLocation scriptsBrowseToLocation)
        {
            if (ValidateAndGetLocation(out scriptsBrowseToLocation))
                return true;

            // ValidateAndGetLocation already sets null on failure, so this assignment only
            // restates that result.
            scriptsBrowseToLocation = null;
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			this.m_DatabaseFolderLocationTextBox = new System.Windows.Forms.TextBox();
			this.m_HelpLabel = new System.Windows.Forms.Label();
			this.m_DatabaseBrowseButton = new System.Windows.Forms.Button();
			this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.m_DatabaseRepositoryUrlLabel = new System.Windows.Forms.Label();
			this.m_InteractiveHelpAnchor = new ZalriLio.SQLSourceControl.CommonUI.Controls.InteractiveHelpAnchor();
			((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// m_DatabaseFolderLocationTextBox
			// 
			this.m_DatabaseFolderLocationTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_DatabaseFolderLocationTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.m_DatabaseFolderLocationTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
			this.m_DatabaseFolderLocationTextBox.Location = new System.Drawing.Point(23, 67);
			this.m_DatabaseFolderLocationTextBox.Name = "m_DatabaseFolderLocationTextBox";
			this.m_DatabaseFolderLocationTextBox.Size = new System.Drawing.Size(137, 23);
			this.m_DatabaseFolderLocationTextBox.TabIndex = 1;
			this.m_DatabaseFolderLocationTextBox.TextChanged += new System.EventHandler(this.OnUrlChanged);
			// 
			// m_HelpLabel
			// 
			this.m_HelpLabel.AutoSize = true;
			this.m_HelpLabel.Location = new System.Drawing.Point(20, 0);
			this.m_HelpLabel.MaximumSize = new System.Drawing.Size(660, 115);
			this.m_HelpLabel.Name = "m_HelpLabel";
			this.m_HelpLabel.Size = new System.Drawing.Size(54, 15);
			this.m_HelpLabel.TabIndex = 0;
			this.m_HelpLabel.Text = "help info";
			// 
			// m_DatabaseBrowseButton
			// 
			this.m_DatabaseBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_DatabaseBrowseButton.AutoSize = true;
			this.m_DatabaseBrowseButton.Enabled = false;
			this.m_DatabaseBrowseButton.Location = new System.Drawing.Point(166, 65);
			this.m_DatabaseBrowseButton.Name = "m_DatabaseBrowseButton";
			this.m_DatabaseBrowseButton.Size = new System.Drawing.Size(87, 27);
			this.m_DatabaseBrowseButton.TabIndex = 2;
			this.m_DatabaseBrowseButton.Text = "Browse...";
			this.m_DatabaseBrowseButton.UseVisualStyleBackColor = true;
			this.m_DatabaseBrowseButton.Click += new System.EventHandler(this.OnBrowseRepositoryButtonClicked);
			// 
			// m_ErrorProvider
			// 
			this.m_ErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.m_ErrorProvider.ContainerControl = this;
			// 
			// m_DatabaseRepositoryUrlLabel
			// 
			this.m_DatabaseRepositoryUrlLabel.AutoSize = true;
			this.m_DatabaseRepositoryUrlLabel.Location = new System.Drawing.Point(20, 48);
			this.m_DatabaseRepositoryUrlLabel.Name = "m_DatabaseRepositoryUrlLabel";
			this.m_DatabaseRepositoryUrlLabel.Size = new System.Drawing.Size(138, 15);
			this.m_DatabaseRepositoryUrlLabel.TabIndex = 3;
			this.m_DatabaseRepositoryUrlLabel.Text = "Database repository URL:";
			// 
			// m_InteractiveHelpAnchor
			// 
			this.m_InteractiveHelpAnchor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(249)))), ((int)(((byte)(215)))));
			this.m_InteractiveHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_InteractiveHelpAnchor.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.m_InteractiveHelpAnchor.Location = new System.Drawing.Point(234, 3);
			this.m_InteractiveHelpAnchor.MaximumSize = new System.Drawing.Size(19, 18);
			this.m_InteractiveHelpAnchor.MinimumSize = new System.Drawing.Size(19, 18);
			this.m_InteractiveHelpAnchor.Name = "m_InteractiveHelpAnchor";
			this.m_InteractiveHelpAnchor.ResourceName = "SOC_IH_SubversionAddAndLinkDialogs";
			this.m_InteractiveHelpAnchor.Size = new System.Drawing.Size(19, 18);
			this.m_InteractiveHelpAnchor.TabIndex = 64;
			// 
			// SubversionLocationControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.m_InteractiveHelpAnchor);
			this.Controls.Add(this.m_HelpLabel);
			this.Controls.Add(this.m_DatabaseRepositoryUrlLabel);
			this.Controls.Add(this.m_DatabaseBrowseButton);
			this.Controls.Add(this.m_DatabaseFolderLocationTextBox);
			this.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.Name = "SubversionLocationControl";
			this.Padding = new System.Windows.Forms.Padding(23, 0, 0, 0);
			this.Size = new System.Drawing.Size(257, 95);
			((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

	    /// <summary>
	    /// Explicit interface implementation that forwards to the control's own Visible property.
	    /// </summary>
	    bool ISrcLocationControl.Visible
	    {
		    get { return Visible; }
		    set { Visible = value; }
	    }
    }
}
