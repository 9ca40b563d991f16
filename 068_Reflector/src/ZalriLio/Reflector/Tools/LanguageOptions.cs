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
        // The licence status of the application's start: Running goes on, Lockout goes on with
        // reduced features, Shutdown ends the process (also the default value).
        Shutdown,
        Lockout,
        Running,
        // The licence status of the IDE add-in: Active builds its commands, Inactive stays
        // inert, UpdateRequired starts the updater.
        Inactive,
        UpdateRequired,
        Active
    }
}
