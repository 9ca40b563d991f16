using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Refactor;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    /// <summary>
    /// A command to inline an exec from the menu or a keyboard shortcut.
    /// </summary>
    public class InlineExecCommand : EditorWindowCommand
    {
        public InlineExecCommand(string name, string caption, IEditorWindowController editorWindowController)
            : base(name, caption, Refactor.Refactor.InlineExec, editorWindowController, null, true, MenuIcons.None, new[] { "SQL::Ctrl+B, Ctrl+I" })
        {
        }
    }
}
