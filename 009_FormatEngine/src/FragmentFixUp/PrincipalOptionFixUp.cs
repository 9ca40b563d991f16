/*
 * Adjusts where each principal option fragment begins through the shared option-start fix-up
 * helper.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.FragmentFixUp
{
    internal class PrincipalOptionFixUp : IFragmentFixUp<PrincipalOption>
    {
        public void FixUp(PrincipalOption fragment)
        {
            fragment.FixUpOptionFragmentStart();
        }
    }
}
