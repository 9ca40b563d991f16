namespace ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling
{
    /// <summary>
    /// The shared options base (027's ZalriLio.SqlPrompt.Engine.Options.OptionsBase: XML storage, defaults from
    /// OptionAttribute, PropertiesChanged, SaveOptions, keyed access) with the load-complete hook option sets
    /// here override.
    /// </summary>
    public abstract class OptionsBase : ZalriLio.SqlPrompt.Engine.Options.OptionsBase
    {
        /// <summary>
        /// Called once an option set has been loaded (from file or defaults), before it is handed out.
        /// </summary>
        protected virtual void OnLoadComplete()
        {
        }

        internal void LoadComplete() => OnLoadComplete();
    }
}
