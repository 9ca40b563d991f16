/*
 * Opens the code analysis rule manager as a modal dialog built from the controller, window
 * position, interaction and usage reporting services. Its reported status always carries the
 * Hidden flag.
 */
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Views;
using ZalriLio.SQLPrompt.CommonUI.Forms;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SqlPrompt.Analysis.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    internal sealed class ShowCodeAnalysisSettingsCommand : DefaultCommandImpl
    {
        private readonly ICodeAnalysisController _codeAnalysisController;
        private readonly IWindowPositionService _windowPositionService;
        private readonly IInteractionService _interactionService;
        private readonly IUsageReporter _usageReporter;

        public ShowCodeAnalysisSettingsCommand(string name,
                                               string caption,
                                               ICodeAnalysisController codeAnalysisController,
                                               IWindowPositionService windowPositionService,
                                               IInteractionService interactionService,
                                               IUsageReporter usageReporter) :
            base(name: name, caption: caption, MenuIcons.DiligentlyUnknownIcon)
        {
            _codeAnalysisController = codeAnalysisController;
            _windowPositionService = windowPositionService;
            _interactionService = interactionService;
            _usageReporter = usageReporter;
        }

        protected override void DoAction()
        {
            // A new view is built on every run, so no view state is kept between openings.
            var view = new RuleCodeAnalysisManagerView(_codeAnalysisController,
                _windowPositionService,
                _interactionService, _usageReporter);
            view.ShowDialog();
        }

        public override CommandStatus Status
        {
            get
            {
                // The bitwise OR keeps whatever flags the base status reports and adds Hidden, so
                // the result includes Hidden however the base rates the command.
                return base.Status
                       | CommandStatus.Hidden;
            }
        }
    }
}
