namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// How a full-text index follows changes to its table (CHANGE_TRACKING).
    /// </summary>
    public enum FullTextChangeTracking
    {
        Off,
        Manual,
        Auto
    }

    /// <summary>
    /// The stoplist of a full-text index: none (STOPLIST OFF), the system one, or a stoplist of
    /// the database.
    /// </summary>
    public enum FullTextStoplistType
    {
        None,
        System,
        UserDefined
    }
}
