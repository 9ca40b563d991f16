using System.Linq;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.Rewriter.Refactor;
using Xunit;

namespace Backend.Tests.Parser
{
    /// <summary>Job 4: a refactoring of the rewriter run over parsed statements, its rewrite applied to the text.</summary>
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
    }
}
