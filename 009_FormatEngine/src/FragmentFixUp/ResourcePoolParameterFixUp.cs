/*
 * Adjusts where a resource pool parameter's range begins.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.FragmentFixUp
{
    internal class ResourcePoolParameterFixUp : IFragmentFixUp<ResourcePoolParameter>
    {
        public void FixUp(ResourcePoolParameter fragment)
        {
            switch (fragment.ParameterType)
            {
                case ResourcePoolParameterType.Affinity:
                    // AFFINITY parameters start at the AFFINITY keyword, while every other
                    // parameter type uses the shared option-start adjustment.
                    fragment.ShiftFragmentStartToToken(new []{"AFFINITY"});
                    break;
                default:
                    fragment.FixUpOptionFragmentStart();
                    break;
            }
        }
    }
}
