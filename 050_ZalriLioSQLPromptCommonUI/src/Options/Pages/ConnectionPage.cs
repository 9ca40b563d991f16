/*
 * Shows the engine's connection settings on an options page and writes edits back to the shared
 * options object. PopulateUi copies values from _options.Engine into the controls, and
 * UpdateOptionsFromUi copies all six scalar values back whenever any one control changes. The
 * included and excluded server lists are bound to the grids through a BindingSource, so
 * UpdateOptionsFromUi never copies them. The filter combo decides which grid is visible, and the
 * synonyms checkbox enables or disables the referenced-databases checkbox.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Controls.InteractiveHelp;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.CommonUI.Options.Controls;
using ZalriLio.SqlPrompt.Metadata.Options;
using EngineOptions = ZalriLio.SqlPrompt.Engine.EngineOptions;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    public partial class ConnectionPage : OptionsPageBase
    {
        public ConnectionPage(AllOptions options)
            : base(options)
        {
            InitializeComponent();
        }

        public override string Title
        {
            get { return "Connections"; }
        }

        public override HelpContextId HelpId
        {
            get { return HelpContextId.OptionsConnections; }
        }

		/// <summary>
		/// Sets the starting enabled state of the referenced-databases checkbox; after that,
		/// _loadSynonymsCheckbox_CheckedChanged keeps it in step.
		/// </summary>
		protected override void InitialiseControls()
		{
			loadReferencedSynonymDatabasesCheckBox.Enabled = loadSynonymsCheckbox.Checked;
		}

        private void SuggestionsToLoadComboBoxOnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            var serverFilterType = sender as ServerFilterComboBox;
            // Only the three known filter values change visibility; any other value leaves the
            // label and grids as they were. Both grids sit at the same spot, so at most one of
            // them is shown.
            if (serverFilterType != null)
            {
                if (serverFilterType.SelectedBehaviour == ServerFilterType.NoFilter)
                {
                    wildcardsLabel.Visible = false;
                    includedDataGridView.Visible = false;
                    excludedDataGridView.Visible = false;
                }
                else if (serverFilterType.SelectedBehaviour == ServerFilterType.Exclude)
                {
                    wildcardsLabel.Visible = true;
                    excludedDataGridView.Visible = true;
                    includedDataGridView.Visible = false;
                }
                else if (serverFilterType.SelectedBehaviour == ServerFilterType.Include)
                {
                    wildcardsLabel.Visible = true;
                    includedDataGridView.Visible = true;
                    excludedDataGridView.Visible = false;
                }
            }
        }

        protected override void PopulateUi()
        {
            EngineOptions target = _options.Engine;

	        // The handlers are detached first because each control assignment below would
	        // otherwise raise UpdateOptionsFromUi. That handler reads every control, so it would
	        // write old control values over settings that have not been loaded yet. For example,
	        // setting the linked-servers box would overwrite SynonymsEnabled before the next line
	        // reads it.
	        loadLinkedServersCheckbox.CheckedChanged -= new EventHandler(UpdateOptionsFromUi);
	        loadSynonymsCheckbox.CheckedChanged -= new EventHandler(UpdateOptionsFromUi);
	        loadReferencedSynonymDatabasesCheckBox.CheckedChanged -= new EventHandler(UpdateOptionsFromUi);
	        connectionTimeoutUpDown.ValueChanged -= new EventHandler(UpdateOptionsFromUi);
	        commandTimeoutUpDown.ValueChanged -= new EventHandler(UpdateOptionsFromUi);
	        suggestionsToLoadComboBox.SelectedValueChanged -= new EventHandler(UpdateOptionsFromUi);

            // The designer-wired handlers for the synonyms box and the combo are not detached, so
            // loading these values still updates the enabled and visibility state.
            loadLinkedServersCheckbox.Checked = target.CacheLinkedServers;
            loadSynonymsCheckbox.Checked = target.SynonymsEnabled;
            loadReferencedSynonymDatabasesCheckBox.Checked = target.CacheSynonymDatabases;
            connectionTimeoutUpDown.Value = target.ConnectionTimeout;
            commandTimeoutUpDown.Value = target.CommandTimeout;
			suggestionsToLoadComboBox.SelectedBehaviour = target.FilterServers;
            includedDataGridView.DataSource = new BindingSource { DataSource = target.IncludedServersAndDatabases };
            excludedDataGridView.DataSource = new BindingSource { DataSource = target.ExcludedServersAndDatabases };

	        // Removing the handlers above before adding them again keeps repeated PopulateUi calls
	        // from attaching them twice.
	        loadLinkedServersCheckbox.CheckedChanged += new EventHandler(UpdateOptionsFromUi);
	        loadSynonymsCheckbox.CheckedChanged += new EventHandler(UpdateOptionsFromUi);
	        loadReferencedSynonymDatabasesCheckBox.CheckedChanged += new EventHandler(UpdateOptionsFromUi);
	        connectionTimeoutUpDown.ValueChanged += new EventHandler(UpdateOptionsFromUi);
	        commandTimeoutUpDown.ValueChanged += new EventHandler(UpdateOptionsFromUi);
	        suggestionsToLoadComboBox.SelectedValueChanged += new EventHandler(UpdateOptionsFromUi);
        }

        private void UpdateOptionsFromUi(object sender, EventArgs e)
        {
            _options.Engine.CacheLinkedServers = loadLinkedServersCheckbox.Checked;
            _options.Engine.SynonymsEnabled = loadSynonymsCheckbox.Checked;
            _options.Engine.CacheSynonymDatabases = loadReferencedSynonymDatabasesCheckBox.Checked;
            // The designer caps both up-downs at int.MaxValue, so this cast from decimal stays in
            // range.
            _options.Engine.ConnectionTimeout = (int)connectionTimeoutUpDown.Value;
            _options.Engine.CommandTimeout = (int)commandTimeoutUpDown.Value;
			_options.Engine.FilterServers = suggestionsToLoadComboBox.SelectedBehaviour;
        }

		private void _loadSynonymsCheckbox_CheckedChanged(object sender, EventArgs e)
		{
			loadReferencedSynonymDatabasesCheckBox.Enabled = loadSynonymsCheckbox.Checked;
		}
    }
}
