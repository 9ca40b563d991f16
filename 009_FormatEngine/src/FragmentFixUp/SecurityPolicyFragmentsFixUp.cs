/*
 * Corrects ranges inside security policy statements. The statement-level FixUp calls the other two
 * FixUp methods directly for every predicate action and then every policy option.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.FragmentFixUp
{
    internal class SecurityPolicyFragmentsFixUp :
        IFragmentFixUp<SecurityPolicyStatement>,
        IFragmentFixUp<SecurityPredicateAction>,
        IFragmentFixUp<SecurityPolicyOption>
    {
        public void FixUp(SecurityPolicyStatement fragment)
        {
            foreach (var predicateAction in fragment.SecurityPredicateActions)
            {
                FixUp(predicateAction);
            }

            foreach (var securityPolicyOption in fragment.SecurityPolicyOptions)
            {
                FixUp(securityPolicyOption);
            }
        }

        public void FixUp(SecurityPredicateAction fragment)
        {
            // The action's range is widened back to the ADD, DROP or ALTER token found before it,
            // so the verb belongs to the action.
            var startingtoken = fragment.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.Add, TSqlTokenType.Drop, TSqlTokenType.Alter);
            fragment.ShiftFragmentStartToToken(startingtoken);
        }

        public void FixUp(SecurityPolicyOption fragment)
        {
            // Policy options only have their end adjusted, not their start.
            fragment.FixUpOptionFragmentEnd();
        }
    }
}
