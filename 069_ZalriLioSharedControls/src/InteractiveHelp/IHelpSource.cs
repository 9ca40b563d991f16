namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    /// <summary>
    /// The format to display help when asked using
    /// IHelpSource.GetString and InteractiveHelp.GetString
    /// </summary>
    /// <remarks>
    /// Makes it possible for more forms to be assigned Rtf contents in the future
    /// such as HTML and tooltips
    ///
    /// Deprecated because we want to auto detect from the help being provided.
    /// </remarks>
    [System.Obsolete("All help is now automatically interpreted")]
    public enum DisplayFormat
    {
        HTML,
        RTF,
        Text,
        Auto
    }

    public interface IHelpSource
    {
        /// <summary>
        /// Gets the help for the specified id as an object of the requested type
        /// </summary>
        T GetObject<T>(string id);
    }
}
