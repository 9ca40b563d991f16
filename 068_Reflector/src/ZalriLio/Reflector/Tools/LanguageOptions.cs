namespace ZalriLio.Reflector.Tools
{
    public enum LanguageSelection
    {
        Automatic,
        Manual
    }

    /// <summary>
    /// Latest is 0 and so the default value.
    /// </summary>
    public enum LanguageVersion
    {
        Latest,
        Previous,
        Legacy
    }

    public enum TheOffice
    {
        Unspecified,
        Standard,
        Professional
    }
}
