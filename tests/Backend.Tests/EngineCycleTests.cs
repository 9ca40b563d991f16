using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.Engine;

namespace Backend.Tests
{
    /// <summary>
    /// The engine files of the Database cycle that are in the build: finding the objects a
    /// module's text depends on, as the folder reader does for each view, procedure and trigger.
    /// </summary>
    public class EngineCycleTests
    {
        [Fact]
        public void AViewsTextDependsOnTheObjectsItNamesAndDoubleQuotedNamesParseOnlyUnderQuotedIdentifier()
        {
            const string text = "CREATE VIEW dbo.BigOrders AS SELECT o.id FROM dbo.Orders o JOIN \"sales\".\"Customers\" c ON c.id = o.customer";

            // Each dependency is held name first: {object, schema}.
            var dependencies = DependenciesHelper.GetDependencies(text, true, true).Select(d => string.Join(".", d.Where(p => p != null).Reverse())).ToList();

            Assert.Contains("dbo.Orders", dependencies);
            Assert.Contains("sales.Customers", dependencies);
            // With QUOTED_IDENTIFIER OFF the double-quoted names are strings, which a FROM clause
            // cannot hold.
            Assert.ThrowsAny<antlr.ANTLRException>(() => DependenciesHelper.GetDependencies(text, false, true));
        }
    }
}
