using System;
using Xunit;
using ZalriLio.DalbeBex.Engine.Utilities;

namespace Backend.Tests.SchemaEngine
{
    /// <summary>
    /// Reading a scripts folder reports a parse error with the script line it is on: by
    /// line number when the parser gives no offset, else by character offset.
    /// </summary>
    public class ScriptFileTextTests
    {
        private const string Script = "CREATE TABLE [dbo].[t] (a int)\r\nGO\r\nCREATE VIEW [dbo].[v] AS SELEC a FROM [dbo].[t]\r\nGO\r\n";

        [Fact]
        public void TheLineOfAParseErrorIsFoundByLineNumberOrByOffset()
        {
            int offsetOfMistake = Script.IndexOf("SELEC ", StringComparison.Ordinal);

            Assert.Equal("CREATE VIEW [dbo].[v] AS SELEC a FROM [dbo].[t]", Script.GetLineContaining(3, 0));
            Assert.Equal("CREATE VIEW [dbo].[v] AS SELEC a FROM [dbo].[t]", Script.GetLineContaining(3, offsetOfMistake));
        }

        [Fact]
        public void AParseErrorOnALineBreakGivesAnEmptyLineInsteadOfThrowing()
        {
            int offsetOfLastLineBreak = Script.Length - 1;

            Assert.Equal(string.Empty, Script.GetLineContaining(4, offsetOfLastLineBreak));
        }

        [Fact]
        public void LineNumbersStartAtOne()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => { Script.GetLineContaining(0, 0); });
            Assert.Equal(string.Empty, Script.GetLineContaining(99, 0));
        }
    }
}
