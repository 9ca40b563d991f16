using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Filters;

namespace ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.SocEngine.Filtering
{
    /// <summary>
    /// Reads and writes the rules of one filter set for the rule editor (written from the callers).
    /// </summary>
    internal sealed class RuleBuilder
    {
        private readonly IDifferenceFilterSet m_DifferenceFilterSet;

        internal RuleBuilder(IDifferenceFilterSet differenceFilterSet)
        {
            m_DifferenceFilterSet = differenceFilterSet;
        }

        internal OrFilterSet GetRule(IFilterType filterType) => m_DifferenceFilterSet.GetRule(filterType);

        /// <summary>
        /// A null rule (no complete condition) leaves the type without a rule.
        /// </summary>
        internal void SaveRule(IFilterType filterType, OrFilterSet rule) => m_DifferenceFilterSet.SetRule(filterType, rule);
    }
}
