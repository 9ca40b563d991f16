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
    }
}
