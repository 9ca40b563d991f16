/*
 * Selects in Object Explorer the database object under the editor caret, using a
 * DbObjectSelectionManager created with false where SelectInObjectExplorerCommand passes true.
 * Apart from that flag, the Ctrl+Shift+F12 shortcut string and internal visibility, it mirrors
 * that command.
 */
using ZalriLio.SQLPrompt.CommonUI.ObjectExplorer;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer;
using IObjectExplorer = ZalriLio.SqlPrompt.Shell.ObjectExplorer.IObjectExplorer;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    internal class SelectSynonymInObjectExplorerCommand : DefaultCommandImpl
    {
        private readonly IObjectExplorer _objectExplorer;
        private readonly IEditorWindowController _editorWindowController;

        public SelectSynonymInObjectExplorerCommand(IObjectExplorer objectExplorer,
                                                           string commandName,
                                                           string caption,
                                                           IEditorWindowController editorWindowController) : base(commandName, caption, MenuIcons.DiligentlyUnknownIcon, @"SQL::Ctrl+Shift+F12")
        {
            _objectExplorer = objectExplorer;
            _editorWindowController = editorWindowController;
        }

        protected override void DoAction()
        {
            var editorWindow = _editorWindowController.CurrentEditorWindow;
            // The action ends without effect when no editor is open or when the caret candidate
            // does not implement IDbObject.
            if (editorWindow == null) return;

            var parameter = editorWindow.GetHoverPromptCandidateAtCaret() as IDbObject;
            if (parameter == null) return;

            // The false argument is the only behavioural difference from the non-synonym command;
            // what it changes is decided inside DbObjectSelectionManager.
            var objectExplorerSelectionManager = new DbObjectSelectionManager(false, _objectExplorer);
            objectExplorerSelectionManager.TrySelectInObjectExplorer(parameter);
        }

        public override CommandStatus Status
        {
            get
            {
                var editorWindow = _editorWindowController.CurrentEditorWindow;
                if (editorWindow != null)
                {
                    // Status does not inspect the candidate, so the command can be enabled when
                    // nothing selectable is at the caret.
                    if (!editorWindow.CaretPosition.IsEmptyPosition)
                        return CommandStatus.SupportedAndEnabled;
                }

                return CommandStatus.Disabled;
            }
        }
    }
}
