/*
 * Runs script analysis as named asynchronous work for the editor window that was last active, and
 * hands the found issues to the caller's callback. RequestAnalysis turns away any other window,
 * fills in a default task name from the window caption, wraps a call to the shared analyser in an
 * AsyncWork, and returns the initial status from the executor. Exceptions collected in the
 * analysis result are passed to the error reporter with rate limiting, inside
 * ErrorReporter.DoWithoutUI.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZalriLio.SqlPrompt.Analysis.Engine;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;
using ZalriLio.SqlPrompt.Engine.AsyncExecution;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis
{
    public class CodeAnalysisCalculator
    {
        /// <summary>
        /// A static executor that every instance shares; WorkAsyncExecutorInstance below returns
        /// this same object.
        /// </summary>
        internal static IWorkAsyncExecutor WorkAsyncExecutor { get; } = new WorkAsyncExecutor();
        internal IWorkAsyncExecutor WorkAsyncExecutorInstance => WorkAsyncExecutor;

        private readonly ScriptAnalyser _scriptAnalyser;
        private readonly IEditorWindowController _editorWindowController;

        public CodeAnalysisCalculator(ScriptAnalyser scriptAnalyser, IEditorWindowController editorWindowController)
        {
            _scriptAnalyser = scriptAnalyser;
            _editorWindowController = editorWindowController;
        }

        public InitialWorkAsyncStatus RequestAnalysis(
            Editor.IEditorWindow editorWindow,            
            Action<IList<AnalysisIssue>> onSuccess,
            string taskName = "")
        {
            // This is a reference comparison, so a request for any window other than the last
            // active one returns SkippedDueToSkipPolicy before any work is built.
            if (_editorWindowController.LastActiveEditorWindow != editorWindow)
            {
                return InitialWorkAsyncStatus.SkippedDueToSkipPolicy;
            }
            

            // A null or empty name is replaced; for example, the caption "Query1.sql" gives "Code
            // analysis task <Query1.sql>".
            if (string.IsNullOrEmpty(taskName))
            {
                var windowCaption = editorWindow.GetWindowCaption();
                taskName = $"Code analysis task <{windowCaption}>";
            }

            var workInput = new AlwaysSkipWorkInput();

            var work = new AsyncWork<AlwaysSkipWorkInput, IList<AnalysisIssue>>(
                name: taskName,
                workInput,
                workAction: (AlwaysSkipWorkInput wi, CancellationToken cancellationToken)  =>
                {
                    // The variable must be initialised here because an assignment inside a lambda
                    // does not count as definite assignment.
                    var analysisResult = new AnalysisResult();

                    ErrorReporter.DoWithoutUI(() =>
                    {
                        // The cancellation token comes from the executor, so cancelling the work
                        // reaches the analyser.
                        analysisResult = _scriptAnalyser.TryAnalyseScript(cancellationToken);

                        // Each exception is sent on its own.
                        analysisResult.IssueExceptions.ForEach(ErrorReporter.SendErrorWithRateLimit);
                    });

                    return analysisResult.Issues;
                },
                onSuccess);

            return WorkAsyncExecutor.PerformWork(work);
        }
    }
}
