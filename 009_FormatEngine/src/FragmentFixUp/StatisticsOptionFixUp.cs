/*
 * Sets where a statistics option starts: the shared option-start fix-up runs first, then SAMPLE
 * PERCENT and SAMPLE ROWS options reach back to the SAMPLE keyword before them.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.FragmentFixUp
{
    internal class StatisticsOptionFixUp : IFragmentFixUp<StatisticsOption>
    {
        public void FixUp(StatisticsOption fragment)
        {
            fragment.FixUpOptionFragmentStart();
            if (fragment.OptionKind == StatisticsOptionKind.SamplePercent ||
                fragment.OptionKind == StatisticsOptionKind.SampleRows)
            {
                // Only the token right before the option counts, and only when it is SAMPLE.
                var sampleToken = fragment.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType("SAMPLE");
                fragment.ShiftFragmentStartToToken(sampleToken);
            }
        }
    }
}
