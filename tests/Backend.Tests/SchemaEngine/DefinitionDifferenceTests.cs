using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.Engine;
using EngineOptions = ZalriLio.DalbeBex.Engine.Options;

namespace Backend.Tests.SchemaEngine
{
    /// <summary>
    /// Comparing two object definitions reports the first token that differs with a little
    /// context on each side.
    /// </summary>
    public class DefinitionDifferenceTests
    {
        private static TextComparisonResult FirstDifference(string source, string target, bool ignoreWhiteSpace)
        {
            var s = ParserHelperTokeniser.Tokenise(source).Where(t => !ignoreWhiteSpace || t.TokenType != ParserHelperTokenType.WhiteSpace).ToList();
            var t2 = ParserHelperTokeniser.Tokenise(target).Where(t => !ignoreWhiteSpace || t.TokenType != ParserHelperTokenType.WhiteSpace).ToList();
            int index = 0;
            while (index < s.Count && index < t2.Count && s[index].Value == t2[index].Value)
                index++;
            return TextComparisonResult.FromDifferentResult(s, t2, index);
        }

        [Fact]
        public void TheFirstDifferentTokenIsShownWithItsContext()
        {
            var result = FirstDifference("CREATE VIEW [dbo].[v] AS SELECT a FROM t", "CREATE VIEW [dbo].[v] AS SELECT b FROM t", true);

            var summary = TextComparisonResultSummarizer.GetSummaryTextForFirstDifference(result, 6, EngineOptions.Default.Plus(EngineOptions.IgnoreWhiteSpace));

            Assert.Equal("…SELECT a FROM t", summary.SourceSummary);
            Assert.Equal("…SELECT b FROM t", summary.TargetSummary);
        }

        [Fact]
        public void WithoutIgnoreWhiteSpaceTheTokensAreJoinedAsWritten()
        {
            var result = FirstDifference("SELECT  a", "SELECT  b", false);

            var summary = TextComparisonResultSummarizer.GetSummaryTextForFirstDifference(result, 20, EngineOptions.None);

            Assert.Equal("SELECT  a", summary.SourceSummary);
            Assert.Equal("SELECT  b", summary.TargetSummary);
        }
    }
}
