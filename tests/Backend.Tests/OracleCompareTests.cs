using Devart.Data.Oracle;
using Xunit;
using ZalriLio.Oracle.DataCompare;
using ZalriLio.Oracle.DataCompare.Results;

namespace Backend.Tests
{
    public class OracleCompareTests
    {
        [Fact]
        public void RowResultTextShowsBothSidesOnlyForUnequalCells()
        {
            var builder = new RowComparisonResultBuilder(1) { ComparisonResultType = RowComparisonResultType.Different };
            builder.CellResults.Add(new CellComparisonResult(new ComparableOracleString(new OracleString("a")), new ComparableOracleString(new OracleString("a"))));
            builder.CellResults.Add(new CellComparisonResult(new ComparableOracleBinary(new byte[] { 0x0A, 0xFF }), new ComparableOracleBinary(new byte[] { 0x0B })));

            Assert.Equal("Different, [a][0A-FF,0B]", builder.ToRowComparisonResult().ToString());
        }

        [Fact]
        public void ZonedTimestampsOfOneInstantAreEqualCells()
        {
            // 12:00 at +02:00 and 10:00 at +00:00 are the same instant; 12:00 at +00:00 is not.
            var atPlusTwo = new ComparableOracleTimestamp(new OracleTimeStamp(2024, 5, 1, 12, 0, 0, 0, "+02:00", OracleDbType.TimeStampTZ));
            var atUtc = new ComparableOracleTimestamp(new OracleTimeStamp(2024, 5, 1, 10, 0, 0, 0, "+00:00", OracleDbType.TimeStampTZ));
            var noonUtc = new ComparableOracleTimestamp(new OracleTimeStamp(2024, 5, 1, 12, 0, 0, 0, "+00:00", OracleDbType.TimeStampTZ));

            Assert.True(new CellComparisonResult(atPlusTwo, atUtc).Equal);
            Assert.False(new CellComparisonResult(atPlusTwo, noonUtc).Equal);
        }
    }
}
