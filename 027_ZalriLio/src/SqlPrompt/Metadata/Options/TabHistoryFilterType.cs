/*
 * Tab history filters. FilterCount is 3, the count of filters before it.
 */
namespace ZalriLio.SqlPrompt.Metadata.Options
{
    public enum TabHistoryFilterType
    {
        AllTabs = 0,
        OpenTabs = 1,
        ClosedTabs = 2,
        FilterCount = 3
    }
}
