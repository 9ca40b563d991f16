using System;
using System.IO;
using Xunit;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.Utils.ZalriLio.Oracle.Utils;

namespace Backend.Tests.OracleSchema
{
    public class TnsNamesTests
    {
        const string TnsNames =
            "# local databases\n" +
            "ORCL, ORCL_ALIAS =\n" +
            "  (DESCRIPTION = (ADDRESS = (PROTOCOL = TCP)(HOST = localhost)(PORT = 1521))\n" +
            "    (CONNECT_DATA = (SERVICE_NAME = orcl)))\n" +
            "BROKEN = (DESCRIPTION = (ADDRESS = (PROTOCOL = TCP)(HOST = localhost)\n" +
            "XE = (DESCRIPTION = (ADDRESS = (PROTOCOL = TCP)(HOST = localhost)(PORT = 1521)))\n";

        [Fact]
        public void ListsAliasesOfTheHomesTnsNamesFile()
        {
            var dir = Path.Combine(Path.GetTempPath(), "tns-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The reader joins the folder and file name with a backslash, as on Windows.
            var file = dir + @"\TNSNames.ora";
            File.WriteAllText(file, TnsNames);
            var oldAdmin = Environment.GetEnvironmentVariable("TNS_ADMIN");
            var oldHome = Environment.GetEnvironmentVariable("ORACLE_HOME");
            try
            {
                Environment.SetEnvironmentVariable("TNS_ADMIN", dir);
                Environment.SetEnvironmentVariable("ORACLE_HOME", dir);
                var entries = TNSNames.GetTNSEntries("OraHome");
                Assert.Contains("ORCL", entries);
                Assert.Contains("ORCL_ALIAS", entries);
                Assert.DoesNotContain("BROKEN", entries);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TNS_ADMIN", oldAdmin);
                Environment.SetEnvironmentVariable("ORACLE_HOME", oldHome);
                File.Delete(file);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void NullHomeIsRejected()
        {
            Assert.Throws<ArgumentNullException>(() => TNSNames.GetTNSEntries(null));
        }

        [Fact]
        public void CommentedAliasesAreIgnored()
        {
            var entries = TnsNamesAliasParser.CreateWithFileContent("# OLD = (DESCRIPTION = ())\nNEW = (DESCRIPTION = (ADDRESS = (HOST = h)))\n").GetTnsEntries();
            Assert.Equal(new[] { "NEW" }, entries);
        }

        [Fact]
        public void EntryWithATrailingCommentIsKept()
        {
            var entries = TnsNamesAliasParser.CreateWithFileContent(
                "ORCL = (DESCRIPTION = (ADDRESS = (HOST = h))) # main database\nXE = (DESCRIPTION = (ADDRESS = (HOST = x)))\n").GetTnsEntries();
            Assert.Equal(new[] { "ORCL", "XE" }, entries);
        }
    }
}
