using System;
using System.Collections.Generic;
using System.Threading;
using Xunit;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.Shared.Utils.ProgressTasks;
using Legacy = ZalriLio.Legacy.ProgressTasks;

namespace Backend.Tests.SharedUtils
{
    /// <summary>
    /// Progress tasks run on the console executor, one cancelled while it runs.
    /// </summary>
    [Collection("Console")]
    public class ProgressTaskTests
    {
        /// <summary>
        /// Work that reports its progress and stops at the next step once cancelled.
        /// </summary>
        private sealed class Steps : ICancellable
        {
            private readonly int m_Count;
            private volatile bool m_Cancelled;
            public readonly ManualResetEvent Started = new ManualResetEvent(false);
            public int Done;

            public Steps(int count)
            {
                m_Count = count;
            }

            public StatusEventHandler Status { get; set; }

            public void CancelOperation()
            {
                m_Cancelled = true;
            }

            public void Run()
            {
                Started.Set();
                for (int i = 0; i < m_Count; i++)
                {
                    if (m_Cancelled)
                        throw new OperationCancelledException();
                    Thread.Sleep(10);
                    Done++;
                    StatusEventHandler status = Status;
                    if (status != null)
                        status(this, new StatusEventArgs("step", 100 * Done / m_Count));
                }
            }
        }

        [Fact]
        public void TasksRunToTheEndOnTheConsole()
        {
            var first = new Steps(3);
            var second = new Steps(2);
            using (var executor = new ConsoleProgressTaskExecutor())
            {
                executor.SetTasks(new List<ProgressTask>
                {
                    new ProgressTask(first.Run, first) { TaskName = "Reading" },
                    new ProgressTask(second.Run, second) { TaskName = "Writing" }
                });
                Assert.Equal(ProgressExecResult.Completed, executor.Run());
                Assert.Equal(ProgressExecState.Finished, executor.StateOfTasks);
            }
            Assert.Equal(3, first.Done);
            Assert.Equal(2, second.Done);
        }

        [Fact]
        public void ACancelledRunStopsAndSkipsTheRemainingTasks()
        {
            var slow = new Steps(500);
            var after = new Steps(1);
            using (var executor = new ConsoleProgressTaskExecutor())
            {
                executor.SetTasks(new List<ProgressTask>
                {
                    new ProgressTask(slow.Run, slow) { TaskName = "Slow" },
                    new ProgressTask(after.Run, after) { TaskName = "After" }
                });
                var canceller = new Thread(() =>
                {
                    slow.Started.WaitOne(5000);
                    executor.CancelOperation();
                });
                canceller.Start();
                Assert.Equal(ProgressExecResult.Cancelled, executor.Run());
                canceller.Join();
            }
            Assert.True(slow.Done < 500);
            Assert.Equal(0, after.Done);
        }

        [Fact]
        public void ATaskNeedsBothItsMethodAndItsCancellable()
        {
            var steps = new Steps(1);
            Assert.Throws<ArgumentNullException>(() => new ProgressTask(null, steps));
            Assert.Throws<ArgumentNullException>(() => new ProgressTask(steps.Run, null));
        }

        /// <summary>
        /// Work written against the ZalriLio.Legacy.ProgressTasks names, reporting through a
        /// percentage tracker.
        /// </summary>
        private sealed class LegacySteps : Legacy.ICancellable
        {
            public int Reports;
            public Legacy.StatusEventHandler Status { get; set; }
            public void CancelOperation() { }

            public void Run()
            {
                var tracker = new Legacy.ProgressPercentageTracker(this) { Message = "Copying", LowerLimit = 0, UpperLimit = 4 };
                for (int i = 0; i < 4; i++)
                {
                    if (tracker.Increment())
                        Reports++;
                }
            }
        }

        [Fact]
        public void LegacyTasksRunThroughTheLegacyExecutor()
        {
            var work = new LegacySteps();
            var executor = new Legacy.SimpleProgressTaskExecutor();
            executor.SetTasks(new List<Legacy.ProgressTask> { new Legacy.ProgressTask(work.Run, work) { TaskName = "Copy" } });
            Assert.Equal(Legacy.ProgressExecResult.OK, executor.Run());
            Assert.Equal(Legacy.ProgressExecState.FinishedSuccessfully, executor.StateOfTasks);
            Assert.Equal(4, work.Reports);
        }
    }
}
