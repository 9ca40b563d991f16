/*
 * Sets where an atomic block option starts. An isolation level option starts at its TRANSACTION
 * token, and every other kind goes through the shared option-start helper.
 */
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.FragmentFixUp
{
    internal class AtomicBlockOptionFixUp : IFragmentFixUp<AtomicBlockOption>
    {
        public void FixUp(AtomicBlockOption fragment)
        {
            if (fragment.OptionKind == AtomicBlockOptionKind.IsolationLevel)
            {
                FragmentHelpers.ShiftFragmentStartToToken(fragment, TSqlTokenType.Transaction);
            }
            else
            {
                FragmentHelpers.FixUpOptionFragmentStart(fragment);
            }
        }
    }
}
