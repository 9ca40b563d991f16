/*
 * Menu command, bound to Ctrl+Shift+P in SQL scope, that flips the suggestions option, saves it,
 * and reports the change as a feature usage event; the check mark in Status mirrors the option.
 */
using ZalriLio.SqlPrompt.Engine.Reporting;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Reporting;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Menu
{
    class TogglePromptEnabledCommand : DefaultCommandImpl
    {
        private readonly IUIOptions _options;
        private readonly IUsageReporter _usageReporter;

        public TogglePromptEnabledCommand(string name, IUIOptions options, IUsageReporter usageReporter) : base(name,
            string.Empty,
            MenuIcons.None,
            new[] {"SQL::Ctrl+Shift+P"})
        {
            _options = options;
            _usageReporter = usageReporter;
        }

        public override string Caption => "&Enable Suggestions";

        /// <summary>
        /// Checked or NotChecked is ORed onto the base status, leaving its other flags intact.
        /// </summary>
        public override CommandStatus Status => base.Status | (_options.SuggestionsEnabled ? CommandStatus.Checked : CommandStatus.NotChecked);

        protected override void DoAction()
        {
            // The flip and the save come before reporting, so the event is chosen from the new
            // value.
            _options.SuggestionsEnabled = !_options.SuggestionsEnabled;
            _options.SaveOptions();
            // Enabling sends a payload that marks the menu as its context, while disabling sends a
            // plain event with no payload.
            var eventType = _options.SuggestionsEnabled ? FeatureUsageEventTypeFactory.SuggestionsEnabled(new SuggestionsEnabledPayload(SuggestionsEnabledPayload.SuggestionContext.Menu)) : FeatureUsageEventTypeFactory.SuggestionsDisabled();
            _usageReporter.ReportFeatureUsage(eventType);
        }
    }
}
