/*
 * Collects every fragment it is called for and tracks the earliest and latest token, comments
 * included, across those fragments that carry token information, comparing by offset. After a
 * walk, FirstToken and LastToken bound the span covered by the visited fragments; both stay null
 * if no visited fragment had tokens.
 */
using System.Collections.Generic;
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders.Visitors
{
    internal class FragmentChildrenVisitor : TSqlFragmentVisitor
    {
        public TSqlParserToken LastToken { get; private set; }
        public TSqlParserToken FirstToken { get; private set; }
        public List<TSqlFragment> Fragments { get; }

        public FragmentChildrenVisitor()
        {
            Fragments = new List<TSqlFragment>();
        }

        public override void Visit(TSqlFragment node)
        {
            // The fragment is recorded before the token check, so fragments without token
            // information still appear in the list.
            Fragments.Add(node);
            if (!node.HasTokenInformation())
            {
                return;
            }

            TSqlParserToken nodeFirstToken = node.GetTokens().FirstTokenOfAnyTypeIncludingComments;
            // A strict comparison keeps the token found first when two share an offset; the same
            // holds for LastToken below.
            if (FirstToken == null || nodeFirstToken.Offset < FirstToken.Offset)
            {
                FirstToken = nodeFirstToken;
            }

            TSqlParserToken nodeLastToken = node.GetTokensReversed().FirstTokenOfAnyTypeIncludingComments;
            if (LastToken == null || nodeLastToken.Offset > LastToken.Offset)
            {
                LastToken = nodeLastToken;
            }
        }
    }
}
