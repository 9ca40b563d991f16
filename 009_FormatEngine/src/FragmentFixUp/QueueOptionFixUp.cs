/*
 * Adjusts where each queue option fragment begins through the shared option-start fix-up helper.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.FragmentFixUp
{
    internal class QueueOptionFixUp : IFragmentFixUp<QueueOption>
    {
        public void FixUp(QueueOption fragment)
        {
            fragment.FixUpOptionFragmentStart();
        }
    }
}
