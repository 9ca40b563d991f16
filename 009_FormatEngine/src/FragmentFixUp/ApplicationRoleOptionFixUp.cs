/*
 * Passes each application role option fragment to the shared option-start helper, and does nothing
 * else.
 */
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.FragmentFixUp
{
    internal class ApplicationRoleOptionFixUp : IFragmentFixUp<ApplicationRoleOption>
    {
        public void FixUp(ApplicationRoleOption fragment)
        {
            FragmentHelpers.FixUpOptionFragmentStart(fragment);
        }
    }
}
