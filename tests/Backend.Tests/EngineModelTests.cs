using System;
using Xunit;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews;

namespace Backend.Tests
{
    /// <summary>
    /// Engine model rules that deployment rests on.
    /// </summary>
    public class EngineModelTests
    {
        [Fact]
        public void HistoryRetentionPeriodsCompareAcrossUnitsAndScriptAsSqlServerWritesThem()
        {
            var threeMonths = new HistoryRetentionPeriod(3, "MONTH");
            var tenWeeks = new HistoryRetentionPeriod(10, "week");

            Assert.True(tenWeeks.CompareTo(threeMonths) < 0);
            Assert.True(threeMonths.CompareTo(HistoryRetentionPeriod.Infinite) < 0);
            Assert.Equal("10 WEEK", tenWeeks.ToString());
            Assert.True(new HistoryRetentionPeriod(-1, "INFINITE").Equals(HistoryRetentionPeriod.Infinite));
        }

        [Fact]
        public void ADatabaseAtALevelBelow90CountsAs2005WhenItsCompatibilityLevelIsUsed()
        {
            var database = new Database();
            database.SetSqlServerVersionInfo(new SqlVersion(false, new Version(10, 0), 80), true);

            Assert.False(database.SupportedFeatures.SupportsSequences);
            Assert.False(database.SupportedFeatures.SupportsFilteredIndexes);
        }
    }
}
