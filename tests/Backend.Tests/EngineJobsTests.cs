using System;
using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.Engine.Migrations;

namespace Backend.Tests
{
    /// <summary>Jobs of the schema engine (073) that no other test class runs.</summary>
    public class EngineJobsTests
    {
        private static MigrationScript Script(string name, string from, string to)
        {
            return new MigrationScript(name, from, to, Enumerable.Empty<ObjectIdentifier>(), null);
        }

        [Fact]
        public void AMigrationPlanTakesTheWidestOfOverlappingScriptsAndComparesAcrossTheGaps()
        {
            var plan = VersionedSynchronizationPlanner.GetPlan("1", "10",
                new[] { Script("a", "2", "4"), Script("b", "3", "6"), Script("c", "7", "8") });

            Assert.Equal(new[] { "b", "c" }, plan.MigrationScripts.Select(s => s.Name));
            Assert.Equal(new[] { "-3", "3-6b", "6-7", "7-8c", "8-10" },
                plan.PlanItems.Select(i => i.FromVersion?.Version + "-" + i.ToVersion.Version + i.Script?.Name));
        }

        [Fact]
        public void AMigrationScriptOutsideThePlannedRangeIsRefused()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() =>
                VersionedSynchronizationPlanner.GetPlan("3", "10", new[] { Script("early", "1", "4") }));
        }
    }
}
