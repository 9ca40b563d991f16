/*
 * Holds a token range and a ShouldOffset flag set from outside. It answers two questions about the
 * range: whether a token is its start, and which of its tokens come before a given token.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection.Rules
{
    class OffsetIfBrokenRule : ISingletonAlignment<OffsetIfBrokenRule>, IAlignmentWithId
    {
        private readonly TokenRange m_Range;
        public int Id { get; }
        public bool ShouldOffset { get; set; }

        public OffsetIfBrokenRule(TokenRange tokenRange)
        {
            Id = IdProvider.Next();
            m_Range = tokenRange;
        }

        public OffsetIfBrokenRule CombineWith(OffsetIfBrokenRule other)
        {
            return this;
        }

        public bool IsFirstTokenInRange(TSqlParserToken token)
        {
            return m_Range.Start == token;
        }

        public IEnumerable<TSqlParserToken> GetTokensBeforeToken(IList<TSqlParserToken> scriptTokenStream, TSqlParserToken token)
        {
            var fakeFragment = m_Range.AsFakeFragment(scriptTokenStream);
            // Lazily returns the range's tokens up to, but excluding, the given token. If the
            // token is not in the range, all of them are returned.
            return fakeFragment.GetAllTokens().TakeWhile(tokenInRange => token != tokenInRange);
        }
    }
}
