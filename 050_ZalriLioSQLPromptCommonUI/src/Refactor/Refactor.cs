/*
 * Runs SQL formatting and the insert-into-update refactoring against an editor window, then
 * reports usage. LayOutSql asks the refactor engine for format actions and falls back to plain
 * layout refactoring when none come back. It then times the run and sends the active style and
 * enabled format actions as a usage payload. Both public entry points go through RunRefactorings,
 * which clears the hot-spot session and old error markers, then shows a progress dialog over the
 * engine's runner. Each result is written back on the editor's own thread.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor.Markers;
using ZalriLio.SQLPrompt.CommonUI.Forms;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Core.Utils;
using ZalriLio.SqlPrompt.Engine.Refactor;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Engine.Progress;
using ZalriLio.SqlPrompt.Metadata.ExtensionMethods;
using ZalriLio.SqlPrompt.Metadata.Options;
using Format.Engine;
using Format.Engine.Formatting.Options;
using Format.Engine.Styles;
using ZalriLio.SqlPrompt.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor
{
    public static partial class Refactor
    {
        /// <summary>
        /// Shared background-mode reporter used by RunRefactorings; LayOutSql fetches a separate
        /// one for its own events.
        /// </summary>
        static readonly IUsageReporter _usageReporter = UsageReportingService.GetUsageReporter(isForBackgroundMode: true);

        /// <summary>
        /// Yields null when there is no default database, and that null is passed on to the engine
        /// as is.
        /// </summary>
        static ISqlGrammar GetGrammar(IEditorWindow editor)
            => editor.PromptEngine.DefaultDatabase?.ServerOwner.Grammar;

        public static void LayOutSql(IEditorWindow editor, IInteractionService interactionService,
            ICapabilityUsagePersister capabilityUsagePersister, IFormatter formatter, IActiveStyleTracker activeStyleTracker)
        {
            var promptEngine = editor.PromptEngine;

            var grammar = GetGrammar(editor);
            var refactoringSource = ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetFormatSqlActions(promptEngine, grammar, editor, formatter, activeStyleTracker).ToList();

            // Measured in UTF-8 before the run, so it is the size of the unformatted script; for
            // example "SELECT é" is 8 characters but 9 bytes.
            var scriptSize = Encoding.UTF8.GetByteCount(editor.ScriptProvider.GetAllText());
            // When the engine offers no format actions for this editor, layout-only refactoring is
            // used instead.
            if (!refactoringSource.Any())
            {
                refactoringSource = ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetLayoutRefactoring(formatter, activeStyleTracker).ToList();
            }

            // The elapsed time covers the whole RunRefactorings call, including the time the
            // progress dialog is shown.
            var stopWatch = Stopwatch.StartNew();
            RunRefactorings(editor, interactionService, refactoringSource);
            var duration = stopWatch.Elapsed.TotalSeconds;

            // The cast throws InvalidCastException if the layout options do not implement
            // IFormatActions; ToArray runs the lazy iterator once.
            var payloadItems = ForSsms(activeStyleTracker.GetActiveStyle(), duration, scriptSize,
                        (IFormatActions)editor.Options.ILayoutOptions).ToArray();

            var usageReporter = UsageReportingService.GetUsageReporter(isForBackgroundMode: true);
            usageReporter.ReportFeatureUsage(featureName: "formatting.invoked", payload: payloadItems);
            usageReporter.ReportProductUsage(ProductUsageEventType.FormattingInvoked);
            capabilityUsagePersister.RecordUsage(Capability.Formatting);
        }

        private static IEnumerable<PayloadItem> ForSsms(FormattingStyle activeStyle, double duration, int scriptSize, IFormatActions formatActions)
        {
            // Any style that is not built in is reported as "Custom", though its Id is still sent.
            var styleName = activeStyle.Source == StyleSource.BuiltIn ? activeStyle.Name : "Custom";
            var isShared = activeStyle.Status != StyleStatus.Private;


            yield return new PayloadItem("style", styleName);
            yield return new PayloadItem("style.id", activeStyle.Id);
            yield return new PayloadItem("style.shared", isShared);

            // Rounded to three places and formatted with the invariant culture so the separator is
            // always a dot, e.g. 1.23456 becomes "1.235".
            yield return new PayloadItem("duration_seconds", Math.Round(duration, 3).ToString(CultureInfo.InvariantCulture));

            yield return new PayloadItem("script_size_bytes", scriptSize);
            yield return new PayloadItem("enabled_formatting_actions.n_unicode_strings", formatActions.FormatActionNUnicodeStrings);
            yield return new PayloadItem("enabled_formatting_actions.expand_wildcards", formatActions.FormatActionExpandWildCards);
            yield return new PayloadItem("enabled_formatting_actions.qualify_object_names", formatActions.FormatActionQualifyObjectNames);
            yield return new PayloadItem("enabled_formatting_actions.insert_semicolons", formatActions.FormatActionInsertSemicolons);
            yield return new PayloadItem("enabled_formatting_actions.normalise_column_aliases", formatActions.FormatActionNormaliseColumnAlias);
            yield return new PayloadItem("enabled_formatting_actions.remove_square_brackets", formatActions.FormatActionRemoveSquareBrackets);
            yield return new PayloadItem("enabled_formatting_actions.add_remove_as_from_table_alias", formatActions.FormatActionAddRemoveAsFromTableAlias);
            yield return new PayloadItem("enabled_formatting_actions.apply_casing", formatActions.FormatActionApplyCasing);
            // Only non-private styles add this item, so the payload holds 13 items, or 14 when the
            // style is shared.
            if (isShared)
                yield return new PayloadItem("toolbelt.essentials.feature", true);
        }

        private static void RunRefactorings(IEditorWindow editor, IInteractionService interactionService, IEnumerable<RefactoringSource> refactorings)
        {
            // Arguments are checked before any usage is reported or editor state is touched.
            if (refactorings == null)
                throw new ArgumentNullException(nameof(refactorings));
            if (editor == null)
                throw new ArgumentNullException(nameof(editor));
            // Reported before the run starts, so it is counted even when the refactoring later
            // fails or is cancelled.
            _usageReporter.ReportProductUsage(ProductUsageEventType.ScriptRefactoring);
            editor.CloseCurrentHotSpotSession();
            // Clears error markers from an earlier run, so the only markers left are the ones this
            // run adds through the error reporter.
            editor.RemoveMarkers<RefactorErrorMarker>();
            var textHighlighter = new RefactoredTextHighlighter(editor);
            var errorReporter = new RefactoringErrorReporter(editor, interactionService);
            // Each result the runner produces goes through UpdateEditorText; the RunResults
            // returned by RunTask is ignored here.
            RunTask(ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetRefactorRunner(editor, refactorings,
                result => UpdateEditorText(editor, textHighlighter, result), errorReporter));
        }

        public static void InsertIntoUpdate(IEditorWindow editor, IInteractionService interactionService, int caretIndex)
        {
            RunRefactorings(editor, interactionService,
                            ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetInsertIntoUpdateRefactoring(caretIndex));
        }

        private static RunResults RunTask(ITaskRunner taskRunner)
        {
            try { return ProgressDialog.ShowProgress(taskRunner); }
            catch (Exception ex)
            {
                // A cancellation becomes RunResults.Cancelled. Any other exception is thrown again
                // inside a RefactoringException that names the task running when it failed.
                var runResults = ex.IsOfType<OperationCanceledException>()
                                     ? RunResults.Cancelled
                                     : throw new RefactoringException($"Refactorings failed to execute in external code. Likely a bug in the refactoring system. Last executed refactoring: '{taskRunner.CurrentTask}'.", ex);
                return runResults;
            }
        }

        private static void UpdateEditorText(IEditorWindow editor, IRefactoredTextHighlighter textHighlighter, IRefactorResult result)
        {
            // Results can arrive off the UI thread. Invoke re-enters this method on the editor's
            // thread, where InvokeRequired is false, so ApplyTo runs there, and the caller waits
            // until it finishes.
            if (editor.InvokeRequired)
                editor.Invoke(new Action(() => UpdateEditorText(editor, textHighlighter, result)));
            else
                result.ApplyTo(editor, textHighlighter);
        }
    }
}
