using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using Xunit;

namespace Backend.Tests
{
    public class TopologicalSortTests
    {
        private static readonly Dictionary<string, string[]> Graph = new Dictionary<string, string[]>
        {
            { "view", new[] { "table" } },
            { "proc", new[] { "view", "table" } },
            { "table", new string[0] },
        };

        [Fact]
        public void DependenciesComeBeforeTheirDependents()
        {
            var sort = new TopologicalSort<string>(Graph.Keys, n => Graph[n]);
            Assert.Equal(new[] { "table", "view", "proc" }, sort.DepthFirstOrder(new[] { "proc", "view", "table" }).ToArray());
        }

        [Fact]
        public void ACycleIsReportedAndThrowsByDefault()
        {
            var cyclic = new Dictionary<string, string[]> { { "a", new[] { "b" } }, { "b", new[] { "a" } }, { "c", new string[0] } };
            var sort = new TopologicalSort<string>(cyclic.Keys, n => cyclic[n]);
            Assert.Single(sort.Cycles);
            Assert.Throws<CycleDetectedException>(() => sort.DepthFirstOrder(cyclic.Keys).ToList());
        }
    }
}
