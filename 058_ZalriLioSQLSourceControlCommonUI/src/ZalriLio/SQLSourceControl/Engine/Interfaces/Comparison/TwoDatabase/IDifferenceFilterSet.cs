namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// The filter rules of a linked database (written from the callers: the state service takes
    /// one when the filter changes; ConfigureFilterControl, still out, will need its members).
    /// </summary>
    public interface IDifferenceFilterSet
    {
    }
}
