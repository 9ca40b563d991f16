namespace ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling
{
    /// <summary>
    /// Loads an option set (written from the callers). The option sets keep the shared options base's
    /// storage, where SaveOptions writes them, so a set is read back from there; a missing or
    /// unreadable file gives the defaults. OnLoadComplete runs before the set is handed out.
    /// </summary>
    public static class Options
    {
        public static T Load<T>(IAppDataSettings appDataSettings) where T : OptionsBase
        {
            var options = ZalriLio.SqlPrompt.Engine.Options.OptionsBase.LoadOptions<T>();
            options.LoadComplete();
            return options;
        }
    }
}
