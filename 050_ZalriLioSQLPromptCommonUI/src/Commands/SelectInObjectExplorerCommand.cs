/*
 * Selects in Object Explorer the database object found under the editor caret. DoAction takes the
 * hover candidate at the caret and keeps it only if it implements IDbObject. It then hands the
 * candidate to a new DbObjectSelectionManager created with true. The synonym variant of this
 * command passes false instead and uses a different shortcut.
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
    public class SelectInObjectExplorerCommand : DefaultCommandImpl
    {
        private readonly IObjectExplorer _objectExplorer;
        private readonly IEditorWindowController _editorWindowController;

        public SelectInObjectExplorerCommand(IObjectExplorer objectExplorer,
                                             string commandName,
                                             string caption,
                                             IEditorWindowController editorWindowController) : base(commandName, caption, MenuIcons.DiligentlyUnknownIcon, @"SQL::Ctrl+F12")
        {
            _objectExplorer = objectExplorer;
            _editorWindowController = editorWindowController;
        }

        protected override void DoAction()
        {
            var editorWindow = _editorWindowController.CurrentEditorWindow;
            // A missing editor window, or a caret candidate that is not an IDbObject, ends the
            // action without effect.
            if (editorWindow == null) return;

            var parameter = editorWindow.GetHoverPromptCandidateAtCaret() as IDbObject;
            if (parameter == null) return;

            // A fresh selection manager is created on every run, and the result of
            // TrySelectInObjectExplorer is not checked.
            var objectExplorerSelectionManager = new DbObjectSelectionManager(true, _objectExplorer);
            objectExplorerSelectionManager.TrySelectInObjectExplorer(parameter);
        }

        public override CommandStatus Status
        {
            get
            {
                var editorWindow = _editorWindowController.CurrentEditorWindow;
                if (editorWindow != null)
                {
                    // Enabled whenever there is an editor and the caret is not at an empty
                    // position, regardless of whether a database object lies under it.
                    if (!editorWindow.CaretPosition.IsEmptyPosition)
                        return CommandStatus.SupportedAndEnabled;
                }

                return CommandStatus.Disabled;
            }
        }
    }
}
