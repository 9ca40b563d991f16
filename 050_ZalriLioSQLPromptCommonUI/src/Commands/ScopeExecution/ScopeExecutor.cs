/*
 * Turns a caret position into a text range and runs it in the editor. It reads the whole script
 * and the caret's index, asks the injected provider for a range, and executes that selection. When
 * no range is found, it marks each reported error in the editor and raises OnErrors with one
 * summary message.
 */
using Format.Engine;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor.Markers;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.ExtensionMethods;
using System;
using System.Linq;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.ScopeExecution
{
    // 027 also has an older CommonUI.Editor.Selection; the markers and the editor take this one.
    using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

    internal sealed class ScopeExecutor
    {
        private readonly IEditorWindow _window;
        private readonly IScriptCursorScopeProvider _cursorScopeProvider;

        public ScopeExecutor(IEditorWindow window, IScriptCursorScopeProvider cursorScopeProvider)
        {
            _window = window;
            _cursorScopeProvider = cursorScopeProvider;
        }

        /// <summary>
        /// Raised at most once per DoExecuteScope call, and only when the scope lookup fails and
        /// errors were reported.
        /// </summary>
        public event Action<string> OnErrors;

        internal void DoExecuteScope()
        {
            if (_window == null)
                return;

            var script = _window.ScriptProvider.GetAllText();

            script = script.Replace('\\', '/');

            // The provider works on character offsets, so the caret's position is converted to an
            // index into the same text.
            var position = _window.ScriptProvider.IndexFromPosition(_window.CaretPosition);

            if (_cursorScopeProvider.TryGetScope(script, position, out var startIndex, out var endIndex))
            {
                var selection = new Selection(startIndex, endIndex, _window.ScriptProvider);

                _window.ExecuteSelection(selection);
            }
            else
            {
                var scriptErrors = _cursorScopeProvider.GetErrors();
                // If the lookup fails and no errors are reported, nothing is executed, marked or
                // shown.
                if (scriptErrors.Any())
                {
                    foreach (var scriptError in scriptErrors)
                    {
                        var marker = new RefactorErrorMarker(
                            new Selection(scriptError.StartOffset, scriptError.EndOffset, _window.ScriptProvider),
                            scriptError.Details);

                        _window.AddMarker(marker);
                    }

                    var message = "SQL Prompt was unable to execute the current statement due to errors in the script." +
                        Environment.NewLine + Environment.NewLine + "The problem areas have been highlighted in the script.";

                    // With no subscriber, the error markers still appear but no message is shown.
                    OnErrors?.Invoke(message);
                }
            }
        }
    }
}
