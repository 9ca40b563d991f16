/*
 * Corrects ranges for result set execute options: the option starts at the WITH token found among
 * the tokens before it, and each result set definition's end is pulled back by one token.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.FragmentFixUp
{
    internal class ResultsSetFragmentsFixUp : IFragmentFixUp<ResultSetsExecuteOption>, IFragmentFixUp<ResultSetDefinition>
    {
        public void FixUp(ResultSetsExecuteOption fragment)
        {
            var resultSets = fragment.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
            fragment.ShiftFragmentStartToToken(resultSets);
        }

        public void FixUp(ResultSetDefinition fragment)
        {
            fragment.ShiftFragmentEndBackByOne();
        }
    }
}
