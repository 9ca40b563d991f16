/*
 * Reports the outcome of a refactoring run to the user on the editor's thread, first removing
 * earlier refactoring error markers. When any refactoring failed, it marks each error area and
 * scrolls the span that covers them into view. It then logs or sends each failure's exception and
 * shows one error dialog built from the failed, successful and skipped lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor.Markers;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Engine.Refactor;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata.Exceptions;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor
{
    // 027 also has an older CommonUI.Editor.Selection, which this namespace would find first.
    using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

    public class RefactoringErrorReporter : IRefactoringErrorReporter
    {
        private readonly IEditorWindow _editor;
        private readonly IInteractionService _interactionService;

        public RefactoringErrorReporter(IEditorWindow editor, IInteractionService interactionService)
        {
            _interactionService = interactionService;
            _editor = editor ?? throw new ArgumentNullException(nameof(editor));
        }

        private static readonly ILog _log = LogService.GetLogger();

        public void ReportRefactoringStatuses(
            IEnumerable<FailedRefactoring> failedRefactorings,
            IEnumerable<IErrorMarker> errorMarkers, IEnumerable<string> successfulRefactorings = null,
            IEnumerable<string> skippedRefactorings = null)
        {
            // Null optional lists become empty, so neither ErrorMessageWriter nor the re-invoked
            // call receives null.
            successfulRefactorings ??= new List<string>();
            skippedRefactorings ??= new List<string>();

            // When this is called off the editor's thread, the same method is re-run through
            // Invoke with the normalized arguments, and this call returns without doing the work
            // itself.
            if (_editor.InvokeRequired)
            {
                _editor.Invoke(new Action<IEnumerable<FailedRefactoring>, IEnumerable<IErrorMarker>, IEnumerable<string>,
                    IEnumerable<string>>(ReportRefactoringStatuses), failedRefactorings, errorMarkers, successfulRefactorings, skippedRefactorings);
                return;
            }

            // Old markers are removed before the failure check, so a run with no failures still
            // clears the markers left by a previous run.
            _editor.RemoveMarkers<RefactorErrorMarker>();
            if (!failedRefactorings.Any())
                return;

            ShowErrorMarkersInEditorView(errorMarkers);
            var errorMessageWriter = new ErrorMessageWriter(failedRefactorings, errorMarkers, successfulRefactorings, skippedRefactorings);
            LogExceptions(failedRefactorings);
            _interactionService.ShowError(errorMessageWriter.Title(), errorMessageWriter.Message());
        }

        private void ShowErrorMarkersInEditorView(IEnumerable<IErrorMarker> errorMarkers)
        {
            // The loop narrows these to the earliest marker start and the latest marker end; that
            // span is scrolled into view only when the first start lies before the last end.
            var firstError = CaretPosition.End;
            var lastError = CaretPosition.Beginning;

            foreach (var errorMarker in errorMarkers)
            {
                var refactorErrorMarker = new RefactorErrorMarker(errorMarker.Area, errorMarker.Message);
                _editor.AddMarker(refactorErrorMarker);

                if (errorMarker.Area.Start < firstError)
                    firstError = errorMarker.Area.Start;
                if (errorMarker.Area.End > lastError)
                    lastError = errorMarker.Area.End;
            }

            if (firstError < lastError)
                _editor.EnsureVisible(new Selection(firstError, lastError));
        }

        private static void LogExceptions(IEnumerable<FailedRefactoring> refactorings)
        {
            foreach (var failedRefactoring in refactorings)
            {
                var exception = failedRefactoring.Errors.Exception;
                if (exception == null)
                    continue;

                // Failures from a missing definition or a cancellation are written only to the
                // local log and are not sent as error reports.
                switch (exception)
                {
                    case NoDefinitionException _:
                    case OperationCanceledException _:
                        _log.Error(exception, "Refactoring/Analysis failed");
                        continue;
                }

                // Throwing the wrapper and then catching it gives it a stack trace before it is
                // sent; it carries the task name, with the original exception as its inner
                // exception.
                try
                {
                    throw new RefactoringException(
                        $"Failed refactoring/analysis of task '{failedRefactoring.Name}'", exception);
                }
                catch (Exception ex)
                {
                    ErrorReporter.SendError(ex);
                }
            }
        }
    }
}
