using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Rewriter.Analysis;
using ZalriLio.DalbeBex.Rewriter.Refactor;
using ZalriLio.DalbeBex.Rewriter.Refactor.Errors;
using ZalriLio.DalbeBex.Rewriter.Rewriting;
using Xunit;

namespace Backend.Tests.Parser
{
    /// <summary>A refactoring of the rewriter run over parsed statements, its rewrite applied to the text.</summary>
    public class RefactoringTests
    {
        [Fact]
        public void RenamingATableRewritesItsReferencesAndAliasesItBackWhereTheNewNameIsTaken()
        {
            const string script =
                "SELECT Orders.total FROM dbo.Orders\n" +
                "SELECT Sales.name FROM dbo.Orders JOIN dbo.Customers AS Sales ON Sales.id = Orders.customer_id\n";
            IStructureParser parser;
            var trees = ParseTests.ParseScript(script, out parser);
            Assert.Empty(parser.Errors);
            var rename = new RenameObjectRefactoring(new GeneralOptions(), new BasicSqlObject("dbo", "Orders"), new BasicSqlObject("dbo", "Sales"));

            var results = trees.Select(tree =>
            {
                tree.ApplyProperty(ResolverProperty.Value, PropertyAxis.Inherited, PropertyConflict.Replace, new DumbResolver());
                return rename.ApplyRefactoringTo(tree).ApplyRewrite(script).Split('\n');
            }).ToList();

            Assert.Equal("SELECT Sales.total FROM dbo.Sales", results[0][0]);
            // "Sales" already names the customers in the second statement: the renamed table
            // keeps its old name as an alias, marked for the user to look at.
            var second = string.Join("\n", results[1].Skip(1)).Replace("\r", "");
            Assert.Contains("-- TODO: this element was aliased in order to prevent a name clash --\ndbo.Sales AS Orders\n", second);
            Assert.Contains("JOIN dbo.Customers AS Sales ON Sales.id = Orders.customer_id", second);
        }
    
        /// <summary>Two tables exist and have columns; names and columns the script defines are left to the parser's own resolver.</summary>
        private sealed class TwoTables : IResolver
        {
            public ISqlObject ObjectForName(Element context, string schema, string name, string server, string database)
            {
                // Aliases and derived tables of the script come first, as in the suite's resolvers.
                var inScript = ContextResolver.ObjectForName(context, schema, name, server, database);
                if (inScript != null || name == null) return inScript;
                return new BasicSqlObject(schema ?? "dbo", name, server ?? "", database ?? "", SqlObjectType.Table, false, name == "Orders" || name == "Customers");
            }

            public ICollection<string> ColumnsInObject(ISqlObject sqlObject)
            {
                if (sqlObject.DerivedFrom != null) return ContextResolver.ColumnsInObject(sqlObject);
                if (sqlObject.Object == "Orders") return new[] { "id", "total" };
                if (sqlObject.Object == "Customers") return new[] { "id", "city" };
                return null;
            }
        }

        [Fact]
        public void WildcardsExpandToTheColumnsOfTheirTablesAndAnUnknownTableIsReported()
        {
            const string script =
                "SELECT c.*, o.total FROM dbo.Customers c JOIN dbo.Orders o ON o.id = c.id\n" +
                "SELECT * FROM (SELECT id, total AS amount FROM dbo.Orders) AS d\n" +
                "SELECT * FROM dbo.Missing\n";
            IStructureParser parser;
            var trees = ParseTests.ParseScript(script, out parser);
            var expand = new ExpandWildcardRefactoring(new GeneralOptions());

            var lines = new List<string>();
            var problems = new List<Problem>();
            for (int i = 0; i < trees.Count; i++)
            {
                trees[i].ApplyProperty(ResolverProperty.Value, PropertyAxis.Inherited, PropertyConflict.Replace, new TwoTables());
                lines.Add(expand.ApplyRefactoringTo(trees[i]).ApplyRewrite(script).Split('\n')[i]);
                problems.AddRange(expand.RecentErrors);
            }

            Assert.Equal("SELECT c.id, c.city, o.total FROM dbo.Customers c JOIN dbo.Orders o ON o.id = c.id", lines[0]);
            Assert.Equal("SELECT d.id, d.amount FROM (SELECT id, total AS amount FROM dbo.Orders) AS d", lines[1]);
            Assert.Equal("SELECT * FROM dbo.Missing", lines[2]);
            Assert.IsType<CouldNotExpandWildcardWarning>(Assert.Single(problems));
        }
    
