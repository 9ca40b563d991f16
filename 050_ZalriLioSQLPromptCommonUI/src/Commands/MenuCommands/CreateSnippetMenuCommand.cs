/*
 * A menu entry that creates a snippet from the current editor window. Each execution builds a
 * fresh CreateSnippetCommand from the stored controller, snippets editor and snippet source, so no
 * state carries over between uses. It supplies no caption and is never checked.
 */
using ZalriLio.SqlPrompt.Engine.Snippets.Loading;
using ZalriLio.SqlPrompt.Engine.Snippets.Saving;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SQLPrompt.CommonUI.Commands.Menu;
using ZalriLio.SQLPrompt.CommonUI.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands
{
    public sealed class CreateSnippetMenuCommand : IMenuCommand
    {
        private readonly ILicensingStatus _licensingStatus;
        private readonly IEditorWindowController _editorWindowController;
        private readonly ISnippetsEditor _snippetsEditor;
        private readonly ISnippetsSource _snippetsSource;

        public CreateSnippetMenuCommand(
            ILicensingStatus licensingStatus,
            IEditorWindowController editorWindowController, 
            ISnippetsEditor snippetsEditor, 
            ISnippetsSource snippetsSource)
        {
            _licensingStatus = licensingStatus;
            _editorWindowController = editorWindowController;
            _snippetsEditor = snippetsEditor;
            _snippetsSource = snippetsSource;
        }

        public string Text => null;

        /// <summary>
        /// Visible also requires a non-empty selection, which Enabled does not. With an empty
        /// selection in a licensed editor window, the entry is enabled but hidden.
        /// </summary>
        public bool Visible =>
            _licensingStatus.IsEnabled &&
            _editorWindowController.CurrentEditorWindow != null &&
            !_editorWindowController.CurrentEditorWindow.Selection.IsEmpty;


        public bool Enabled => _licensingStatus.IsEnabled && _editorWindowController.CurrentEditorWindow != null;

        public bool Checked => false;

        public void Execute()
        {
            // The command takes its name from CommonCommandNames.CreateSnippet and gets an empty
            // string as its second argument.
            new CreateSnippetCommand(
                CommonCommandNames.CreateSnippet.Name(),
                string.Empty,
                _editorWindowController,
                _snippetsEditor,
                _snippetsSource)
            .Execute();
        }
    }
}
