using System;
using System.Collections.Generic;
using System.Threading;
using Format.Engine.Formatting;
using Format.Engine.Formatting.AutoDetection;
using Format.Engine.Formatting.Options;
using Xunit;

namespace Backend.Tests.Format
{
    /// <summary>
    /// Job 2 (format a T-SQL script with a style) and job 3 (infer a style from sample SQL),
    /// through the engine's own SqlFormatter and AutoDetector.
    /// </summary>
    public class FormatEngineTests
    {
        private static string Lines(params string[] lines) => string.Join(Environment.NewLine, lines);

        private static string Format(string script, LayoutOptions options, out IList<FormatError> errors)
        {
            var writer = new ScriptWriter();
            new SqlFormatter(options).Format(script, writer, CancellationToken.None, out errors);
            return writer.GetScript();
        }

        [Fact]
        public void FormatsAScriptWithAStyle()
        {
            var style = new LayoutOptions { IndentListItems = true };
            var result = Format("select a,b from t join u on t.id=u.id where a=1 and b=2", style, out var errors);

            Assert.Empty(errors);
            Assert.Equal(Lines(
                "select a,",
                "    b",
                "from t",
                "join u on t.id = u.id",
                "where a = 1",
                "and b = 2"), result);
        }

        [Fact]
        public void CommasBeforeListItemsStartEachFollowingLine()
        {
            var style = new LayoutOptions { IndentListItems = true, PlaceCommasBeforeListItems = true };
            var result = Format("select a, b, c from t", style, out var errors);

            Assert.Empty(errors);
            Assert.Equal(Lines("select a", "   ,b", "   ,c", "from t"), result);
        }

        [Fact]
        public void BlockContentsAreIndented()
        {
            var result = Format("if 1=1 begin select 1 end", new LayoutOptions(), out var errors);

            Assert.Empty(errors);
            Assert.Equal(Lines("if 1 = 1", "begin", "    select 1", "end"), result);
        }

        [Fact]
        public void AParseErrorIsReportedAndNothingIsWritten()
        {
            var result = Format("select from where", new LayoutOptions(), out var errors);

            Assert.NotEmpty(errors);
            Assert.Equal(string.Empty, result);
        }

        [Fact]
        public void InfersAStyleFromSampleSql()
        {
            var sample = Lines("select a", "   ,b", "from t");
            var initial = new LayoutOptions { IndentListItems = true };

            var inferred = AutoDetector.ImproveOptions(initial, sample);

            Assert.True(inferred.PlaceCommasBeforeListItems);
            Assert.False(initial.PlaceCommasBeforeListItems);
            Assert.Equal(sample, AutoDetector.FormatWithoutUnformatting(sample, inferred));
        }
    }
}