        [Fact]
        public void NamesAreQualifiedWithTheirSchemaAndTableAndAnAmbiguousColumnIsReported()
        {
            const string script =
                "SELECT total, c.city FROM Orders o JOIN dbo.Customers c ON c.id = o.id\n" +
                "SELECT id FROM Orders JOIN Customers ON 1 = 1\n";
            IStructureParser parser;
            var trees = ParseTests.ParseScript(script, out parser);
            var qualify = new QualifyObjectRefactoring(new GeneralOptions());

            trees[0].ApplyProperty(ResolverProperty.Value, PropertyAxis.Inherited, PropertyConflict.Replace, new TwoTables());
            Assert.Equal("SELECT o.total, c.city FROM dbo.Orders o JOIN dbo.Customers c ON c.id = o.id",
                qualify.ApplyRefactoringTo(trees[0]).ApplyRewrite(script).Split('\n')[0]);
            Assert.Empty(qualify.RecentErrors);

            // Both tables have an id column, so the bare "id" could be either.
            trees[1].ApplyProperty(ResolverProperty.Value, PropertyAxis.Inherited, PropertyConflict.Replace, new TwoTables());
            Assert.Equal("SELECT id FROM dbo.Orders JOIN dbo.Customers ON 1 = 1",
                qualify.ApplyRefactoringTo(trees[1]).ApplyRewrite(script).Split('\n')[1]);
            Assert.IsType<ColumnNameClashesError>(Assert.Single(qualify.RecentErrors));
        }
    
        [Fact]
        public void ASelectionBecomesAProcedureCallWithItsVariablesAsArgumentsAndAnEmptySelectionIsRefused()
        {
            const string script =
                "DECLARE @a INT, @b NVARCHAR(20), @c INT\n" +
                "SET @a = 1\n" +
                "SET @b = 'x'\n" +
                "SELECT @c = @a + LEN(@b)\n" +
                "SELECT @c\n";
            const string selected = "SELECT @c = @a + LEN(@b)";
            var used = new UsedVariableAnalysis(false);
            AnalysisTests.Analyse(script, used);

            var encapsulate = new EncapsulateStoredProcedureRefactoring(new GeneralOptions(), used, script.IndexOf(selected), selected.Length);

            Assert.Equal(new[] { "@a", "@b", "@c" }, encapsulate.ProcedureArguments);
            Assert.True(encapsulate.ArgumentIsOutput("@c"));
            Assert.Equal("NVARCHAR (20)", encapsulate.DataTypeToString(encapsulate.GetDataTypeForVariable("@b")));
            Assert.Contains("SET @b = 'x'\nEXEC dbo.encapsulated @a, @b, @c OUTPUT ;\nSELECT @c",
                encapsulate.GetRewriteForSourceText().ApplyRewrite(script));
            Assert.Throws<ArgumentException>(() => new EncapsulateStoredProcedureRefactoring(new GeneralOptions(), used, script.IndexOf(selected), 0));
        }

        private sealed class OneCharAtATimeReader : TextReader
        {
            private readonly StringReader m_Text;
            public OneCharAtATimeReader(string text) { m_Text = new StringReader(text); }
            public override int Peek() { return m_Text.Peek(); }
            public override int Read() { return m_Text.Read(); }
            public override int Read(char[] buffer, int index, int count) { return m_Text.Read(buffer, index, Math.Min(count, 1)); }
        }

        [Fact]
        public void PeekAfterAReplacementShowsTheTextThatFollowsIt()
        {
            var rewrite = new Rewrite();
            rewrite.AddRewrite(0, "hello".Length, "Hi");
            var reader = rewrite.GetRewriteReader(new OneCharAtATimeReader("hello world"));
            Assert.Equal(2, reader.Read(new char[2], 0, 2));
            Assert.Equal(' ', reader.Peek());
            Assert.Equal(" world", reader.ReadToEnd());
        }
    }
}
