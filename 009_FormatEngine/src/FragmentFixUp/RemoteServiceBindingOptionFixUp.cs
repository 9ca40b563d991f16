/*
 * Adjusts where each remote service binding option fragment begins through the shared option-start
 * fix-up helper.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.FragmentFixUp
{
    internal class RemoteServiceBindingOptionFixUp : IFragmentFixUp<RemoteServiceBindingOption>
    {
        public void FixUp(RemoteServiceBindingOption fragment)
        {
            fragment.FixUpOptionFragmentStart();
        }
    }
}
