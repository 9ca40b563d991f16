/*
 * Implements F12 in SQL scope. In an editor window connected to a database project, it hands off
 * to the host's Edit.GoToDefinition command. Otherwise it takes the candidate hovered at the caret
 * and, if that candidate can be altered, opens a new query window scripted from it. The command is
 * hidden and disabled when there is no editor window or the caret position is empty.
 */
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.QueryWindows;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    /// <summary>
    /// A command to that scripts a candidate (under the Command cursor) as an alter statement. 
    /// </summary>
    public class ScriptAsAlterCommand : DefaultCommandImpl
    {
        private readonly IQueryWindowFactory _queryWindowFactory;
        private readonly IDTECommandExecutor _commandExecutor;
        private readonly IEditorWindowController _editorWindowController;

        public ScriptAsAlterCommand(string commandName, string caption, 
            IQueryWindowFactory queryWindowFactory, IDTECommandExecutor commandExecutor,
            IEditorWindowController editorWindowController) : base(commandName, caption, MenuIcons.None, "SQL::F12")
        {
            _queryWindowFactory = queryWindowFactory;
            _commandExecutor = commandExecutor;
            _editorWindowController = editorWindowController;
        }

        protected override void DoAction()
        {
            var currentEditorWindow = _editorWindowController.CurrentEditorWindow;
            if (currentEditorWindow != null)
            {
                // Database-project windows use the host's own navigation instead of scripting an
                // ALTER statement.
                if (currentEditorWindow.IsConnectedToDatabaseProject())
                {
                    _commandExecutor.ExecuteCommand("Edit.GoToDefinition");
                }
                else
                {
                    var candidateAtCaret = currentEditorWindow.GetHoverPromptCandidateAtCaret();
                    // The type pattern fails on null as well as on candidates that cannot be
                    // altered, so both cases do nothing and show no message.
                    if (candidateAtCaret is IAlterCandidate alterCandidate)
                    {
                        var query = new QueryWindowForAlterCandidates(_queryWindowFactory, alterCandidate);
                        query.Show();
                    }
                }
            }
        }

        /// <summary>
        /// This rule matches the rename command: a null editor window falls through ?? true and the
        /// command is hidden.
        /// </summary>
        public override CommandStatus Status =>
            _editorWindowController.CurrentEditorWindow?.CaretPosition.IsEmptyPosition ?? true ? CommandStatus.HiddenAndDisabled : CommandStatus.Enabled;
    }
}
