/*
 * Orders parser tokens by character offset, which gives script order.
 */
using System.Collections.Generic;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Helpers.Comparers
{
    internal class TokenComparer : IComparer<TSqlParserToken>
    {
        /// <summary>
        /// The comparer has no state, so one instance is shared.
        /// </summary>
        public static TokenComparer Instance { get; } = new TokenComparer();

        public int Compare(TSqlParserToken x, TSqlParserToken y)
        {
            return x.Offset.CompareTo(y.Offset);
        }
    }
}
