using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Utilities;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema;
using ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes;
using ZalriLio.SqlServer.SharedGUI.Model.Schema;
using ZalriLio.SqlServer.SharedGUI.Services;

namespace Backend.Tests
{
    /// <summary>
    /// The schema difference viewer's two-pane text comparison (037). Its panes can't be built
    /// under Mono (the shared text box measures through gdi32 in its constructor:
    /// EntryPointNotFound for SelectObject), so these run the comparison's own marking of the
    /// characters it hands its two panes, on bare panes that hold only their marks.
    /// </summary>
    public sealed class CompareShellTextComparisonTests
    {
        // Two object scripts side by side. On the differing line only the differing
        // token's characters are marked on each side; the equal line gets no marks.
        [Fact]
        public void TheTextComparisonOfTwoObjectScriptsMarksOnlyTheDifferingTokenOfTheDifferingLine()
        {
            var lines = DiffHelper.CompareStrings("CREATE TABLE t (a int)\nGO", "CREATE TABLE t (a bit)\nGO", false, true)
                .Select(l => new ComparisonString(l.LeftString, l.RightString, false, true)).ToList();

            var marks = Mark(lines, false);

            Assert.True(lines[0].Different);
            foreach (var side in marks)
            {
                Assert.Equal(new[] { 18, 19, 20 }, Marked(side[0]));
                Assert.Empty(Marked(side[1]));
            }
        }

        // With whitespace ignored, a line that differs only by its indentation gets no marks and
        // stops counting as a difference.
        [Fact]
        public void ALineThatDiffersOnlyByIndentationIsNotADifferenceWhenWhitespaceIsIgnored()
        {
            var lines = new List<ComparisonString> { new ComparisonString("    a int", "a int") };

            var marks = Mark(lines, true);

            Assert.False(lines[0].Different);
            Assert.All(marks, side => Assert.Empty(Marked(side[0])));
        }

        // The viewer's summary of an object's differences: each changed property sits under its
        // table and column, and only a property changed on both sides is highlighted.
        [Fact]
        public void TheSummaryNestsEachChangedPropertyUnderItsTableAndColumn()
        {
            var nulls = new EqualityDifference("Allow NULLs", true, false).AddContext("Column", "c1").AddContext("Table", "[dbo].[t]");
            var added = new EqualityDifference("Column", "c2", null).AddContext("Table", "[dbo].[t]");

            var table = Assert.Single(SummaryViewItemBuilder.CreateSummaryItems(new[] { nulls, added }));

            Assert.Equal("[dbo].[t]", table.SourceValue.Value);
            Assert.Equal(ChangeType.Modification, table.ChangeType);
            Assert.Equal(new[] { "c1", "c2" }, table.SourceItems.Select(i => i.Value.Value));
            Assert.Equal(new[] { "c1", null }, table.TargetItems.Select(i => i.Value.Value));
            var property = Assert.Single(table.SourceItems.First().Items).Value;
            Assert.Equal("Allow NULLs", property.Name);
            Assert.Equal("True", property.Value);
            Assert.True(property.ShouldHighlight);
            Assert.False(table.SourceItems.Last().Value.ShouldHighlight);
        }

        // A column matched to one of another name shares its source value with the column matched
        // to itself; each difference still lands under its own pair.
        [Fact]
        public void TheSummaryKeepsColumnPairsThatShareASourceNameApart()
        {
            var nulls = new EqualityDifference("Allow NULLs", true, false).AddContext("Column", "c1").AddContext("Table", "[dbo].[t]");
            var mapped = new EqualityDifference("Allow NULLs", true, false).AddContext("Column", "c1", "c2").AddContext("Table", "[dbo].[t]");
            var identity = new EqualityDifference("Identity", true, false).AddContext("Column", "c1").AddContext("Table", "[dbo].[t]");

            var table = Assert.Single(SummaryViewItemBuilder.CreateSummaryItems(new[] { nulls, mapped, identity }));

            Assert.Equal(new[] { "c1", "c2" }, table.TargetItems.Select(i => i.Value.Value));
            Assert.Equal(new[] { 2, 1 }, table.SourceItems.Select(i => i.Items.Count));
        }

        // A free-text difference is shown character by character, the differing ones marked.
        [Fact]
        public void AFreeTextDifferenceMarksOnlyItsDifferingCharacters()
        {
            var definition = new EqualityDifference("Definition", "SELECT a", "SELECT b") { IsFreeText = true };

            var item = Assert.Single(SummaryViewItemBuilder.CreateSummaryItems(new[] { definition }));

            var characters = Assert.IsType<FreeTextSummaryItemValue>(item.SourceValue).Characters.ToList();
            var isDifference = typeof(HighlightedCharacter).GetProperty("IsDifference", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal("SELECT a", string.Concat(characters.Select(c => c.Character)));
            Assert.Equal(new[] { 7 }, Enumerable.Range(0, characters.Count).Where(i => (bool)isDifference.GetValue(characters[i])));
        }

        // Two changed words: the equal space between them is paired, so it is not marked.
        [Fact]
        public void TheSpaceBetweenTwoChangedWordsIsNotMarked()
        {
            var marks = Mark(new List<ComparisonString> { new ComparisonString("a int", "b bit") }, false);

            Assert.All(marks, side => Assert.Equal(new[] { 0, 2, 3, 4 }, Marked(side[0])));
        }

        // A free-text value: the equal character between two changed ones is not marked.
        [Fact]
        public void AFreeTextValueLeavesTheEqualCharacterBetweenTwoChangedOnesUnmarked()
        {
            var row = RowDifferenceGenerator.GenerateDifferences("x+y", "a+b");

            var isDifference = typeof(HighlightedCharacter).GetProperty("IsDifference", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var side in new[] { row.LeftValues, row.RightValues })
                Assert.Equal(new[] { 0, 2 }, Enumerable.Range(0, side.Length).Where(i => (bool)isDifference.GetValue(side[i])));
        }

        /// <summary>The comparison's ApplyDifferenceHighlighting with Display's comparers; the marks each pane received.</summary>
        private static bool[][][] Mark(List<ComparisonString> lines, bool ignoreWhitespace)
        {
            var comparison = Bare<TextComparison>();
            var panes = new[] { true, false }.Select(leftSide =>
            {
                var pane = Bare<CollapsibleTextBox>();
                Set(pane, "m_CharacterDifferent", lines.Select(l => new bool[((leftSide ? l.LeftString : l.RightString) ?? "").Length]).ToArray());
                return pane;
            }).ToArray();
            Set(comparison, "m_ComparisonStrings", lines);
            Set(comparison, "m_LeftText", panes[0]);
            Set(comparison, "m_RightText", panes[1]);

            var lexer = new LexerService();
            typeof(TextComparison).GetMethod("ApplyDifferenceHighlighting", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(comparison, new object[]
            {
                StringComparer.CurrentCulture, new WhitespaceIgnoringStringComparer(StringComparer.CurrentCulture),
                lexer.GetScriptTokens(true, lines), lexer.GetScriptTokens(false, lines), ignoreWhitespace
            });
            return panes.Select(p => (bool[][])typeof(CollapsibleTextBox).GetField("m_CharacterDifferent", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p)).ToArray();
        }

        private static IEnumerable<int> Marked(bool[] line)
        {
            return Enumerable.Range(0, line.Length).Where(i => line[i]);
        }

        private static T Bare<T>()
        {
            var control = FormatterServices.GetUninitializedObject(typeof(T));
            GC.SuppressFinalize(control);
            return (T)control;
        }

        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }
    }
}
