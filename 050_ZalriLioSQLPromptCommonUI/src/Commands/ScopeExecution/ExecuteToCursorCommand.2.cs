/*
 * Runs everything from the start of the script through the end of the statement under the caret,
 * bound to Ctrl+Shift+F5 in the SQL context. DoAction and Status match the other scope commands.
 * The difference lies in the nested provider, which reuses statement scoping and then widens the
 * start of the range to the beginning of the text. ScopeExecutor consumes that range and, when
 * scoping fails, the provider's errors, without knowing which kind of scope it was given.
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
    using ZalriLio.SqlPrompt.Metadata.Format;
    
    
    public class ExecuteToCursorCommand : DefaultCommandImpl
    {
        
        private readonly IEditorWindowController _editorWindowController;
        
        public ExecuteToCursorCommand(string commandName, string caption, IEditorWindowController editorWindowController) : 
                base(commandName, caption, MenuIcons.None, new string[] {
                        "SQL::Ctrl+Shift+F5"})
        {
            this._editorWindowController = editorWindowController;
        }
        
        protected override void DoAction()
        {
            // Nothing runs when no editor window is open.
            if ((this._editorWindowController.CurrentEditorWindow != null))
            {
                ExecuteToCursorScopeProvider scopeProvider = new ExecuteToCursorScopeProvider();
                ScopeExecutor executor = new ScopeExecutor(this._editorWindowController.CurrentEditorWindow, scopeProvider);
                // Must be hooked up before DoExecuteScope, or any error message raised during that
                // call is dropped.
                executor.OnErrors += ((message) =>
                        {
                            string caption = string.Format("{0} - {1}", ProductInfo.ProductName, "Execute to cursor");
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
                // Supported alone is returned when either check fails.
                return CommandStatus.Supported;
            }
        }
        
        /// <summary>
        /// Wraps a statement scope provider, keeping its end offset but forcing the start offset to
        /// zero.
        /// </summary>
        private class ExecuteToCursorScopeProvider : IScriptCursorScopeProvider
        {
            /// <summary>
            /// Created once per provider instance and consulted for both the scope and the errors,
            /// so GetErrors reports what the last TryGetScope call produced.
            /// </summary>
            private readonly IScriptCursorScopeProvider _scriptCursorScopeProvider;
            public ExecuteToCursorScopeProvider()
            {
                this._scriptCursorScopeProvider = new ScriptStatementCursorScopeProvider();
            }
            /// <summary>
            /// Delegates so parse errors from statement scoping are the ones highlighted when no
            /// scope is found.
            /// </summary>
            public IScriptError[] GetErrors()
            {
                return _scriptCursorScopeProvider.GetErrors();
            }
            public bool TryGetScope(string script, int cursorIndex, out int startIndex, out int endIndex)
            {
                // For example, if the caret's statement spans offsets 120 to 180, the result
                // becomes 0 to 180, so all earlier statements run as well.
                if(_scriptCursorScopeProvider.TryGetScope(script, cursorIndex, out startIndex, out endIndex))
                {
                    startIndex = 0;
                    return true;
                }
                // On failure the out values are whatever the inner provider set, and the caller
                // ignores them.
                return false;
            }
        }
    }
}
