/*
 * Executes everything from the start of the script through the end of the statement that holds the
 * caret. A private provider wraps the statement provider and widens its range to begin at index
 * zero. ScopeExecutor then selects and runs that range, and failures are shown in an error message
 * box.
 */
using Format.Engine;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Core.Utils;
using ZalriLio.SqlPrompt.Engine.ScriptDomInterop.ScriptCursorScope;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Editor;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.ScopeExecution
{
    public class ExecuteToCursorCommand : DefaultCommandImpl
    {
        private readonly IEditorWindowController _editorWindowController;

        public ExecuteToCursorCommand(string commandName, string caption, IEditorWindowController editorWindowController) 
            : base(commandName, caption, MenuIcons.None, new[] { "SQL::Ctrl+Shift+F5" })
        {
            _editorWindowController = editorWindowController;
        }

        protected override void DoAction()
        {
            var window = _editorWindowController.CurrentEditorWindow;
            if (window == null)
                return;

            var scriptCursorScopeProvider = new ExecuteToCursorScopeProvider();
            var scopeExecutor = new ScopeExecutor(window, scriptCursorScopeProvider);

            scopeExecutor.OnErrors += message =>
            {
                var messageBoxTitle = ProductInfo.ProductName + " - Execute to cursor";
                MessageBox.Show(message, messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            };

            scopeExecutor.DoExecuteScope();
        }

        public override CommandStatus Status => _editorWindowController.CurrentEditorWindow?.CaretPosition.IsEmptyPosition == false ? CommandStatus.Supported | CommandStatus.Enabled : CommandStatus.Supported;

        /// <summary>
        /// Adapter over the statement provider: it reuses that provider's parse and its errors, and
        /// changes only the start of the range.
        /// </summary>
        private class ExecuteToCursorScopeProvider : IScriptCursorScopeProvider
        {
            private readonly IScriptCursorScopeProvider _scriptCursorScopeProvider;

            public ExecuteToCursorScopeProvider()
            {
                _scriptCursorScopeProvider = new ScriptStatementCursorScopeProvider();
            }

            /// <summary>
            /// Forwards to the same inner provider instance that TryGetScope calls, so both calls
            /// go to one object.
            /// </summary>
            public IScriptError[] GetErrors()
            {
                return _scriptCursorScopeProvider.GetErrors();
            }

            public bool TryGetScope(string script, int cursorIndex, out int startIndex, out int endIndex)
            {
                if (_scriptCursorScopeProvider.TryGetScope(script, cursorIndex, out startIndex, out endIndex))
                {
                    // The inner end is kept but the start is reset. For example, a statement at
                    // 40..60 with the caret inside yields 0..60. On failure, the out values are
                    // left as the inner provider set them.
                    startIndex = 0;
                    return true;
                }
                return false;
            }
        }
    }
}
