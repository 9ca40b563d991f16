using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Engine.Progress;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Engine.Candidates;
using ZalriLio.SqlPrompt.Engine.Script;
using Xunit;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// 083's completion engine, fifth round: names the parser couldn't resolve (job 1) and the
    /// task aggregator.
    /// </summary>
    public class PromptEngine5Tests
    {
        [Fact]
        public void AnUnresolvedTableIsNamedFromItsParsedNameOrItsAlias()
        {
            var table = new UnresolvedTableCandidate(new ObjectNameParser(" [dbo] . [Order Lines] ", false, true, false, true), null);
            Assert.Equal("Order Lines", table.Name);
            Assert.Equal("dbo", table.Owner);
            Assert.True(table.IsUnresolved);
            Assert.Empty(table.Columns);

            var aliased = new UnresolvedTableCandidate(new ObjectNameParser("Sales..Orders", true, true, true, true), "o");
            Assert.Equal("o", aliased.Name);
            Assert.False(aliased.HasOwner);

            Assert.Equal("x", new UnresolvedColumnCandidate("c", "[x]").Name);
            Assert.Throws<InvalidCharacterException>(() => new ObjectNameParser("dbo.Orders.", false, true, false, true));
            Assert.Throws<InvalidCharacterException>(() => new ObjectNameParser("db.dbo.Orders", false, true, false, true));
        }
        [Fact]
        public void AggregatedTasksRunInTurnAndWeighTheirProgress()
        {
            var first = new OneTask(new ProgressTask("first", 1), RunResults.Run | RunResults.Finished);
            var second = new OneTask(new ProgressTask("second", 3), RunResults.Run | RunResults.Failed);
            var aggregator = new TaskAggregator(true, new ITaskRunner[] { first, second });
            var progress = aggregator.GetTasks().Single();
            Assert.Equal(0f, progress.PercentProgress);

            first.Task.Status = TaskStatus.Succeeded;
            second.Task.Status = TaskStatus.Running;
            second.Task.PercentProgress = 0.5f;
            Assert.Equal(0.625f, progress.PercentProgress);

            Assert.Equal(RunResults.Run | RunResults.Finished | RunResults.Failed, aggregator.Run());
            Assert.Equal(new[] { first, second }, OneTask.Ran);
        }

        private class OneTask : ITaskRunner
        {
            internal static readonly List<OneTask> Ran = new List<OneTask>();
            internal readonly ProgressTask Task;
            private readonly RunResults m_Result;
            internal OneTask(ProgressTask task, RunResults result) { Task = task; m_Result = result; }
            public ICollection<ITaskProgress> GetTasks() { return new ITaskProgress[] { Task }; }
            public RunResults Run() { Ran.Add(this); return m_Result; }
            public void Cancel() { }
        }
    }
}
