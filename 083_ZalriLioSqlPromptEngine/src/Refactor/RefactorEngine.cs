using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Format.Engine;
using Format.Engine.Styles;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Engine.Progress;
using ZalriLio.SqlPrompt.Metadata.Script;

namespace ZalriLio.SqlPrompt.Engine.Refactor
{
    // The engine's namespace holds older CaretPosition and CompletionFragment types: the editor's are meant.
    using CaretPosition = ZalriLio.SqlPrompt.Metadata.CaretPosition;
    using CompletionFragment = ZalriLio.SqlPrompt.Metadata.CompletionFragment.CompletionFragment;

    /// <summary>
    /// The editor's refactorings as the add-in's commands ask for them (050's Refactor), and the
    /// runner that applies them to the editor's script. Written from the callers: only the layout
    /// (Format SQL) is here; the other refactorings are in no file.
    /// </summary>
    public static partial class RefactorEngine
    {
        /// <summary>
        /// The style's format actions other than layout (casing, semicolons, brackets…) are
        /// refactorings in no file, so none is offered and the caller runs the layout alone.
        /// </summary>
        public static IEnumerable<RefactoringSource> GetFormatSqlActions(IPromptEngine promptEngine, ISqlGrammar grammar, IEditor editor,
            IFormatter formatter, IActiveStyleTracker activeStyleTracker)
        {
            return Enumerable.Empty<RefactoringSource>();
        }

        /// <summary>
        /// The whole script laid out with the active style.
        /// </summary>
        public static IEnumerable<RefactoringSource> GetLayoutRefactoring(IFormatter formatter, IActiveStyleTracker activeStyleTracker)
        {
            yield return new RefactoringSource(new LayoutRefactoring(formatter, activeStyleTracker));
        }

        public static ITaskRunner GetRefactorRunner(IEditor editor, IEnumerable<RefactoringSource> refactorings,
            Action<IRefactorResult> updateEditorText, IRefactoringErrorReporter errorReporter)
        {
            return new RefactorRunner(editor, refactorings.ToList(), updateEditorText, errorReporter);
        }

        // The name of the refactoring the runner was running (RunTask names it when the run fails).
        extension(ITaskRunner taskRunner)
        {
            public string CurrentTask => (taskRunner as RefactorRunner)?.CurrentTask;
        }
    }

    /// <summary>
    /// The engine the editor's completion runs on; the refactorings read its default database.
    /// </summary>
    public interface IPromptEngine
    {
        ZalriLio.SqlPrompt.Metadata.CandidateInterfaces.IDatabaseCandidate DefaultDatabase { get; }
    }

    /// <summary>
    /// One refactoring of a run: the rewrites it makes to the script, or the errors that stop it.
    /// </summary>
    public interface IRefactoring
    {
        string Name { get; }

        IList<IRewrite> GetRewrites(IScriptProvider script, CancellationToken cancellationToken, out IList<IErrorMarker> errors);
    }

    public sealed class RefactoringSource
    {
        public RefactoringSource(IRefactoring refactoring)
        {
            Refactoring = refactoring;
        }

        public IRefactoring Refactoring { get; }
    }

    /// <summary>
    /// Replaces Length characters at Start with Replacement (offsets into the script before the run).
    /// </summary>
    public interface IRewrite
    {
        int Start { get; }
        int Length { get; }
        string Replacement { get; }
    }

    public sealed class Rewrite : IRewrite
    {
        public Rewrite(int start, int length, string replacement)
        {
            Start = start;
            Length = length;
            Replacement = replacement;
        }

        public int Start { get; }
        public int Length { get; }
        public string Replacement { get; }
    }

    public interface IRefactoredTextHighlighter
    {
        void HighlightRewrites(IEnumerable<IRewrite> rewrites);
    }

    public interface IRefactorResult
    {
        void ApplyTo(IEditor editor, IRefactoredTextHighlighter textHighlighter);
    }

    /// <summary>
    /// A script error that stopped a refactoring, shown as a marker over Area.
    /// </summary>
    public interface IErrorMarker
    {
        Selection Area { get; }
        string Message { get; }
    }

    public sealed class ErrorMarker : IErrorMarker
    {
        public ErrorMarker(Selection area, string message)
        {
            Area = area;
            Message = message;
        }

        public Selection Area { get; }
        public string Message { get; }
    }

    /// <summary>
    /// Why a refactoring failed: an exception, or (with none) the script's parse errors.
    /// </summary>
    public sealed class RefactoringErrors
    {
        public RefactoringErrors(Exception exception, IList<IErrorMarker> errorMarkers)
        {
            Exception = exception;
            ErrorMarkers = errorMarkers;
        }

        public Exception Exception { get; }
        public IList<IErrorMarker> ErrorMarkers { get; }
    }

    public sealed class FailedRefactoring
    {
        public FailedRefactoring(string name, RefactoringErrors errors)
        {
            Name = name;
            Errors = errors;
        }

        public string Name { get; }
        public RefactoringErrors Errors { get; }
    }

    public interface IRefactoringErrorReporter
    {
        void ReportRefactoringStatuses(IEnumerable<FailedRefactoring> failedRefactorings, IEnumerable<IErrorMarker> errorMarkers,
            IEnumerable<string> successfulRefactorings = null, IEnumerable<string> skippedRefactorings = null);
    }

