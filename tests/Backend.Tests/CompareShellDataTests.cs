using Xunit;
using ZalriLio.Compare.CommonUI.Shared.Model.Data;
using ZalriLio.SqlServer.SharedGUI.Utils.Data;

namespace Backend.Tests
{
    public class CompareShellDataTests
    {
        // Only tables whose data was compared (different or identical) get row selections.
        [Fact]
        public void OnlyComparedTablesHaveRowsToSelect()
        {
            Assert.True(DataDifferenceType.Different.DataDifferenceTypeHasData());
            Assert.True(DataDifferenceType.DataIdentical.DataDifferenceTypeHasData());
            Assert.False(DataDifferenceType.NotCompared.DataDifferenceTypeHasData());
            Assert.False(DataDifferenceType.TableSchemaDifferent.DataDifferenceTypeHasData());
        }
    }
}
