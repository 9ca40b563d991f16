using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZalriLio.SQLPackager.Engine;

namespace Backend.Tests
{
    /// <summary>
    /// The packager's batch splitting (job 1's first step): the script's lines, read as one text,
    /// are cut by the SQL parser at each statement and each GO.
    /// </summary>
    public class PackagerTests
    {
        class ScriptLines : ICommandBlockSource
        {
            public IEnumerable<string> NextBlock => "CREATE TABLE t (a int)\nGO\nINSERT INTO t VALUES (1)\nGO\nSELECT 1; SELECT 2\n".Split('\n');
            public IList<string> RepeatingCommands => new List<string>();
        }

        [Fact]
        public void AScriptIsCutAtEachStatementAndEachGo()
        {
            var pieces = new BlockReader(new ScriptLines()).NextBlock.Select(p => p.Trim()).Where(p => p.Length > 0);
            Assert.Equal(new[] { "CREATE TABLE t (a int)", "GO", "INSERT INTO t VALUES (1)", "GO", "SELECT 1", "; SELECT 2" }, pieces);
        }
    }
}
