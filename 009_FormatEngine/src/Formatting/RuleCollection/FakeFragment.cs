/*
 * Wraps a parser token stream as a bare TSqlFragment, so code that works on fragments can be given
 * a whole stream or only the span between two of its tokens.
 */
using System;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Collections.Generic;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.Formatting.RuleCollection
{
    internal class FakeFragment : TSqlFragment
    {
        public FakeFragment(IList<TSqlParserToken> scriptTokenStream)
        {
            ScriptTokenStream = scriptTokenStream;
        }

        public FakeFragment(IList<TSqlParserToken> scriptTokenStream, TSqlParserToken firstToken, TSqlParserToken lastToken)
        {
            if (firstToken == null)
                throw new ArgumentNullException("firstToken");
            if (lastToken == null)
                throw new ArgumentNullException("lastToken");

            ScriptTokenStream = scriptTokenStream;

            // Both indices come from looking the given tokens up in this stream, so the tokens are
            // expected to come from it.
            FirstTokenIndex = ScriptTokenStream.BinaryIndexOf(firstToken);
            LastTokenIndex = ScriptTokenStream.BinaryIndexOf(lastToken);
        }
    }
}
