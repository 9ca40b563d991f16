namespace ZalriLio.Compare.CommonUI.Interfaces
{
    /// <summary>
    /// The kind of a resolution offered for a synchronization issue, which sets the colour the
    /// issues page shows it in: nothing done (red), a default or a warning with nothing done
    /// (orange), a change or a warning (green).
    /// </summary>
    public enum ResolutionType
    {
        NoAction,
        Default,
        WarningNoAction,
        Change,
        Warning
    }
}
