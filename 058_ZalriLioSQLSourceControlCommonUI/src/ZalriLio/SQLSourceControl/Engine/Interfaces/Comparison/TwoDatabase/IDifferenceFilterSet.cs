using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Filters;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// The filter rules of a linked database (written from the callers: the state service takes
    /// one when the filter changes; the filtering window reads and edits its members).
    /// </summary>
    public interface IDifferenceFilterSet
    {
        IEnumerable<IFilterType> FilterTypes { get; }

        /// <summary>
        /// Whether objects of the type are compared at all.
        /// </summary>
        bool IsIncluded(IFilterType filterType);

        void SetIncluded(IFilterType filterType, bool included);

        /// <summary>
        /// Null when the type has no rule.
        /// </summary>
        OrFilterSet GetRule(IFilterType filterType);

        /// <summary>
        /// Null removes the type's rule.
        /// </summary>
        void SetRule(IFilterType filterType, OrFilterSet rule);
    }
}
