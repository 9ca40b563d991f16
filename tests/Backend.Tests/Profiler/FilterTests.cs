using DevExpress.XtraGrid.Filter.Parser;
using Xunit;

namespace Backend.Tests.Profiler
{
    /// <summary>
    /// A results grid's column filter is parsed into comparison terms and evaluated.
    /// </summary>
    public class FilterTests
    {
        [Fact]
        public void NamespaceFilterParsesIntoItsTermsAndEvaluates()
        {
            FilterExpressionParser parser = new FilterExpressionParser("[Namespace]='System'  OR  [Namespace]='Sample.Core'");

            Assert.Equal(new object[] { "[Namespace]='System'", "[Namespace]='Sample.Core'", "OR" }, parser.RuleIL.ToArray());
            Assert.Equal(ExpressionOperators.Equal, parser.Head.Operator);
            Assert.Equal("System", parser.Head.LiteralValue);
            Assert.Equal("Sample.Core", parser.RightTerm.LiteralValue);

            FilterComparison term = null;
            parser.ExtractTerm(ref term, (string)parser.RuleIL[1]);
            Assert.Equal("Namespace", term.ColumnName);

            bool first = FilterEvaluator.EvaluateOperator("System", parser.Head.LiteralValue, parser.Head.Operator);
            bool second = FilterEvaluator.EvaluateOperator("System", parser.RightTerm.LiteralValue, parser.RightTerm.Operator);
            Assert.True(FilterEvaluator.CombineLogical(first, second, "or"));
            Assert.False(FilterEvaluator.CombineLogical(first, second, "And"));
        }

        [Fact]
        public void NotSwapsTheComparison()
        {
            FilterExpressionParser parser = new FilterExpressionParser("NOT [Calls] > 10");

            Assert.Equal(ExpressionOperators.LessOrEqual, parser.Head.Operator);
            Assert.Equal("10", parser.Head.LiteralValue);
            Assert.True(FilterEvaluator.EvaluateOperator(7, parser.Head.LiteralValue, parser.Head.Operator));
        }

        [Fact]
        public void NullCellIsCheckedBeforeConversion()
        {
            Assert.True(FilterEvaluator.EvaluateOperator(null, "ignored", ExpressionOperators.IsNull));
            Assert.False(FilterEvaluator.EvaluateOperator(null, "ignored", ExpressionOperators.NotIsNull));
            Assert.Throws<System.FormatException>(() => FilterEvaluator.EvaluateOperator(3, "three", ExpressionOperators.Equal));
        }
    }
}
