/*
 * Binds the tab history section of the shared options object to this page's checkboxes and combo
 * boxes. PopulateUi copies the stored values into the controls while UpdateOptionsFromUi is
 * unhooked, then hooks it back so later user edits write all five values back to the options.
 * UpdateEnabledStates greys out dependent sections; it runs on initialisation and whenever either
 * of the two checkboxes wired in the designer changes.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.CommonUI.Options.Controls;
using ZalriLio.SqlPrompt.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    public partial class TabMagicPage : OptionsPageBase
    {
        public TabMagicPage(AllOptions options)
            : base(options)
        {
            InitializeComponent();
        }

        protected override void InitialiseControls()
        {
            UpdateEnabledStates();
        }

        protected override void PopulateUi()
        {

            var tabMagicOptions = _options.TabHistory;

            // Unhooking first means the assignments below don't trigger writes of half-loaded
            // state: setting the first checkbox would otherwise copy the combo boxes' old values
            // into the options. Removing before adding also keeps a single subscription if this
            // runs more than once.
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

        /// <summary>
        /// Copies every control's value, whichever control raised the event, so the options always
        /// reflect the whole page.
        /// </summary>
        void UpdateOptionsFromUi(object sender, EventArgs e)
        {
            _options.TabHistory.Enabled = _enableTabHistoryCheckBox.Checked;
            _options.TabHistory.OpenTabsOnStartup = _restoreTabsCheckBox.Checked;
            _options.TabHistory.ReconnectTabs = _reconnectTabsCheckBox.Checked;
            _options.TabHistory.MaximumQuerySize = _maximumSizeComboBox.SizeInBytes;
            _options.TabHistory.MaximumNumberOfTabsToRestore = _tabsToRestoreComboBox.MaximumTabsToOpen;
        }

        public override string Title => "History";

        public override HelpContextId HelpId => HelpContextId.OptionsHistory;

        void _restoreTabsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStates();
        }

        void _enableTabHistoryCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStates();
        }

        /// <summary>
        /// The restore-count controls follow only the restore checkbox; when history is off they
        /// still can't be used, because their parent divider is disabled.
        /// </summary>
        void UpdateEnabledStates()
        {
            _tabSizeDivider.Enabled = _enableTabHistoryCheckBox.Checked;
            _restoreTabsDivider.Enabled = _enableTabHistoryCheckBox.Checked;

            _tabsToRestoreLabel.Enabled =
                _tabsToRestoreComboBox.Enabled = _restoreTabsCheckBox.Checked;
        }
    }
}
