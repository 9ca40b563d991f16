/*
 * Entry points for the editor's refactoring and analysis commands. Text refactorings get
 * RefactoringSource lists from RefactorEngine and pass them to RunRefactorings. RunRefactorings
 * reports usage, clears the previous session's state and runs the list through RunTask under a
 * progress dialog. Results come back through UpdateEditorText, which moves onto the editor's
 * thread before applying them. Analysis commands run AnalysisEngine tasks through the same RunTask
 * and get their outcome from callbacks that set locals or add markers. Usage goes through the
 * shared s_UsageReporter, except in LayOutSql, which fetches its own reporter.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor.Markers;
using ZalriLio.SQLPrompt.CommonUI.Forms;
using ZalriLio.SQLPrompt.CommonUI.Text;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.ProductUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Reporting;
using ZalriLio.SqlPrompt.Core;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Engine.Progress;
using ZalriLio.SqlPrompt.Metadata.Exceptions;
using ZalriLio.SqlPrompt.Metadata.Format;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Refactor;
using ZalriLio.ScriptDomInterop.Format;
using ZalriLio.SqlPrompt.Core.Extensions;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor
{
    public static class Refactor
    {
        /// <summary>
        /// Returns null when the engine has no default database, and callers pass that null grammar
        /// on to RefactorEngine.
        /// </summary>
        private static ISqlGrammar GetGrammar(IEditorWindow editor)
        {
            return editor.PromptEngine.DefaultDatabase?.ServerOwner.Grammar;
        }

        /// <summary>
        /// Formats the whole script with the format actions RefactorEngine offers for this editor.
        /// When it offers none, the layout refactoring built from the current layout and UI options
        /// is used instead. The style, elapsed seconds and original size are then reported as
        /// formatting usage.
        /// </summary>
        public static void LayOutSql(IEditorWindow editor)
        {
            var engine = editor.PromptEngine;
            var grammar = GetGrammar(editor);
            var adapter = new FormatterFactory();
            var refactoringSources = RefactorEngine.GetFormatSqlActions(engine, grammar, editor, adapter).ToList();
            // Measured before any refactoring runs, so the reported size is the script's UTF-8
            // byte count before formatting; for example, ten ASCII characters plus one 'é' give
            // 12.
            int originalLength = Encoding.UTF8.GetByteCount(editor.ScriptProvider.GetAllText());
            if (!refactoringSources.Any())
            {
                refactoringSources = RefactorEngine.GetLayoutRefactoring(editor.Options.ILayoutOptions,
                                                                         editor.Options.IUIOptions, adapter).ToList();
            }
            // The timing covers the whole RunRefactorings call, not only the formatter's own work.
            var stopwatch = Stopwatch.StartNew();
            RunRefactorings(editor, refactoringSources);
            double formatSeconds = stopwatch.Elapsed.TotalSeconds;
            // Built after the run, but the length it carries is still the pre-format byte count
            // captured above.
            var featurePayload = new Format.Engine.FeatureUsage.FormattingInvokedPayload(editor.Options.IUIOptions.FormatterActiveStyleName, formatSeconds, originalLength, editor.Options.ILayoutOptions);
            var eventType = FeatureUsageEventTypeFactory.FormattingInvoked(featurePayload.ToDictionary());
            var reporter = UsageReportingService.GetUsageReporter(true);
            reporter.ReportFeatureUsage(eventType);
            reporter.ReportProductUsage(ProductUsageEventType.FormattingInvoked);
        }

        public static void RecaseKeywords(IEditorWindow editor)
        {
            var sharedOptions = new FormatterFactory().CreateFormatter().GetSharedOptions(editor.Options.IUIOptions.FormatterActiveStyleName);
            RunRefactorings(editor, RefactorEngine.GetRecaseKeywordsRefactoring(editor.PromptEngine, GetGrammar(editor), sharedOptions));
        }

        public static void InsertSemicolons(IEditorWindow editor)
        {
            RunRefactorings(editor, RefactorEngine.GetSemicolonRefactoring(editor.PromptEngine.ServerVersion, editor.PromptEngine.DefaultDatabase));
        }

        public static void ExpandWildcards(IEditorWindow editor)
        {
            RunRefactorings(editor, RefactorEngine.GetExpandWildcardRefactoring(editor.PromptEngine, editor, editor.Options.IUIOptions, new FormatterFactory()));
        }

        public static void QualifyObjects(IEditorWindow editor)
        {
            RunRefactorings(editor, RefactorEngine.GetQualifyObjectNamesRefactoring(editor.Options.IEngineOptions, editor.PromptEngine.DefaultDatabase, editor.PromptEngine.ServerVersion));
        }

        public static void RemoveSquareBrackets(IEditorWindow editor)
        {
            RunRefactorings(editor, RefactorEngine.GetRemoveSquareBracketsRefactoring(editor.PromptEngine.ServerVersion, editor.PromptEngine.DefaultDatabase));
        }

        public static void AddSquareBrackets(IEditorWindow editor)
        {
            RunRefactorings(editor, RefactorEngine.GetAddSquareBracketsRefactoring(editor.PromptEngine.ServerVersion, editor.PromptEngine.DefaultDatabase));
        }

        public static void RemoveComments(IEditorWindow editor)
        {
            RunRefactorings(editor, RefactorEngine.GetRemoveCommentsRefactoring());
        }

        public static void UncommentSelection(IEditorWindow editor)
        {
            RunRefactorings(editor, RefactorEngine.GetUncommentSelectionRefactoring());
        }

        public static void CommentSelection(IEditorWindow editor)
        {
            RunRefactorings(editor, RefactorEngine.GetCommentSelectionRefactoring());
        }

        public static void AddCommasToSelection(IEditorWindow editor)
        {
            RunRefactorings(editor, RefactorEngine.GetAddCommasRefactoring());
        }

        public static void AddQuotesAndCommasToSelection(IEditorWindow editor)
        {
            RunRefactorings(editor, RefactorEngine.GetAddQuotesAndCommasRefactoring());
        }

        public static void DisableFormattingForSelection(IEditorWindow editor)
        {
            RunRefactorings(editor, RefactorEngine.GetDisableFormattingRefactoring(editor));
        }

        public static void CollapseWhitespace(IEditorWindow editor)
        {
            RunRefactorings(editor, RefactorEngine.GetUnformatRefactoring());
        }

        public static void InlineExec(IEditorWindow editor)
        {
            RunRefactorings(editor, RefactorEngine.GetInlineExecRefactoring(editor.PromptEngine, editor, new FormatterFactory()));
        }

        /// <summary>
        /// caretIndex goes straight to RefactorEngine rather than being read from the editor's
        /// caret here.
        /// </summary>
        public static void InsertIntoUpdate(IEditorWindow editor, int caretIndex)
        {
            RunRefactorings(
                editor,
                RefactorEngine.GetInsertIntoUpdateRefactoring(editor.PromptEngine.ServerVersion, caretIndex));
        }

        /// <summary>
        /// The autofix and its issue code are reported before the refactoring runs, so the usage is
        /// recorded even if the run later fails or is cancelled.
        /// </summary>
        public static void ApplyAutofix(
            IEditorWindow editor,
            string issueCode,
            Selection selection)
        {
            var eventType = FeatureUsageEventTypeFactory.CodeAnalysisIssueAutofixed(
                new Dictionary<string, object> { { "issueCode", issueCode } });
            s_UsageReporter.ReportFeatureUsage(eventType);
            s_UsageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);
            var refactoringSource = RefactorEngine.GetAutofix(
                issueCode,
                selection,
                editor.ScriptProvider,
                editor.PromptEngine,
                editor,
                editor.Options.IUIOptions);
            RunRefactorings(editor, refactoringSource);
        }

        /// <summary>
        /// This function will apply a list of core refactorings to the current editor.
        /// </summary>
        /// <param name="editor">The current editor window.</param>
        /// <param name="refactorings">The refactorings to be applied to the current text in the editor.</param>
        private static void RunRefactorings(IEditorWindow editor, IEnumerable<RefactoringSource> refactorings)
        {
            // Both checks come before any usage is reported or the editor is touched, so a null
            // argument leaves the editor as it was.
            if (refactorings == null)
            {
                throw new ArgumentNullException(nameof(refactorings));
            }

            if (editor == null)
            {
                throw new ArgumentNullException(nameof(editor));
            }

            s_UsageReporter.ReportProductUsage(ProductUsageEventType.ScriptRefactoring);

            // Close hot spot session before trying to refactor
            editor.CloseCurrentHotSpotSession();
            // Clears error markers left by an earlier run, so only this run's errors are shown.
            editor.RemoveMarkers<RefactorErrorMarker>();

            // A new highlighter is made for each run, so highlight ranges build up only across the
            // results of this run.
            var textHighlighter = new RefactoredTextHighlighter(editor);
            var refactoringErrorReporter = new RefactoringErrorReporter(editor);

            // The result callback may arrive off the editor's thread, which UpdateEditorText
            // handles. RunTask's result is not used here, so a cancellation simply ends the
            // command.
            RunTask(RefactorEngine.GetRefactorRunner(
                editor,
                refactorings,
                result => UpdateEditorText(editor, textHighlighter, result),
                refactoringErrorReporter));
        }

        /// <summary>
        /// Runs a task under the progress dialog and turns cancellation into RunResults.Canceled.
        /// Any other exception is rethrown as a RefactoringException that names the task running at
        /// the time, with the original exception kept as the inner one.
        /// </summary>
        private static RunResults RunTask(ITaskRunner taskRunner)
        {
            try
            {
                return ProgressDialog.ShowProgress(taskRunner);
            }
            catch (Exception exception)
            {
                if (!exception.IsOfType<OperationCanceledException>())
                {
                    throw new RefactoringException(
                        "External:" + taskRunner.CurrentTask,
                        "Refactorings failed to execute in external code. Likely a bug in the refactoring system. Last executed refactoring: '" +
                        taskRunner.CurrentTask + "'.",
                        exception);
                }
                // Cancelling counts as a normal outcome, so callers check for Success rather than
                // catching anything.
                return RunResults.Canceled;
            }
        }

        private static void UpdateEditorText(IEditorWindow editor, IRefactoredTextHighlighter textHighlighter, IRefactorResult result)
        {
            // The method re-enters itself on the editor's thread, where InvokeRequired is false,
            // so ApplyTo only ever runs there.
            if (editor.InvokeRequired)
            {
                editor.Invoke(new Action(() => UpdateEditorText(editor, textHighlighter, result)));
                return;
            }

            result.ApplyTo(editor, textHighlighter);
        }

        /// <summary>
        /// Returns the encapsulator captured by the task callback, or null if the callback never
        /// ran. A successful run with a zero-length selection counts as no SQL selected: the user
        /// sees an error box and null is returned. A failed or cancelled run returns whatever was
        /// captured, with no message.
        /// </summary>
        public static EncapsulateStoredProcedureResult EncapsulateStoredProcedure(IEditorWindow editor)
        {
            s_UsageReporter.ReportProductUsage(ProductUsageEventType.DatabaseRefactoring);

            EncapsulateStoredProcedureResult encapsulator = null;

            // Case sensitivity is checked on its own connection before the task starts, and is
            // false if the server can't be reached.
            bool isCaseSensitive = IsConnectedServerCaseSensitive(editor);
            var refactoringErrorReporter = new RefactoringErrorReporter(editor);

            var result = RunTask(AnalysisEngine.EncapsulateStoredProcedure(editor, isCaseSensitive, editor.Options.IEngineOptions, (esp) => encapsulator = esp, refactoringErrorReporter));
            // For example, Success with SelectionLength 42 returns the encapsulator, while Success
            // with SelectionLength 0 falls through to the message below.
            if (result != RunResults.Success || encapsulator == null || encapsulator.SelectionLength != 0)
            {
                return encapsulator;
            }

            MessageBox.Show(ErrorMessages.EncapsulatedNoSqlSelected, ErrorMessages.EncapsulatedNoSqlSelectedCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            encapsulator = null;
            return encapsulator;
        }

        public static void SummarizeScript(IEditorWindow editor)
        {
            var eventType = FeatureUsageEventTypeFactory.SummarizeScriptInvoked();
            s_UsageReporter.ReportFeatureUsage(eventType);

            ScriptSummaryNode root = null;
            int selectionStartOffset = 0;

            var refactoringErrorReporter = new RefactoringErrorReporter(editor);

            // The callback sets both locals. If it never runs, they stay null and 0, and a
            // successful run still opens the dialog with an empty list.
            var result = RunTask(AnalysisEngine.SummarizeScript(editor, (rootNode, startOffset) =>
            {
                root = rootNode;
                selectionStartOffset = startOffset;
            }, refactoringErrorReporter));
            if (result == RunResults.Success)
            {
                new ScriptSummary(root != null ? root.Children : Enumerable.Empty<ScriptSummaryNode>()) { LinkedEditor = editor, EditorSelectionStartOffset = selectionStartOffset, ScriptName = editor.ScriptName }.ShowDialog();
            }
        }

        /// <summary>
        /// Markers from a previous search are removed first, so each run shows only its own
        /// results; ReportUnusedVariables adds the new ones through the task callback.
        /// </summary>
        public static void MarkUnusedVariables(IEditorWindow editor)
        {
            editor.RemoveMarkers<RefactorVariableMarker>();
            var isCaseSensitive = IsConnectedServerCaseSensitive(editor);

            var refactoringErrorReporter = new RefactoringErrorReporter(editor);

            RunTask(AnalysisEngine.FindUnusedVariables(
                editor,
                isCaseSensitive,
                result => ReportUnusedVariables(editor, result),
                refactoringErrorReporter));
        }

        /// <summary>
        /// Asks the server whether its collation name contains '_CS_'. CHARINDEX gives the 1-based
        /// position, or 0 when the text is absent, and converting to bit turns any non-zero
        /// position into 1. So 'Latin1_General_CS_AS' gives true and 'Latin1_General_CI_AS' gives
        /// false. This reads the server's collation, not the current database's. Any failure, from
        /// connecting to casting the value, is logged and treated as case-insensitive.
        /// </summary>
        private static bool IsConnectedServerCaseSensitive(IEditorWindow editor)
        {
            try
            {
                using (var connection = editor.ConnectionCreator.CreateConnection(editor.ConnectionProperties, editor.Options.IEngineOptions.ConnectionTimeout))
                {
                    connection.Open();

                    using (var command = new SqlCommand("SELECT CONVERT(bit, CHARINDEX('_CS_', CAST(SERVERPROPERTY('Collation') AS nvarchar(100))))", connection))
                    {
                        command.CommandTimeout = 6000; // 100 minutes. No reason for it to take that long, just not enough time to time out.
                        return (bool)command.ExecuteScalar();
                    }
                }
            }
            catch (Exception exception)
            {
                LogService.GetLogger(typeof(Refactor)).Warn("Unable to determine database case-sensitivity - defaulting to case-insensitive behaviour", exception);
                return false;
            }
        }

        /// <summary>
        /// Adds one RefactorVariableMarker for each distinct area, scrolls the span covering all of
        /// them into view, and tells the user when nothing was found. If called from another
        /// thread, it re-invokes itself on the editor's thread first.
        /// </summary>
        private static void ReportUnusedVariables(IEditorWindow editor, IEnumerable<UnusedVariableMarker> unusedVariables)
        {
            if (editor.InvokeRequired)
            {
                editor.Invoke(new Action<IEditorWindow, IEnumerable<UnusedVariableMarker>>(ReportUnusedVariables), editor, unusedVariables);
                return;
            }

            // The bounds start at opposite ends, so the first kept marker sets both; later markers
            // widen them to the smallest start and the largest end.
            var startOffset = CaretPosition.End;
            var endOffset = CaretPosition.Beginning;
            var foundUnusedVariables = false;

            // Sorting by area puts markers for the same area next to each other, so comparing with
            // the last kept marker is enough to drop repeats. Within such a group, the one with
            // the lowest Type is kept.
            var sortedMarkers = unusedVariables.OrderBy(marker => marker.Area).ThenBy(marker => marker.Type);

            UnusedVariableMarker previousMarker = null;

            foreach (UnusedVariableMarker marker in sortedMarkers)
            {
                if (previousMarker == null || !previousMarker.Area.Equals(marker.Area))
                {
                    previousMarker = marker;
                    var refactorVariableMarker = new RefactorVariableMarker(marker);
                    editor.AddMarker(refactorVariableMarker);

                    foundUnusedVariables = true;

                    if (marker.Area.Start < startOffset)
                    {
                        startOffset = marker.Area.Start;
                    }

                    if (marker.Area.End > endOffset)
                    {
                        endOffset = marker.Area.End;
                    }
                }
            }

            // For example, kept areas 10–15 and 40–48 give a visible selection from 10 to 48.
            if (startOffset < endOffset)
            {
                editor.EnsureVisible(new Selection(startOffset, endOffset));
            }

            if (!foundUnusedVariables)
            {
                // Reached only when the callback passed an empty sequence, since the first marker
                // of any non-empty input is always kept.
                MessageBox.Show(ErrorMessages.NoUnusedVariablesMessage, ProductInfo.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Shared by every method here except LayOutSql. As a static initializer, it is set before
        /// any static method of the class runs.
        /// </summary>
        private static readonly IUsageReporter s_UsageReporter = UsageReportingService.GetUsageReporter(true);
    }
}
