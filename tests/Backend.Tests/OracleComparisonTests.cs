using System;
using System.Collections.Generic;
using Xunit;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;

namespace Backend.Tests
{
    public class OracleComparisonTests
    {
        private static SchemaCompareDatabase Database(string folder, decimal incrementBy)
        {
            var db = new SchemaCompareDatabase(new DatabaseIdentifierScriptsFolder(folder, false)) { Populated = true };
            db.Schemas.Add(new KeyValuePair<string, bool>("HR", true));
            db.Sequences.Add(new Sequence("HR", "ORDERS_SEQ", db) { IncrementBy = incrementBy, MaxValue = 1000 });
            return db;
        }

        [Fact]
        public void CompareFindsTheSequenceWhoseIncrementDiffers()
        {
            using (var comparison = new DatabaseComparison(Database("source", 1), Database("target", 10), new Dictionary<string, string>(), ZalriLio.Oracle.SchemaCompare.ObjectModel.Options.Default))
            {
                // Including differences before comparing is refused.
                Assert.Throws<InvalidOperationException>(() => comparison.IncludeAll());

                comparison.Compare();
                var difference = (SequenceDifference) comparison.FindDifferenceBySourceName("HR", "ORDERS_SEQ");

                Assert.Equal(ComparisonStatus.Different, difference.ComparisonStatus);
                Assert.True(difference.IncrementByDifferent);
                Assert.False(difference.MaxValueDifferent);
            }
        }
    }
}
