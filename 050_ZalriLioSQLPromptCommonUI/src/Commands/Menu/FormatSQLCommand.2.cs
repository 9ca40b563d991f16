/*
 * Menu command captioned "&Format SQL" that passes the editor window to Refactor.LayOutSql and is
 * bound to two SQL-scope chords.
 */
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Refactor;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Menu
{
    class FormatSqlCommand : EditorWindowCommand
    {
        public FormatSqlCommand(string name, IEditorWindowController editorWindowController)
            : base(name, "&Format SQL", InvokeFormat, editorWindowController, null, true, SqlPrompt.Metadata.MenuIcons.None, new[] {"SQL::Ctrl+K, Ctrl+Y", "SQL::Ctrl+B, Ctrl+L"})
        {
        }

        /// <summary>
        /// It is static because a method passed inside the base-constructor call cannot refer to
        /// the instance.
        /// </summary>
        private static void InvokeFormat(IEditorWindow editorWindow)
        {
            Refactor.Refactor.LayOutSql(editorWindow);
        }
    }
}
