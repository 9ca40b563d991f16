/*
 * Supplies rule matchers by passing the case-sensitivity flag to the base factory and handing each
 * CreateMatcher call to the base implementation.
 */
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.SQLDataCompare.Engine;

namespace ZalriLio.SQLDataCompare.CommandLine
{
    public class SQLDataCompareRuleMatcherFactory : DBObjectTypeRuleMatcherFactory
    {
        public SQLDataCompareRuleMatcherFactory(int cacheSize, bool caseSensitive) : base(caseSensitive) { }

        public override IRuleMatcher CreateMatcher(Rule rule)
        {
            return base.CreateMatcher(rule);
        }
    }
}
