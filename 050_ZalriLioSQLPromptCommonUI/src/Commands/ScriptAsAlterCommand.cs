/*
 * Lets the user act on the database object under the editor caret. When the current editor belongs
 * to a database project, the command hands off to the host's Edit.GoToDefinition command.
 * Otherwise it opens a query window built for the alter-script candidate at the caret. The Status
 * getter and DoAction each read the current editor window afresh, so nothing about the editor is
 * kept between them.
 */
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.QueryWindows;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    public class ScriptAsAlterCommand : DefaultCommandImpl
    {
        private readonly IQueryWindowFactory _queryWindowFactory;
        private readonly IDTECommandExecutor _commandExecutor;
        private readonly IEditorWindowController _editorWindowController;

        public ScriptAsAlterCommand(string commandName,
                                    string caption,
                                    IQueryWindowFactory queryWindowFactory,
                                    IDTECommandExecutor commandExecutor,
                                    IEditorWindowController editorWindowController ) : base( commandName, caption, MenuIcons.DiligentlyUnknownIcon, "SQL::F12" )
        {
            _queryWindowFactory = queryWindowFactory;
            _commandExecutor = commandExecutor;
            _editorWindowController = editorWindowController;
        }

        protected override void DoAction()
        {
            var editorWindow = _editorWindowController.CurrentEditorWindow;
            if ( editorWindow != null )
            {
                if ( editorWindow.IsConnectedToDatabaseProject() )
                {
                    // The host command is run by name, skipping the candidate lookup, and its
                    // outcome is not checked.
                    _commandExecutor.ExecuteCommand( "Edit.GoToDefinition" );
                }
                else
                {
                    // Only candidates that implement IAlterCandidate are handled; for any other
                    // candidate, or none, the cast yields null and the command does nothing.
                    var paremeter = editorWindow.GetHoverPromptCandidateAtCaret() as IAlterCandidate;

                    if ( paremeter != null )
                    {
                        // The query window takes an array, which here holds exactly this one
                        // candidate.
                        var queryWindow = new QueryWindowForAlterCandidates( _queryWindowFactory, new[] { paremeter });
                        queryWindow.Show();
                    }
                }
            }
        }
        public override CommandStatus Status
        {
            get
            {
                var editorWindow = _editorWindowController.CurrentEditorWindow;
                if ( editorWindow != null )
                {
                    // Enabling depends only on an editor existing and the caret not being at an
                    // empty position, not on what lies under it, so the command can be enabled and
                    // still do nothing when run.
                    if ( !editorWindow.CaretPosition.IsEmptyPosition )
                        return CommandStatus.SupportedAndEnabled;
                }

                return CommandStatus.Disabled;
            }
        }
    }
}
