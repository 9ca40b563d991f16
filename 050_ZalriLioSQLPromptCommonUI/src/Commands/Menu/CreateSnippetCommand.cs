using System;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Views;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SqlPrompt.Engine.Snippets.Loading;
using ZalriLio.SqlPrompt.Engine.Snippets.Saving;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Menu
{
    /// <summary>
    /// Written from the callers (050's CreateSnippetMenuCommand, 053's OleCommandCreateSnippet):
    /// makes a new snippet of the text selected in the current editor window. The snippet editor
    /// opens over a new snippet whose code is the selection; saved, it goes into the snippet
    /// store (replacing one with the same shortcut, which the editor asks about first). With no
    /// editor window or an empty selection there is nothing to make a snippet of, and nothing
    /// opens (both callers hide the command then).
    /// </summary>
    public class CreateSnippetCommand : DefaultCommandImpl
    {
        private readonly IEditorWindowController _editorWindowController;
        private readonly ISnippetsEditor _snippetsEditor;
        private readonly ISnippetsSource _snippetsSource;

        public CreateSnippetCommand(string name, string caption, IEditorWindowController editorWindowController, ISnippetsEditor snippetsEditor, ISnippetsSource snippetsSource)
            : base(name, caption)
        {
            _editorWindowController = editorWindowController;
            _snippetsEditor = snippetsEditor;
            _snippetsSource = snippetsSource;
        }

        /// <summary>
        /// The older form: the store is the snippet manager.
        /// </summary>
        public CreateSnippetCommand(string name, string caption, IEditorWindowController editorWindowController)
            : this(name, caption, editorWindowController, SnippetManager.GetSnippetManager(), SnippetManager.GetSnippetManager())
        {
        }

        protected override void DoAction()
        {
            var window = _editorWindowController.CurrentEditorWindow;
            if (window == null || window.Selection.IsEmpty)
                return;

            var selection = window.Selection.Normalised;
            CreateSnippet(window.ScriptProvider.GetText(selection.Start, selection.End));
        }

        /// <summary>
        /// A new snippet of the code, as the user completes it in the snippet editor, saved.
        /// </summary>
        internal void CreateSnippet(string code)
        {
            var snippet = EditNewSnippet(code);
            if (snippet == null)
                return;

            using (_snippetsEditor.Lock())
            {
                _snippetsEditor.AddOrUpdateSnippet(snippet.Shortcut, snippet.Description, snippet.Code, snippet.IsShared, snippet.Placeholders.ToList());
            }
        }

        /// <summary>
        /// Opens the snippet editor over a new snippet holding the code; the snippet as saved
        /// there, or null when the editor is cancelled.
        /// </summary>
        protected virtual Snippet EditNewSnippet(string code)
        {
            var viewModel = new SnippetViewModel(string.Empty, string.Empty, code, new PlaceholdersViewModel(new PlaceholderViewModel[0]));
            using (var form = new AddEditSnippetForm(viewModel, ShortcutExists))
            {
                return form.ShowDialog() == DialogResult.OK ? viewModel.GetSnippet() : null;
            }
        }

        /// <summary>
        /// Shortcuts match ignoring case, as the snippet manager keys them.
        /// </summary>
        protected bool ShortcutExists(string shortcut)
        {
            return _snippetsSource.GetSnippets().Any(s => string.Equals(s.Shortcut, shortcut, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
