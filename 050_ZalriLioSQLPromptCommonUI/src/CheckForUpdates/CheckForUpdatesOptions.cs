/*
 * Declares the persisted update-preference option, which defaults to "All". Load retrieves an
 * instance of this abstract type through the shared OptionsBase loading mechanism.
 */
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.CheckForUpdates
{
    /// <summary>
    /// The options for update preferences.
    /// </summary>
    public abstract class CheckForUpdatesOptions : OptionsBase
    {
        [Option(DefaultValue = "All")]
        public abstract string Preference { get; set; }

        public static CheckForUpdatesOptions Load()
        {
            return OptionsBase.LoadOptions<CheckForUpdatesOptions>();
        }
    }
}
