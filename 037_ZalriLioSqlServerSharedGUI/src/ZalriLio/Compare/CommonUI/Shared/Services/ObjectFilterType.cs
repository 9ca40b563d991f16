namespace ZalriLio.Compare.CommonUI.Shared.Services
{
    /// <summary>
    /// How a filter treats an object type: all its objects in or out, or some of them by custom
    /// rules (Filtered; shown part-ticked with the rules' text). IncludeAll is also shown
    /// part-ticked. The all-types row uses the second names: Custom when a rule covers every
    /// type, Mixed when some types are in and some out.
    /// </summary>
    public enum ObjectFilterType
    {
        Include,
        Exclude,
        Filtered,
        IncludeAll,

        Custom = Filtered,
        Mixed = IncludeAll
    }
}
