using Xunit;
using ZalriLio.DalbeBex.Engine.Filter;

namespace Backend.Tests
{
    /// <summary>
    /// Deployment filters: a filter file keeps each object type's condition as expression text,
    /// which the filter lexer and parser read back into a tree.
    /// </summary>
    public class EngineDeploymentTests
    {
        [Fact]
        public void AFilterExpressionParsesIntoOperatorTree()
        {
            var tree = BooleanExpressionParser.Parse("(@NAME LIKE 'tmp%') and not (@SCHEMA != 'o''brien')");

            Assert.Equal(BooleanExpressionParser.AND, tree.Type);
            var like = tree.getFirstChild();
            Assert.Equal(BooleanExpressionParser.LIKE, like.Type);
            Assert.Equal(BooleanExpressionParser.NAME, like.getFirstChild().Type);
            Assert.Equal("tmp%", like.getFirstChild().getNextSibling().getText());
            var not = like.getNextSibling();
            Assert.Equal(BooleanExpressionParser.NOT, not.Type);
            Assert.Equal(BooleanExpressionParser.NEQ, not.getFirstChild().Type);
            Assert.Equal("o''brien", not.getFirstChild().getFirstChild().getNextSibling().getText());
        }

        [Fact]
        public void AnExpressionWithoutItsTextIsRejected()
        {
            Assert.Throws<FilterException>(() => BooleanExpressionParser.Parse("@NAME LIKE"));
        }
    }
}
