using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Errors;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Rewriter.Analysis;
using ZalriLio.DalbeBex.Rewriter.Refactor;
using Xunit;

namespace Backend.Tests.Parser
{
    /// <summary>The Analyser parses a script in the background and runs the variable and selection analyses over it.</summary>
    public class AnalysisTests
    {
        private sealed class ScriptDelegate : IAnalysisDelegate
        {
            private readonly string m_Script;
            public ScriptDelegate(string script) { m_Script = script; }
            public TextReader CreateTextReader() { return new StringReader(m_Script); }
            public void GoBlock() { }
            public bool ContinueAfterAst(Element statement) { return true; }
            public void ApplyPropertiesToAST(Element statement) { }
            public ErrorAction ParserError(Element errorAST, ICollection<Error> errors) { return ErrorAction.RefactorError; }
            public void CancelRefactoring() { }
            public void FinishedAnalysis() { }
        }

        internal static void Analyse(string script, params IAnalysisPerformer<Element>[] performers)
        {
            var analyser = new Analyser<Element>();
            foreach (var performer in performers) analyser.AddPerformer(performer);
            analyser.StartAnalysisInBackground(new ScriptDelegate(script));
            Assert.True(analyser.WaitForBackgroundThread());
        }

        [Fact]
        public void VariablesUsedAndAssignedInASelectionAndTheStatementsItCovers()
        {
            const string script = "DECLARE @a INT, @b INT\nSET @a = 1\nSELECT @a\nGO\nSELECT 2\n";
            int set = script.IndexOf("SET"), select = script.IndexOf("SELECT @a");
            var used = new UsedVariableAnalysis(false);
            var selection = new SelectionAnalysis(set, select + 3);
            // A selection past the end of the script covers no statement.
            var outside = new SelectionAnalysis(script.Length + 10, script.Length + 20);

            Analyse(script, used, selection, outside);

            Assert.Equal(set, selection.FirstStatement.TreeStart);
            Assert.Equal(select + "SELECT @a".Length, selection.LastStatement.TreeEnd);
            Assert.Null(outside.FirstStatement);
            var above = new List<string>();
            var below = new List<string>();
            Assert.Equal(new[] { "@a" }, used.VariablesUsedInRegion(set, select + 9 - set, above, below));
            Assert.Equal(new[] { "@a" }, used.VariablesAssignedInRegion(set, "SET @a = 1".Length, above, below));
        }

        private sealed class VisitRecorder : IAnalysisPerformer<Element>
        {
            public readonly List<Element> Visited = new List<Element>();
            public bool EnterNode(Element node, AnalysisProvider<Element> provider) { return true; }
            public void VisitNode(Element node, AnalysisProvider<Element> provider) { Visited.Add(node); }
            public void ExitNode(Element node, AnalysisProvider<Element> provider) { }
            public void Reset() { Visited.Clear(); }
        }

        [Fact]
        public void EachNodeOfAStatementWithSeveralTopLevelPartsIsVisitedOnce()
        {
            IStructureParser parser;
            var trees = ParseTests.ParseScript("BEGIN SELECT 1 SELECT 2 END\n", out parser);
            var recorder = new VisitRecorder();
            var analyser = new Analyser<Element>();
            analyser.AddPerformer(recorder);
            analyser.Analyse(trees);
            Assert.NotEmpty(recorder.Visited);
            Assert.Equal(recorder.Visited.Count, new HashSet<Element>(recorder.Visited).Count);
        }

        [Fact]
        public void RemovingTheOnlySupersededDefinitionLeavesNothingToRestore()
        {
            var provider = new AnalysisProvider<int>();
            Element first = new Element(), second = new Element();
            provider.DeclareObject("@a", first, 1);
            provider.DeclareObject("@a", second, 2);

            provider.RemoveObjectWithDefinition("@a", first, false);
            provider.RemoveObject("@a", true);

            Assert.False(provider.ObjectIsDeclared("@a"));
            Assert.Empty(provider.AllDefinitionsForObject("@a"));
        }
    }
}
