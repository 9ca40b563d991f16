namespace ZalriLio.SqlPrompt.Metadata.Options
{
    /// <summary>
    /// The interface to which all extended editors (SSMS, VS.Net, etc) should conform.
    /// </summary>
    public interface ISqlPromptOptions
    {
        /// <summary>
        /// Each group has its own interface; SaveOptions stores all of them.
        /// </summary>
        IUIOptions IUIOptions { get; }
        IEngineOptions IEngineOptions { get; }
        ILayoutOptions ILayoutOptions { get; }
        ITabMagicOptions ITabMagicOptions { get; }
        void SaveOptions();
    }
}
