/*
 * Runs the single SQL statement under the caret in the current editor window, using a
 * statement-scope provider inside a ScopeExecutor. Errors raised through OnErrors appear in a
 * message box titled with the product name.
 */
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Core.Utils;
using ZalriLio.SqlPrompt.Engine.ScriptDomInterop.ScriptCursorScope;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.ScopeExecution
{
    public sealed class ExecuteCurrentStatementCommand : DefaultCommandImpl
    {
        private readonly IEditorWindowController _editorWindowController;

        public ExecuteCurrentStatementCommand(string commandName, string caption, IEditorWindowController editorWindowController)
            : base(commandName, caption, MenuIcons.None, new[] { "SQL::Shift+F5" })
        {
            _editorWindowController = editorWindowController;
        }

        protected override void DoAction()
        {
            var window = _editorWindowController.CurrentEditorWindow;
            if (window == null)
                return;

            var scriptCursorScopeProvider = new ScriptStatementCursorScopeProvider();
            var scopeExecutor = new ScopeExecutor(window, scriptCursorScopeProvider);

            // The handler is attached before DoExecuteScope because the executor raises OnErrors
            // during that call and would otherwise have no subscriber.
            scopeExecutor.OnErrors += message =>
            {
                var messageBoxTitle = ProductInfo.ProductName + " - Execute current statement";
                MessageBox.Show(message, messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            };

            scopeExecutor.DoExecuteScope();
        }

        /// <summary>
        /// Enabled needs both a current window and a non-empty caret position. A missing window
        /// makes the comparison null == false, which is false, leaving only Supported.
        /// </summary>
        public override CommandStatus Status => _editorWindowController.CurrentEditorWindow?.CaretPosition.IsEmptyPosition == false ? CommandStatus.Supported | CommandStatus.Enabled : CommandStatus.Supported;
    }
}
