using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using Tasks = System.Threading.Tasks;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// A commit's steps run one after another in the background, from the moment it is made
    /// (written from the callers: the progress panel lists the steps and waits for the task; a
    /// cancel stops before the next step). A working folder reports no revision.
    /// </summary>
    internal sealed class CommitTask : ICommitTask
    {
        private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        private readonly Tasks.Task<IChangeSetDetails> m_Task;

        public CommitTask(IDatabaseConnection databaseConnection, params (string Description, Action Run)[] steps)
        {
            var progress = steps.Select(s => new Step(s.Description)).ToArray();
            Progress = new Step("Commit", progress);
            m_Task = Tasks.Task.Run(() =>
            {
                for (var i = 0; i < steps.Length; i++)
                {
                    m_Cancel.Token.ThrowIfCancellationRequested();
                    progress[i].Run(steps[i].Run);
                }
                return (IChangeSetDetails)new Details(databaseConnection);
            });
        }

        public ITaskProgress Progress { get; }

        public void Cancel() => m_Cancel.Cancel();

        public void ContinueWith(Action<Tasks.Task<IChangeSetDetails>> continuation) => m_Task.ContinueWith(continuation);

        private sealed class Details : IChangeSetDetails
        {
            public Details(IDatabaseConnection liveDatabaseConnection)
            {
                LiveDatabaseConnection = liveDatabaseConnection;
            }

            public IDatabaseConnection LiveDatabaseConnection { get; }

            public SourceControlRevision ToRevision => null;
        }

        private sealed class Step : ITaskProgress
        {
            public Step(string description, params ITaskProgress[] subTasks)
            {
                Description = description;
                SubTasks = subTasks;
                State = new ProgressState(TaskStatus.NotStarted, DateTime.MinValue, DateTime.MinValue, 0);
            }

            public string Description { get; }

            public ProgressState State { get; private set; }

            public Exception Exception { get; private set; }

            public IEnumerable<ITaskProgress> SubTasks { get; }

            public event EventHandler Changed;

            public void Run(Action run)
            {
                var start = DateTime.Now;
                Set(new ProgressState(TaskStatus.Running, start, DateTime.MinValue, 0));
                try
                {
                    run();
                }
                catch (Exception e)
                {
                    Exception = e;
                    Set(new ProgressState(TaskStatus.Error, start, DateTime.Now, 0));
                    throw;
                }
                Set(new ProgressState(TaskStatus.Completed, start, DateTime.Now, 100));
            }

            private void Set(ProgressState state)
            {
                State = state;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
