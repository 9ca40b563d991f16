using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using Backend.Tests.Parser;

namespace Backend.Tests
{
    /// <summary>A trigger's options, read from both of its WITH parts (SqlScriptAdjuster, DdlTriggerFromFolderFactory).</summary>
    public class EngineFolderTriggerTests
    {
        [Fact]
        public void ATriggerGivesTheOptionsOfBothWithParts()
        {
            IStructureParser parser;
            var trigger = ParseTests.ParseScript("CREATE TRIGGER t1 ON dbo.t WITH ENCRYPTION, EXECUTE AS OWNER FOR INSERT WITH APPEND NOT FOR REPLICATION AS SELECT 1", out parser)
                .SelectMany(ParseTests.Descendants).OfType<Trigger>().First();

            Assert.Equal(TriggerOptions.Encryption | TriggerOptions.ExecuteAs | TriggerOptions.ExecuteAsOwner | TriggerOptions.Append | TriggerOptions.NotForReplication, trigger.Options);
        }
    }
}
