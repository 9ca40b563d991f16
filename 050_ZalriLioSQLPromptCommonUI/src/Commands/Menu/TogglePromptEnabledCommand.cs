/*
 * Turns suggestions on or off in the shared UI options, saves them and reports which way the
 * toggle went. The menu tick depends on licensing as well as on the option.
 */
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Options.UI;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Menu
{
    internal sealed class TogglePromptEnabledCommand : DefaultCommandImpl
    {
        private readonly ILicensingStatus _licensingStatus;
        private readonly UIOptions _uiOptions;
        private readonly IUIOptionsSaver _uiOptionsSaver;
        private readonly IUsageReporter _usageReporter;

        public TogglePromptEnabledCommand(
            string name,
            ILicensingStatus licensingStatus,
            UIOptions uiOptions,
            IUIOptionsSaver uiOptionsSaver,
            IUsageReporter usageReporter) : base(name, keyboardShortcuts: new[] { "SQL::Ctrl+Shift+P" })
        {
            _licensingStatus = licensingStatus;
            _uiOptions = uiOptions;
            _usageReporter = usageReporter;
            _uiOptionsSaver = uiOptionsSaver;
        }

        public override string Caption => "&Enable Suggestions";

        /// <summary>
        /// Checked needs both an enabled licence and SuggestionsEnabled. Without a licence the tick
        /// shows unchecked even when the option is true.
        /// </summary>
        public override CommandStatus Status => base.Status |
                                                (!_licensingStatus.IsEnabled || !_uiOptions.SuggestionsEnabled
                                                    ? CommandStatus.None
                                                    : CommandStatus.Checked);

        protected override void DoAction()
        {
            // No licence check happens here, so the stored option flips whatever the tick
            // currently shows.
            _uiOptions.SuggestionsEnabled = !_uiOptions.SuggestionsEnabled;
            _uiOptionsSaver.Save(_uiOptions);

            // Only the enabling event carries an origin_menu payload naming the main menu.
            if (_uiOptions.SuggestionsEnabled)
                _usageReporter.ReportFeatureUsage(
                    "suggestions.enabled",
                    new PayloadItem("origin_menu", "main_menu"));
            else
                _usageReporter.ReportFeatureUsage("suggestions.disabled");
        }
    }
}
