/*
 * Menu command, bound to Ctrl+Shift+A in SQL scope, that flips the code analysis option. Status
 * carries Checked or NotChecked from the current value. DoAction saves the flipped value, reports
 * a feature event matching the new state plus a product usage event, and last notifies the code
 * analysis controller.
 */
using ZalriLio.SqlPrompt.Analysis.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.ProductUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Reporting;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Menu
{
    sealed class ToggleCodeAnalysisEnabledCommand : DefaultCommandImpl
    {
        private readonly IUIOptions _options;
        private readonly IUsageReporter _usageReporter;
        private readonly ICodeAnalysisController _codeAnalysisController;

        public ToggleCodeAnalysisEnabledCommand(string name, 
            IUIOptions options, 
            IUsageReporter usageReporter, 
            ICodeAnalysisController codeAnalysisController)
            : base(name, string.Empty, MenuIcons.None, new[] {"SQL::Ctrl+Shift+A"})
        {
            _options = options;
            _usageReporter = usageReporter;
            _codeAnalysisController = codeAnalysisController;
        }

        public sealed override string Caption => "&Enable Code Analysis";

        /// <summary>
        /// The check flag is ORed onto the base status, so the base flags remain.
        /// </summary>
        public sealed override CommandStatus Status => base.Status | (_options.CodeAnalysisEnabled ? CommandStatus.Checked : CommandStatus.NotChecked);

        protected sealed override void DoAction()
        {
            // The value is flipped and saved first, so both the reporting and the controller
            // notification see the new value.
            _options.CodeAnalysisEnabled = !_options.CodeAnalysisEnabled;
            _options.SaveOptions();

            // Because the value is read after the flip, turning analysis on reports
            // CodeAnalysisEnabled.
            FeatureUsageEventType eventType = _options.CodeAnalysisEnabled ? FeatureUsageEventTypeFactory.CodeAnalysisEnabled() : FeatureUsageEventTypeFactory.CodeAnalysisDisabled();
            _usageReporter.ReportFeatureUsage(eventType);
            _usageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);

            // The controller is notified only after the option has been saved.
            _codeAnalysisController.InvokeCodeAnalysisEnabledChanged();
        }
    }
}
