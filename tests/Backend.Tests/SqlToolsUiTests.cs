using System.Linq;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The SQL tools UI (087, issue 16): the recent scripted files list.</summary>
    public class SqlToolsUiTests
    {
        [Fact]
        public void RecentFilesPutTheLatestFirstWithoutRepeatsAndKeepNine()
        {
            var files = new RecentScriptedFileList();
            for (int i = 1; i <= 10; i++)
                files.Add("f" + i + ".sql");
            Assert.Equal(RecentScriptedFileList.MaxEntries, files.Count);
            Assert.Equal("f10.sql", files[0]);
            Assert.DoesNotContain("f1.sql", files);

            files.Add("f5.sql");
            Assert.Equal(9, files.Count);
            Assert.Equal(new[] { "f5.sql", "f10.sql", "f9.sql" }, files.Take(3));
        }
    }
}
