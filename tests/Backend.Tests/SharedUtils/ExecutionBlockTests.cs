using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Utils.IO;
using SqlBatch = ZalriLio.Shared.SQL.ExecutionBlock.Batch;

namespace Backend.Tests.SharedUtils
{
    /// <summary>
    /// A script split into batches, saved, loaded back and printed.
    /// </summary>
    [Collection("Console")]
    public class ExecutionBlockTests
    {
        private const string Script = "CREATE TABLE t (id int)\r\nGO\r\nINSERT t VALUES (1) -- GO in a comment\r\ngo\r\nSELECT 'GO' FROM t\r\n";

        [Fact]
        public void AScriptIsSplitSavedLoadedAndPrinted()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sql");
            try
            {
                using (IExecutionBlock block = BlockLoader.LoadFromString(Script))
                {
                    SqlBatch[] batches = block.Where(b => !b.Marker).ToArray();
                    Assert.Equal(new[] { "CREATE TABLE t (id int)", "INSERT t VALUES (1) -- GO in a comment", "SELECT 'GO' FROM t" },
                        batches.Select(b => b.Contents.Trim()).ToArray());

                    new BlockSaver(file, EncodingType.UTF8, block).SaveToFile();
                }

                using (IExecutionBlock loaded = new BlockLoader(file).Load())
                {
                    Assert.Equal(3, loaded.Count(b => !b.Marker));
                    Assert.Contains("SELECT 'GO' FROM t", loaded.GetString());

                    TextWriter oldOut = Console.Out;
                    var printed = new StringWriter();
                    Console.SetOut(printed);
                    try
                    {
                        ExecutionBlockPrinter.PrintExecutionBlock(loaded);
                    }
                    finally
                    {
                        Console.SetOut(oldOut);
                    }
                    Assert.Contains("INSERT t VALUES (1)", printed.ToString());
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void LoadingAMissingFileOrSettingTheEncodingTwiceIsRefused()
        {
            Assert.Throws<ArgumentException>(() => new BlockLoader(Path.Combine(Path.GetTempPath(), "no-such-script.sql")));
            Assert.Throws<ArgumentException>(() => new BlockLoader("   "));
            using (IExecutionBlock block = BlockLoader.LoadFromString("SELECT 1"))
            {
                var saver = new BlockSaver("x.sql", EncodingType.Unicode, block);
                Assert.Throws<ArgumentException>(() => saver.EncodingType = EncodingType.ASCII);
            }
        }
    }
}
