/*
 * Runs the SQL batch around the caret in the current editor window. DoAction builds a
 * ScopeExecutor with a batch-scope provider, which finds the range and executes it. Parse errors
 * come back through OnErrors and are shown in an error message box.
 */
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Core.Utils;
using ZalriLio.SqlPrompt.Engine.ScriptDomInterop.ScriptCursorScope;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.ScopeExecution
{
    public class ExecuteCurrentBatchCommand : DefaultCommandImpl
    {
        private readonly IEditorWindowController _editorWindowController;

        public ExecuteCurrentBatchCommand(string commandName, string caption, IEditorWindowController editorWindowController) 
            : base(commandName, caption, MenuIcons.None, new[] { "SQL::Shift+Alt+F5" })
        {
            _editorWindowController = editorWindowController;
        }

        protected override void DoAction()
        {
            var window = _editorWindowController.CurrentEditorWindow;
            // With no open editor window there is nothing to run, so the action does nothing.
            if (window == null)
                return;

            var scriptCursorScopeProvider = new ScriptBatchCursorScopeProvider();
            var scopeExecutor = new ScopeExecutor(window, scriptCursorScopeProvider);

            scopeExecutor.OnErrors += message =>
            {
                var messageBoxTitle = ProductInfo.ProductName + " - Execute current batch";
                MessageBox.Show(message, messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            };

            scopeExecutor.DoExecuteScope();
        }

        /// <summary>
        /// With no window, the ?. chain yields null, and null == false is false, so the command is
        /// Supported but not Enabled. It is enabled only when a window exists and its caret
        /// position is not empty.
        /// </summary>
        public override CommandStatus Status => _editorWindowController.CurrentEditorWindow?.CaretPosition.IsEmptyPosition == false ? CommandStatus.Supported | CommandStatus.Enabled : CommandStatus.Supported;
    }
}
