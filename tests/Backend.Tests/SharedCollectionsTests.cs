using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.Rewriter.Refactor;
using ZalriLio.Shared.Utils.Collections;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The shared collections (068) and the rewriter's keyword reformatting that stands on them.</summary>
    public class SharedCollectionsTests
    {
        [Fact]
        public void SetsCollapseDuplicatesAndTheReadOnlyWrappersRefuseChanges()
        {
            var left = new Set<string>(new[] { "a", "b", "a", "c" });
            var right = new Set<string>(new[] { "c", "d" });
            Assert.Equal(3, left.Count);
            Assert.Equal(new[] { "a", "b", "c", "d" }, left.Union(right).OrderBy(s => s));
            Assert.Equal(new[] { "c" }, left.Intersection(right));
            Assert.True(left.Exists(s => s == "b"));

            var dictionary = new Dictionary<string, int> { { "x", 1 } };
            var wrapper = new ReadOnlyDictionaryWrapper<string, int>(dictionary);
            Assert.Throws<NotSupportedException>(() => wrapper.Add("y", 2));
            dictionary["y"] = 2;
            Assert.Equal(2, wrapper["y"]);
            Assert.Throws<NotSupportedException>(() => new ReadOnlySetWrapper<string>(left).Add("e"));
        }

        [Fact]
        public void ReformatKeywordsRecasesKeywordsFunctionsAndTypesButNotNames()
        {
            const string script = "declare @x varchar(10)\nselect count(*) from dbo.int where a between 1 and 2\n";
            IStructureParser parser;
            var trees = Parser.ParseTests.ParseScript(script, out parser);
            Assert.Empty(parser.Errors);
            var upper = trees.Select((tree, i) => new ReformatKeywordsRefactoring(true).ApplyRefactoringTo(tree).ApplyRewrite(script).Split('\n')[i]).ToList();
            Assert.Equal("DECLARE @x VARCHAR(10)", upper[0]);
            // "int" here names a table, not a type, and keeps its case.
            Assert.StartsWith("SELECT COUNT(*) FROM dbo.int ", upper[1]);
            Assert.EndsWith(" BETWEEN 1 AND 2", upper[1]);
            Assert.Equal("declare @x varchar(10)", new ReformatKeywordsRefactoring(false).ApplyRefactoringTo(trees[0]).ApplyRewrite(upper[0]));
        }
    }
}
