/*
 * Keeps the tab-history settings in the shared options object and the page's controls in step, in
 * both directions. PopulateUi copies the five TabMagicOptions values into the controls with the
 * write-back handler detached, then reattaches it. After that, any change to one of those controls
 * copies all five values back through UpdateOptionsFromUi. UpdateEnabledStates runs at setup and
 * whenever either gating checkbox changes, and disables the controls that have no effect under the
 * current choices.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SqlPrompt.Options;
using ZalriLio.SqlPrompt.Options.TabHistory;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    public partial class TabMagicPage : OptionsPageBase
    {
        /// <summary>
        /// The designer defaults of 1048576 bytes and 20 tabs stay in the combo boxes until
        /// PopulateUi copies the stored values in.
        /// </summary>
        public TabMagicPage(AllOptions options)
            : base(options)
        {
            InitializeComponent();
        }

        protected override void InitialiseControls()
        {
            UpdateEnabledStates();
        }

        public override void RefreshData()
        {
            PopulateUi();
        }

        protected override void PopulateUi()
        {
            var tabMagicOptions = _options.TabMagicOptions;
            {
                // The handlers are detached first because setting the first checkbox would
                // otherwise fire UpdateOptionsFromUi while the other four controls still hold old
                // values, and those stale values would overwrite the options before they are read.
                // The designer-wired handlers that update enabled states stay attached and still
                // run.
                _enableTabHistoryCheckBox.CheckedChanged -= UpdateOptionsFromUi;
                _restoreTabsCheckBox.CheckedChanged -= UpdateOptionsFromUi;
                _reconnectTabsCheckBox.CheckedChanged -= UpdateOptionsFromUi;
                _maximumSizeComboBox.SelectedValueChanged -= UpdateOptionsFromUi;
                _tabsToRestoreComboBox.SelectedValueChanged -= UpdateOptionsFromUi;

                _enableTabHistoryCheckBox.Checked = tabMagicOptions.Enabled;
                _restoreTabsCheckBox.Checked = tabMagicOptions.OpenTabsOnStartup;
                _reconnectTabsCheckBox.Checked = tabMagicOptions.ReconnectTabs;
                _maximumSizeComboBox.SizeInBytes = tabMagicOptions.MaximumQuerySize;
                _tabsToRestoreComboBox.MaximumTabsToOpen = tabMagicOptions.MaximumNumberOfTabsToRestore;

                _enableTabHistoryCheckBox.CheckedChanged += UpdateOptionsFromUi;
                _restoreTabsCheckBox.CheckedChanged += UpdateOptionsFromUi;
                _reconnectTabsCheckBox.CheckedChanged += UpdateOptionsFromUi;
                _maximumSizeComboBox.SelectedValueChanged += UpdateOptionsFromUi;
                _tabsToRestoreComboBox.SelectedValueChanged += UpdateOptionsFromUi;
            }
        }

        /// <summary>
        /// Writes every control value back on any single change, so after each edit the options
        /// match the whole page.
        /// </summary>
        void UpdateOptionsFromUi(object sender, EventArgs e) {
            _options.TabMagicOptions.Enabled = _enableTabHistoryCheckBox.Checked;
            _options.TabMagicOptions.OpenTabsOnStartup = _restoreTabsCheckBox.Checked;
            _options.TabMagicOptions.ReconnectTabs = _reconnectTabsCheckBox.Checked;
            _options.TabMagicOptions.MaximumQuerySize = _maximumSizeComboBox.SizeInBytes;
            _options.TabMagicOptions.MaximumNumberOfTabsToRestore = _tabsToRestoreComboBox.MaximumTabsToOpen;
        }

        public override string Title => "History";
        public override HelpContextId HelpId => HelpContextId.OptionsHistory;

        private void _restoreTabsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStates();
        }

        private void _enableTabHistoryCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStates();
        }

        /// <summary>
        /// The history checkbox gates both sections, and the restore checkbox gates only the
        /// tab-count label and combo box. WinForms also shows those two as disabled while their
        /// divider is disabled, whatever the restore checkbox says.
        /// </summary>
        private void UpdateEnabledStates()
        {
            _tabSizeDivider.Enabled = _enableTabHistoryCheckBox.Checked;
            _restoreTabsDivider.Enabled = _enableTabHistoryCheckBox.Checked;

            _tabsToRestoreLabel.Enabled = _restoreTabsCheckBox.Checked;
            _tabsToRestoreComboBox.Enabled = _restoreTabsCheckBox.Checked;
        }
    }
}
