/*
 * Ways one date range can overlap another, from none to containment.
 */
namespace ZalriLio.SQLBackup.Engine
{
    internal enum DateRangeIntersect
    {
        None,
        ContainsStart,
        ContainsEnd,
        Contains,
        Contained
    }
}
