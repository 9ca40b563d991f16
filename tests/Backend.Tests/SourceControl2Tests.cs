using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using Xunit;

namespace Backend.Tests
{
    public class SourceControl2Tests
    {
        [Fact]
        public void History_change_under_the_data_folder_is_a_data_change()
        {
            Assert.True(new HistoryChange(BasicHistoryChangeType.Modified, System.IO.Path.Combine("Data", "dbo.Customer_Data.sql"), null, true).IsDataChange());
            Assert.False(new HistoryChange(BasicHistoryChangeType.Modified, System.IO.Path.Combine("Tables", "dbo.Customer.sql"), null, true).IsDataChange());
        }
    }
}
