/*
 * Wraps a single fragment in a one-element array so it can go where a fragment list is expected.
 */
using System.Collections.Generic;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Helpers
{
    internal static class ListCreationHelpers
    {
        public static IList<TSqlFragment> ToList(this TSqlFragment fragment) => new[] {fragment};
    }
}
