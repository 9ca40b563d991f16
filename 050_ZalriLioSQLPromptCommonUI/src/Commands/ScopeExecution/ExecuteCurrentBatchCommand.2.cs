/*
 * Runs only the batch around the caret in the active editor window, bound to Shift+Alt+F5 in the
 * SQL context. DoAction builds a ScopeExecutor with a batch scope provider and hooks its error
 * event to a message box before executing. Status enables the command only when an editor window
 * is open and its caret position is not empty.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Commands.ScopeExecution
{
    using System.Runtime.CompilerServices;
    using ZalriLio.SqlPrompt.Core.Options.Persistence;
    using ZalriLio.SqlPrompt.Core;
    using ZalriLio.ScriptDomInterop.ScriptCursorScope;
    using ZalriLio.SQLPrompt.CommonUI.Options;
    using ZalriLio.SqlPrompt.Metadata;
    using ZalriLio.SqlPrompt.Metadata.Commands;
    
    
    public class ExecuteCurrentBatchCommand : DefaultCommandImpl
    {
        
        private readonly IEditorWindowController _editorWindowController;
        
        public ExecuteCurrentBatchCommand(string commandName, string caption, IEditorWindowController editorWindowController) : 
                base(commandName, caption, MenuIcons.None, new string[] {
                        "SQL::Shift+Alt+F5"})
        {
            this._editorWindowController = editorWindowController;
        }
        
        protected override void DoAction()
        {
            // With no editor window open the action does nothing and shows no message.
            if ((this._editorWindowController.CurrentEditorWindow != null))
            {
                ScriptBatchCursorScopeProvider scopeProvider = new ScriptBatchCursorScopeProvider();
                ScopeExecutor executor = new ScopeExecutor(this._editorWindowController.CurrentEditorWindow, scopeProvider);
                // The handler must be attached before DoExecuteScope, because the executor raises
                // OnErrors inside that call and only when a subscriber is present.
                executor.OnErrors += ((message) =>
                        {
                            string caption = string.Format("{0} - {1}", ProductInfo.ProductName, "Execute current batch");
                            System.Windows.Forms.MessageBox.Show(message, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        });
                executor.DoExecuteScope();
            }
        }
        
        public override CommandStatus Status
        {
            get
            {
                if ((this._editorWindowController.CurrentEditorWindow != null))
                {
                    if (!this._editorWindowController.CurrentEditorWindow.CaretPosition.IsEmptyPosition)
                    {
                        return (CommandStatus.Enabled | CommandStatus.Supported);
                    }
                }
                // Reached both when there is no editor window and when the caret position is
                // empty, so the command stays Supported but lacks the Enabled flag.
                return CommandStatus.Supported;
            }
        }
    }
}
