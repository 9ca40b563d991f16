using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Options.TabHistory
{
    /// <summary>
    /// Tab history settings (written from the callers: the options form and the Tabs page).
    /// Supported says whether the host allows the feature; Enabled is the user's own choice.
    /// </summary>
    public abstract class TabMagicOptions : OptionsBase
    {
        [Option(DefaultValue = false)]
        public abstract bool Supported { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool Enabled { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool OpenTabsOnStartup { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool ReconnectTabs { get; set; }

        /// <summary>
        /// Bytes; tabs larger than this are not stored in the history.
        /// </summary>
        [Option(DefaultValue = 1048576)]
        public abstract int MaximumQuerySize { get; set; }

        [Option(DefaultValue = 20)]
        public abstract int MaximumNumberOfTabsToRestore { get; set; }

        public static TabMagicOptions Load()
        {
            return LoadOptions<TabMagicOptions>();
        }
    }
}
