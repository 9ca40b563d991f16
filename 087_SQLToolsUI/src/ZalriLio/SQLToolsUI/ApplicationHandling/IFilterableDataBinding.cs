/*
 * Bound difference list narrowed by a find phrase and an IDifferenceFilter; it exposes Count
 * beside UnfilteredCount and reports per-filter totals through out parameters.
 */
namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public interface IFilterableDataBinding
    {
        string FindPhrase { get; set; }
        string FilterFieldName { get; }
        void FlushObjectCountCaches();
        IDifferenceFilter Filter { get; set; }

        int Count { get; }

        int UnfilteredCount { get; }

        void GetFilterDifferenceCounts(bool matches, out int total, out int totalIncludingEquals, out int selected);
    }
}
