using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using Xunit;

namespace Backend.Tests.Parser
{
    /// <summary>Columns and aliases resolved on a parsed tree through ContextResolver.</summary>
    public class ContextResolverTests
    {
        private static Select Outer(string sql)
        {
            IStructureParser parser;
            var tree = ParseTests.ParseScript(sql, out parser).Single();
            Assert.Empty(parser.Errors);
            return ParseTests.Descendants(tree).OfType<Select>().First();
        }

        [Fact]
        public void TheColumnsASelectExportsAreItsAliasesOrColumnNames()
        {
            var select = Outer("SELECT d.total, c.name AS customer, 1 + 2 AS three FROM dbo.Customers c JOIN (SELECT id, total FROM dbo.Orders) AS d ON d.id = c.id");

            var columns = ContextResolver.GetColumnsExportedBySelect(select);

            Assert.Equal(new[] { "total", "customer", "three" },
                columns.Keys.OrderBy(k => k.Ordering).Select(k => (string) k.Alias));
        }

        [Fact]
        public void AColumnIsFoundInTheDerivedTableThatExportsIt()
        {
            var select = Outer("SELECT d.total FROM dbo.Customers c JOIN (SELECT id, total FROM dbo.Orders) AS d ON d.id = c.id");
            var column = ParseTests.Descendants(select.List).OfType<Column>().Single();
            var aliases = column.PropertiesInGroup(typeof(TableAliasProperty), true);

            var found = ContextResolver.FindColumnInContext(column, "total", aliases.Where(a => ((TableAliasProperty) a).Alias == "d").ToList());

            var alias = Assert.IsAssignableFrom<TableAlias>(found);
            Assert.Equal("d", alias.AliasedTo);
        }

        [Fact]
        public void AColumnNoTableExportsIsNotFound()
        {
            var select = Outer("SELECT d.nothing FROM (SELECT id, total FROM dbo.Orders) AS d");
            select.ApplyProperty(ResolverProperty.Value, PropertyAxis.Inherited, PropertyConflict.Replace, new DumbResolver());
            var column = ParseTests.Descendants(select.List).OfType<Column>().Single();

            Assert.Null(ContextResolver.FindColumnInContext(column, "nothing", column.PropertiesInGroup(typeof(TableAliasProperty), true)));
        }
    }
}
