/*
 * Opens the code-analysis rule settings view as a modal dialog. The analysis controller and the
 * window-position service are passed straight through to the view.
 */
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Views;
using ZalriLio.SQLPrompt.CommonUI.Forms;
using ZalriLio.SqlPrompt.Analysis.Engine;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    internal sealed class ShowCodeAnalysisSettingsCommand : DefaultCommandImpl
    {
        private readonly ICodeAnalysisController _codeAnalysisController;
        private readonly IWindowPositionService _windowPositionService;

        public ShowCodeAnalysisSettingsCommand(string name, string caption, ICodeAnalysisController codeAnalysisController, IWindowPositionService windowPositionService)
            : base(name, caption)
        {
            _codeAnalysisController = codeAnalysisController;
            _windowPositionService = windowPositionService;
        }

        protected override void DoAction()
        {
            // A fresh view is built on each invocation, and ShowDialog blocks the command until
            // the user closes it.
            var ruleCodeAnalysisManagerView = new RuleCodeAnalysisManagerView(_codeAnalysisController, _windowPositionService);
            ruleCodeAnalysisManagerView.ShowDialog();
        }

        public override CommandStatus Status => base.Status | CommandStatus.Disabled;
    }
}
