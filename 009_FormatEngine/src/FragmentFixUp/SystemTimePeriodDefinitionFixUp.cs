/*
 * Widens a system-time period definition at both ends: its start moves to the PERIOD keyword, and
 * when the token just after it is a right parenthesis, as in PERIOD FOR SYSTEM_TIME (ValidFrom,
 * ValidTo), its end moves to that parenthesis.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.FragmentFixUp
{
    internal class SystemTimePeriodDefinitionFixUp : IFragmentFixUp<SystemTimePeriodDefinition>
    {
        public void FixUp(SystemTimePeriodDefinition fragment)
        {
            fragment.ShiftFragmentStartToToken("PERIOD");
            var lastTokenOfIdentifiers = fragment.GetTokensAfterFragment().FirstTokenOfAnyType;
            if (lastTokenOfIdentifiers.IsOfType(TSqlTokenType.RightParenthesis))
            {
                fragment.ShiftFragmentEndToToken(lastTokenOfIdentifiers);
            }
        }
    }
}
