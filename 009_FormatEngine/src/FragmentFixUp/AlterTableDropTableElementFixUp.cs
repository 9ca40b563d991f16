/*
 * Shifts the start of a dropped ALTER TABLE element back by one token. Elements whose type is
 * NotSpecified or Period return early and are left unchanged.
 */
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.FragmentFixUp
{
    internal class AlterTableDropTableElementFixUp : IFragmentFixUp<AlterTableDropTableElement>
    {
        public void FixUp(AlterTableDropTableElement fragment)
        {
            switch (fragment.TableElementType)
            {
                case TableElementType.NotSpecified:
                case TableElementType.Period:
                    return;
            }

            FragmentHelpers.ShiftFragmentStartBackByOne(fragment);
        }
    }
}
