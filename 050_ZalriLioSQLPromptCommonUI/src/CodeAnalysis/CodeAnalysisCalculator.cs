/*
 * Runs script analysis for an editor window as background work and hands the issues it finds to a
 * callback. RequestAnalysis first checks that the window is the controller's last active editor
 * window. It then wraps the analysis in an AsyncWork, which the shared static WorkAsyncExecutor
 * runs, and onSuccess receives the issue sequence.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;
using ZalriLio.SqlPrompt.Analysis.Engine;
using ZalriLio.SqlPrompt.Metadata.Script;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SqlPrompt.Engine.AsyncExecution;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis
{
	public sealed class CodeAnalysisCalculator
	{
	    /// <summary>
	    /// Set once in the static constructor and shared by every instance, so all calculators
	    /// submit their work to the same executor.
	    /// </summary>
	    internal static IWorkAsyncExecutor WorkAsyncExecutor { get; }

	    static CodeAnalysisCalculator()
	    {
	        WorkAsyncExecutor = new WorkAsyncExecutor();
	    }
	    private readonly ILog _logger = LogService.GetLogger();

		private readonly ScriptAnalyser _scriptAnalyser;
		private readonly IScriptProvider _scriptProvider;
		private readonly IEditorWindowController _editorWindowController;

		public CodeAnalysisCalculator(ScriptAnalyser scriptAnalyser, IScriptProvider scriptProvider, IEditorWindowController editorWindowController)
		{
			_scriptAnalyser = scriptAnalyser;
			_scriptProvider = scriptProvider;
			_editorWindowController = editorWindowController;
		}

		public InitialWorkAsyncStatus RequestAnalysis(IEditorWindow editorWindow, System.Action<IEnumerable<IAnalysisIssue>> onSuccess, string taskName = "")
		{
			// Only the window the controller last saw as active may start analysis; any other
			// window gets GateRejected and no work is built.
			if (!ReferenceEquals(_editorWindowController.LastActiveEditorWindow, editorWindow))
			{
				return InitialWorkAsyncStatus.GateRejected;
			}

			// The caption is read now, before the work is queued, and is used both in the default
			// task name and as the name passed to TryAnalyseScript.
			var windowCaption = editorWindow.GetWindowCaption();

			if (string.IsNullOrEmpty(taskName))
			{
				taskName = $"Code analysis task <{windowCaption}>";
			}

			var work = new AsyncWork<AlwaysSkipWorkInput, IEnumerable<IAnalysisIssue>>(taskName,
				new AlwaysSkipWorkInput(),
				(_, cancellationToken) =>
				{
					AnalysisResult analysisResult = null;
					ErrorReporter.Do(() =>
					                 {
						                 analysisResult = _scriptAnalyser.TryAnalyseScript(_scriptProvider, windowCaption, cancellationToken);
						                 
						                 foreach (var issueException in analysisResult.IssueExceptions)
						                 {
							                 _logger.Warn(issueException.Message);
						                 }
					                 });

					// If analysisResult is still null once ErrorReporter.Do returns, the work
					// yields an empty issue sequence instead of null.
					return analysisResult == null ? Enumerable.Empty<IAnalysisIssue>() : analysisResult.Issues;
				},
				onSuccess);

		    return WorkAsyncExecutor.PerformWork(work);
		}
	}
}
