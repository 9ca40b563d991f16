using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using UpdateStatement = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.Update;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using Xunit;

namespace Backend.Tests.Parser
{
    /// <summary>Structure checks, statement accessors and object resolution on parsed trees.</summary>
    public class ParserSyntaxTreeTests
    {
        private static Element ParseOne(string sql)
        {
            IStructureParser parser;
            var tree = ParseTests.ParseScript(sql, out parser).Single();
            Assert.Empty(parser.Errors);
            return tree;
        }

        [Fact]
        public void APlainTopAndPlainForeignKeysPassTheirStructureChecks()
        {
            var select = ParseOne("SELECT TOP 10 * FROM dbo.Orders");
            Assert.Null(ParseTests.Descendants(select).OfType<TopPart>().Single().CheckStructure());

            var table = ParseOne("CREATE TABLE dbo.Orders (id INT IDENTITY(-5, 1) PRIMARY KEY, " +
                                 "customer_id INT CONSTRAINT FK_Customer FOREIGN KEY REFERENCES dbo.Customers(id), " +
                                 "shop_id INT, CONSTRAINT FK_Shop FOREIGN KEY (shop_id) REFERENCES dbo.Shops(id))");
            Assert.Equal(2, ParseTests.Descendants(table).OfType<Constraint>().Count(c => c.ConstraintType == ConstraintType.ForeignKey));
            Assert.Null(table.CheckStructure());
        }

        [Fact]
        public void AnUpdateNamesItsTableAfterItsPropertiesAreSet()
        {
            var tree = ParseOne("UPDATE dbo.Orders SET total = 1 WHERE id = 1");
            var update = ParseTests.Descendants(tree).OfType<UpdateStatement>().Single();
            var before = update.TableName;

            // Setting the properties wraps the target in an alias node.
            tree.SetDefaultProperties(false);

            Assert.NotNull(before);
            Assert.Equal(before, update.TableName);
        }

        /// <summary>Fails while its flag is set, as a database lookup can; otherwise Orders has two columns.</summary>
        private sealed class FailingResolver : IResolver
        {
            public bool Fail;

            public ISqlObject ObjectForName(Element context, string schema, string name, string server, string database)
            {
                return ContextResolver.ObjectForName(context, schema, name, server, database)
                       ?? new BasicSqlObject(schema ?? "dbo", name, SqlObjectType.Table);
            }

            public ICollection<string> ColumnsInObject(ISqlObject sqlObject)
            {
                if (Fail) throw new InvalidOperationException("lookup failed");
                return new[] { "id", "total" };
            }
        }

        [Fact]
        public void ColumnsAreStillResolvedOnAThreadAfterManyFailedLookups()
        {
            var tree = ParseOne("SELECT * FROM dbo.Orders");
            var resolver = new FailingResolver { Fail = true };
            tree.ApplyProperty(ResolverProperty.Value, PropertyAxis.Inherited, PropertyConflict.Replace, resolver);
            var select = ParseTests.Descendants(tree).OfType<Select>().First();

            for (int i = 0; i < 50; i++)
                Assert.Throws<InvalidOperationException>(() => ContextResolver.GetColumnsExportedBySelect(select));
            resolver.Fail = false;

            Assert.Equal(new[] { "id", "total" },
                ContextResolver.GetColumnsExportedBySelect(select).Keys.OrderBy(k => k.Ordering).Select(k => (string) k.Alias));
        }

        [Fact]
        public void ObjectsThatCompareEqualAreFoundInAHashSet()
        {
            var stored = new HashSet<ISqlObject>
            {
                new BasicSqlObject("dbo", "Orders", "Srv", "Sales", SqlObjectType.Table, false),
                new BasicSqlObject("dbo", "Customers", SqlObjectType.Table, true),
            };

            Assert.Contains(new BasicSqlObject("dbo", "Orders"), stored);
            Assert.Contains(new BasicSqlObject("DBO", "orders", SqlObjectType.Table, false), stored);
            Assert.Contains(new BasicSqlObject("dbo", "Customers", SqlObjectType.Table, false), stored);
            Assert.DoesNotContain(new BasicSqlObject("dbo", "Shops"), stored);
        }
    }
}
