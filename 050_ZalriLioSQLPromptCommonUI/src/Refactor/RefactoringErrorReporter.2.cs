/*
 * Reports the outcome of a batch of refactorings to the user on the editor's thread. It clears
 * earlier refactor error markers, then, if any refactoring failed, places new markers, scrolls
 * their combined span into view, logs or sends each failure's exception, and shows one error
 * dialog built by ErrorMessageWriter. The constructor registers a handler so that Raygun reports
 * of RefactoringException are grouped by refactoring name. Calls from other threads are
 * re-dispatched through the editor's Invoke before any marker is touched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor.Markers;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting.Raygun;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Exceptions;
using ZalriLio.SqlPrompt.Refactor;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor
{
    public class RefactoringErrorReporter : IRefactoringErrorReporter
    {
        private static readonly ILog s_Log = LogService.GetLogger(typeof(RefactoringErrorReporter));
        private readonly IEditorWindow _editor;
        private readonly IInteractionService _interactionService;

        public RefactoringErrorReporter(IEditorWindow editor)
        {
            _interactionService = ServiceLocator.InteractionService;
            _editor = editor ?? throw new ArgumentNullException(nameof(editor));
            // Each construction repeats this registration for the same exception type, pointing at
            // the static grouping method below.
            RaygunGroupingKeyProvider.RegisterCustomExceptionInformationHandler(typeof(RefactoringException), GetRefactoringExceptionInformation);
        }

        public void ReportRefactoringStatuses(IEnumerable<FailedRefactoring> failedRefactorings, IEnumerable<IErrorMarker> errorMarkers, IEnumerable<string> successfulRefactorings = null, IEnumerable<string> skippedRefactorings = null)
        {
            // Null optional lists become empty ones, so ErrorMessageWriter and the marshalled call
            // below always receive non-null sequences.
            if (successfulRefactorings == null)
            {
                successfulRefactorings = new List<string>();
            }
            if (skippedRefactorings == null)
            {
                skippedRefactorings = new List<string>();
            }

            if (_editor.InvokeRequired)
            {
                // Re-runs this same method on the editor's thread with identical arguments, then
                // returns so the work is not done twice.
                _editor.Invoke(new Action<IEnumerable<FailedRefactoring>, IEnumerable<IErrorMarker>, IEnumerable<string>, IEnumerable<string>>(ReportRefactoringStatuses), failedRefactorings, errorMarkers, successfulRefactorings, skippedRefactorings);
                return;
            }

            // Old markers are removed before the failure check, so a fully successful run also
            // clears errors left from an earlier run.
            _editor.RemoveMarkers<RefactorErrorMarker>();

            if (!failedRefactorings.Any())
            {
                return;
            }
            
            ShowErrorMarkersInEditorView(errorMarkers);

            var errorMessageWriter = new ErrorMessageWriter(failedRefactorings, errorMarkers, successfulRefactorings, skippedRefactorings);

            LogExceptions(failedRefactorings);

            _interactionService.ShowError(errorMessageWriter.Title(), errorMessageWriter.Message());
        }
        
        private void ShowErrorMarkersInEditorView(IEnumerable<IErrorMarker> errorMarkers)
        {
            // Starting earliest at End and latest at Beginning lets the first marker replace both;
            // with no markers earliest stays not below latest and nothing is scrolled. Markers
            // spanning 10–15 and 3–8 give a visible selection of 3–15.
            var earliest = CaretPosition.End;
            var latest = CaretPosition.Beginning;
            foreach (var errorMarker in errorMarkers)
            {
                var marker = new RefactorErrorMarker(errorMarker.Area, errorMarker.Message);
                _editor.AddMarker(marker);

                if (errorMarker.Area.Start < earliest)
                {
                    earliest = errorMarker.Area.Start;
                }
                if (errorMarker.Area.End > latest)
                {
                    latest = errorMarker.Area.End;
                }
            }
            if (earliest < latest)
            {
                _editor.EnsureVisible(new Selection(earliest, latest));
            }
        }
        
        private static void LogExceptions(IEnumerable<FailedRefactoring> refactorings)
        {
            foreach (var refactoring in refactorings)
            {
                var exception = refactoring.Errors.Exception;
                if (exception == null)
                {
                    continue;
                }
                // These failures are written only to the local log and are not sent to the error
                // reporter.
                if (exception is NoDefinitionException || exception is CouldNotConnectToDatabaseException || exception is OperationCanceledException)
                {
                    s_Log.Error("Refactoring/Analysis failed", exception);
                    continue;
                }

                // The wrapper is thrown and caught so it carries a stack trace before being sent,
                // with the refactoring name available for grouping.
                try
                {
                    throw new RefactoringException(refactoring.Name, $"Failed refactoring/analysis of task '{refactoring.Name}'", exception);
                }
                catch (Exception error)
                {
                    ErrorReporter.SendErrorWithoutRateLimit(error);
                }
            }
        }

        /// <summary>
        /// Supplies the grouping text for Raygun: the refactoring name for a RefactoringException,
        /// otherwise the exception's type name.
        /// </summary>
        private static string GetRefactoringExceptionInformation(Exception exception)
        {
            var refactoringException = exception as RefactoringException;
            if (refactoringException != null)
            {
                return refactoringException.RefactoringName;
            }

            return exception.GetType().Name;
        }
    }
}
