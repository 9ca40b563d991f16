namespace ZalriLio.Shared.Utils.ExtensionMethods
{
    /// <summary>
    /// String helpers used by the Oracle parts.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The path without the directory separators ('\' or '/') at its end.
        /// </summary>
        public static string TrimTrailingSlashes(this string path)
        {
            return path.TrimEnd('\\', '/');
        }
    }
}
