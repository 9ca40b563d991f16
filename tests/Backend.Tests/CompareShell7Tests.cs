using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine.Utilities;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema;
using ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes;
using ZalriLio.SqlServer.SharedGUI.Services;

namespace Backend.Tests
{
    /// <summary>
    /// The schema difference viewer's two-pane text comparison (037). Its panes can't be built
    /// under Mono (the shared text box measures through gdi32 in its constructor:
    /// EntryPointNotFound for SelectObject), so these run the comparison's own marking of the
    /// characters it hands its two panes, on bare panes that hold only their marks.
    /// </summary>
    public sealed class CompareShell7Tests
    {
        // Job 4: two object scripts side by side. On the differing line only the differing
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
