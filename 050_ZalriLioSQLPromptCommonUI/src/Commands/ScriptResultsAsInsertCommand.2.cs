/*
 * Wraps the script-as-INSERT controller as a menu command for one results window. Enabling the
 * command and running it both go to the controller.
 */
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;

using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    public class ScriptResultsAsInsertCommand : DefaultCommandImpl
    {
        private readonly ScriptAsInsertController _scriptAsInsertController;

        public ScriptResultsAsInsertCommand(string commandName, string caption, IQueryWindowFactory queryWindowFactory, IResultsWindow resultsWindow)
            : base(commandName, caption, MenuIcons.None)
        {
            // The connection getter is passed as a method group, so it is read each time the
            // command runs.
            _scriptAsInsertController = new ScriptAsInsertController(queryWindowFactory, resultsWindow, resultsWindow.GetConnectionProperties);
        }

        protected override void DoAction()
        {
            _scriptAsInsertController.Execute();
        }

        /// <summary>
        /// An invalid selection disables the command but leaves it visible.
        /// </summary>
        public override CommandStatus Status => _scriptAsInsertController.CurrentSelectionIsValid() ? CommandStatus.Enabled : CommandStatus.Disabled;
    }
}
