/*
 * Sets where an availability replica option fragment starts. The two role options start at their
 * PRIMARY_ROLE or SECONDARY_ROLE keyword, and every other kind uses the shared option-start
 * helper.
 */
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.FragmentFixUp
{
    internal class AvailabilityReplicaOptionFixUp : IFragmentFixUp<AvailabilityReplicaOption>
    {
        public void FixUp(AvailabilityReplicaOption fragment)
        {
            switch (fragment.OptionKind)
            {
                case AvailabilityReplicaOptionKind.PrimaryRole:
                    FragmentHelpers.ShiftFragmentStartToToken(fragment, "PRIMARY_ROLE");
                    break;
                case AvailabilityReplicaOptionKind.SecondaryRole:
                    FragmentHelpers.ShiftFragmentStartToToken(fragment, "SECONDARY_ROLE");
                    break;
                // Every option kind other than the two role kinds ends up here.
                default:
                    FragmentHelpers.FixUpOptionFragmentStart(fragment);
                    break;
            }
        }
    }
}
