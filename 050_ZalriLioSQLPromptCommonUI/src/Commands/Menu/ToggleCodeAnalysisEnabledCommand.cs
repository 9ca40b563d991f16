/*
 * Flips the code analysis setting in the shared UI options, saves it, reports the change and then
 * notifies the analysis controller. Status adds Checked to the base status while the option is on,
 * so the menu tick mirrors the stored value.
 */
using ZalriLio.SqlPrompt.Options.UI;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Analysis.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Menu
{
    internal sealed class ToggleCodeAnalysisEnabledCommand : DefaultCommandImpl
    {
        private readonly UIOptions _options;
        private readonly IUIOptionsSaver _uiOptionsSaver;
        private readonly IUsageReporter _usageReporter;
        private readonly ICodeAnalysisController _codeAnalysisController;

        public ToggleCodeAnalysisEnabledCommand(
            string name,
            UIOptions options,
            IUIOptionsSaver uiOptionsSaver,
            IUsageReporter usageReporter,
            ICodeAnalysisController codeAnalysisController) : base(name, keyboardShortcuts: new[] { "SQL::Ctrl+Shift+A" })
        {
            _options = options;
            _usageReporter = usageReporter;
            _uiOptionsSaver = uiOptionsSaver;
            _codeAnalysisController = codeAnalysisController;
        }

        public override string Caption => "&Enable Code Analysis";

        public override CommandStatus Status => base.Status |
                                                (_options.IsCodeAnalysisEnabled ? CommandStatus.Checked : CommandStatus.None);

        protected override void DoAction()
        {
            // The flip happens before Save and before reporting, so both see the new value.
            // Toggling from off saves true and reports codeanalysis.enabled.
            _options.IsCodeAnalysisEnabled = !_options.IsCodeAnalysisEnabled;
            _uiOptionsSaver.Save(_options);

            _usageReporter.ReportFeatureUsage(
                _options.IsCodeAnalysisEnabled
                    ? "codeanalysis.enabled"
                    : "codeanalysis.disabled");
            _usageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);

            // Listeners are notified last, once the new value is already in _options and saved.
            _codeAnalysisController.InvokeCodeAnalysisEnabledChanged();
        }
    }
}
