namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// The display names of script regions. The localised name table these were looked up in is
    /// in no part, so no name has a translation and a region keeps the name it is given.
    /// </summary>
    internal static class RegionStrings
    {
        internal static string GetString(string name)
        {
            return null;
        }
    }
}
