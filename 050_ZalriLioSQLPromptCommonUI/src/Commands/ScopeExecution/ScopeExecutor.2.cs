/*
 * Runs the part of an editor window's script chosen by a pluggable scope provider, or marks the
 * parse errors when no part can be chosen. It reads the full text and the caret offset, asks the
 * provider for a start and end offset, and executes that range as a selection. When scoping fails
 * it adds an error marker for each error the provider reports and raises OnErrors with a fixed
 * message. The provider is queried in that order, TryGetScope before GetErrors, so the errors
 * match the attempt just made.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Commands.ScopeExecution
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using ZalriLio.SqlPrompt.Core.Options.Persistence;
    using ZalriLio.SqlPrompt.Core;
    using ZalriLio.SQLPrompt.CommonUI.Editor;
    using ZalriLio.SQLPrompt.CommonUI.Editor.Markers;
    using ZalriLio.SqlPrompt.Metadata;
    using ZalriLio.SqlPrompt.Metadata.Editor;
    using ZalriLio.SqlPrompt.Metadata.Format;
    
    
    internal sealed class ScopeExecutor
    {
        
        private readonly IEditorWindow _window;
        
        private readonly IScriptCursorScopeProvider _cursorScopeProvider;
        
        /// <summary>
        /// Optional listener for the user-facing error text; raised only when scoping fails and the
        /// provider returned at least one error.
        /// </summary>
        public event System.Action<string> OnErrors;

        public ScopeExecutor(IEditorWindow window, IScriptCursorScopeProvider cursorScopeProvider)
        {
            this._window = window;
            this._cursorScopeProvider = cursorScopeProvider;
        }
        
        internal void DoExecuteScope()
        {
            if ((this._window != null))
            {
                string scopeScript = this._window.ScriptProvider.GetAllText();
                // A char-for-char replacement keeps the length unchanged, so offsets found in this
                // copy still line up with the editor's own text.
                scopeScript = scopeScript.Replace('\\', '/');
                // Converts the caret position into a character offset within the text read above.
                int cursorIndex = this._window.ScriptProvider.IndexFromPosition(this._window.CaretPosition);
                int startIndex;
                int endIndex;
                Selection selection;
                if (this._cursorScopeProvider.TryGetScope(scopeScript, cursorIndex, out startIndex, out endIndex))
                {
                    // The selection is built against the window's script provider, so the range
                    // maps onto the editor's text.
                    selection = new Selection(startIndex, endIndex, this._window.ScriptProvider);
                    this._window.ExecuteSelection(selection);
                    return;
                }
                // If scoping fails and no errors are returned, the method ends with no execution,
                // no markers and no message.
                IScriptError[] errors = this._cursorScopeProvider.GetErrors();
                if (errors.Any())
                {
                    foreach(var error in errors)
                    {
                        // Each error's offsets become a highlighted marker carrying the error
                        // details.
                        var marker = new RefactorErrorMarker(new Selection(error.StartOffset, error.EndOffset, this._window.ScriptProvider), error.Details);
                        this._window.AddMarker(marker);
                    }
                    string errorMessage = "SQL Prompt was unable to execute the current statement due to errors in the script." + Environment.NewLine + Environment.NewLine + "The problem areas have been highlighted in the script.";
                    // The null check lets the executor run with no subscriber, in which case
                    // markers are added but no message is raised.
                    if(OnErrors != null)
                    {
                        OnErrors(errorMessage);
                    }
                }
            }
        }
    }
}
