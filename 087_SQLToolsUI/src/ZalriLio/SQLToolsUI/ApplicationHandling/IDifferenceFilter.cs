/*
 * Predicate that decides whether a given difference passes the filter.
 */
namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public interface IDifferenceFilter
    {
        bool DifferenceIncluded(IDifference d);
    }
}
