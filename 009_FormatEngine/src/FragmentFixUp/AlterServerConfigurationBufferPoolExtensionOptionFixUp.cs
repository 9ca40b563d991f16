/*
 * Passes a buffer pool extension option fragment to FragmentHelpers.FixUpOptionFragmentStart, the
 * shared start adjustment for option fragments, and does nothing else.
 */
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.FragmentFixUp
{
    internal class AlterServerConfigurationBufferPoolExtensionOptionFixUp : IFragmentFixUp<AlterServerConfigurationBufferPoolExtensionOption>
    {
        public void FixUp(AlterServerConfigurationBufferPoolExtensionOption fragment)
        {
            FragmentHelpers.FixUpOptionFragmentStart(fragment);
        }
    }
}
