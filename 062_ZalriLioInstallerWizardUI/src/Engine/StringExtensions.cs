namespace ZalriLio.InstallerWizard.Engine
{
    /// <summary>
    /// Text helpers of the older wizard's engine that its UI draws with.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The lines of a text, split at "\r\n", "\n" or "\r"; an empty text is one empty line.
        /// </summary>
        public static string[] SplitByLine(this string text)
        {
            return text.Split(new[] { "\r\n", "\n", "\r" }, System.StringSplitOptions.None);
        }
    }
}