    /// <summary>
    /// A failure inside a refactoring run, named by the refactoring (050's Refactor and error reporter raise it).
    /// </summary>
    public class RefactoringException : Exception
    {
        public RefactoringException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Lays the whole script out with the active style (009's formatter behind IFormatter).
    /// </summary>
    internal sealed class LayoutRefactoring : IRefactoring
    {
        private readonly IFormatter m_Formatter;
        private readonly IActiveStyleTracker m_ActiveStyleTracker;

        public LayoutRefactoring(IFormatter formatter, IActiveStyleTracker activeStyleTracker)
        {
            m_Formatter = formatter;
            m_ActiveStyleTracker = activeStyleTracker;
        }

        public string Name => "Lay out SQL";

        public IList<IRewrite> GetRewrites(IScriptProvider script, CancellationToken cancellationToken, out IList<IErrorMarker> errors)
        {
            var text = script.GetText(CaretPosition.Beginning, script.EndPosition);
            var laidOut = m_Formatter.Format(text, m_ActiveStyleTracker.GetActiveStyle().LayoutOptions, cancellationToken, out var formatErrors);
            errors = formatErrors.Select(error => (IErrorMarker)new ErrorMarker(new Selection(error.StartOffset, error.EndOffset, script), error.ErrorMessage)).ToList();
            if (errors.Count > 0 || laidOut == text)
                return new List<IRewrite>();
            return new List<IRewrite> { new Rewrite(0, text.Length, laidOut) };
        }
    }

    /// <summary>
    /// Runs the refactorings in turn on the editor's current script: each one's rewrites go to the
    /// editor (through the caller's update) before the next reads the script; then every status is
    /// reported at once.
    /// </summary>
    internal sealed class RefactorRunner : ITaskRunner
    {
        private readonly IEditor m_Editor;
        private readonly IList<RefactoringSource> m_Refactorings;
        private readonly Action<IRefactorResult> m_UpdateEditorText;
        private readonly IRefactoringErrorReporter m_ErrorReporter;
        private readonly List<ITaskProgress> m_Tasks;
        private readonly CancellationTokenSource m_Cancellation = new CancellationTokenSource();

        public RefactorRunner(IEditor editor, IList<RefactoringSource> refactorings, Action<IRefactorResult> updateEditorText,
            IRefactoringErrorReporter errorReporter)
        {
            m_Editor = editor;
            m_Refactorings = refactorings;
            m_UpdateEditorText = updateEditorText;
            m_ErrorReporter = errorReporter;
            m_Tasks = refactorings.Select(source => (ITaskProgress)new ProgressTask(source.Refactoring.Name, 1)).ToList();
        }

        public string CurrentTask { get; private set; }

        public List<ITaskProgress> GetTasks() => m_Tasks;

        public void Cancel() => m_Cancellation.Cancel();

        public RunResults Run()
        {
            var failed = new List<FailedRefactoring>();
            var errorMarkers = new List<IErrorMarker>();
            var successful = new List<string>();
            foreach (var source in m_Refactorings)
            {
                m_Cancellation.Token.ThrowIfCancellationRequested();
                var refactoring = source.Refactoring;
                CurrentTask = refactoring.Name;
                try
                {
                    var rewrites = refactoring.GetRewrites(m_Editor.ScriptProvider, m_Cancellation.Token, out var errors);
                    if (errors.Count > 0)
                    {
                        failed.Add(new FailedRefactoring(refactoring.Name, new RefactoringErrors(null, errors)));
                        errorMarkers.AddRange(errors);
                        continue;
                    }
                    if (rewrites.Count > 0)
                        m_UpdateEditorText(new RefactorResult(rewrites));
                    successful.Add(refactoring.Name);
                }
                catch (Exception exception) when (!(exception is OperationCanceledException))
                {
                    failed.Add(new FailedRefactoring(refactoring.Name, new RefactoringErrors(exception, new List<IErrorMarker>())));
                }
            }
            m_ErrorReporter.ReportRefactoringStatuses(failed, errorMarkers, successful, new List<string>());
            return failed.Count > 0 ? RunResults.Failed : RunResults.Run | RunResults.Finished;
        }
    }

    /// <summary>
    /// Applies a refactoring's rewrites to the editor as one undo step (last first, so the earlier
    /// offsets still hold) and highlights the changed text.
    /// </summary>
    internal sealed class RefactorResult : IRefactorResult
    {
        private readonly IList<IRewrite> m_Rewrites;

        public RefactorResult(IList<IRewrite> rewrites)
        {
            m_Rewrites = rewrites;
        }

        public void ApplyTo(IEditor editor, IRefactoredTextHighlighter textHighlighter)
        {
            var script = editor.ScriptProvider;
            using (editor.OpenUndoContext("Refactor"))
            {
                foreach (var rewrite in m_Rewrites.OrderByDescending(r => r.Start))
                {
                    var start = script.PositionFromIndex(rewrite.Start);
                    var end = script.PositionFromIndex(rewrite.Start + rewrite.Length);
                    script.ApplyChange(new CompletionFragment(rewrite.Replacement, start, end, start));
                }
            }
            textHighlighter.HighlightRewrites(m_Rewrites);
        }
    }
}
