namespace ZalriLio.Update.Client.Utils
{
    using Version = System.Version;

    internal static class VersionUtils
    {
        /// <summary>
        /// The update's version with as few parts as tell it from the installed one, at least
        /// major.minor: 3.1.0.5 against 3.2.0.1 gives "3.2", 3.1.0.5 against 3.1.2.0 gives "3.1.2".
        /// </summary>
        internal static string MinimalVersion(Version installed, Version update)
        {
            int[] installedParts = { installed.Major, installed.Minor, installed.Build, installed.Revision };
            int[] updateParts = { update.Major, update.Minor, update.Build, update.Revision };
            var count = 2;
            for (var i = 0; i < 4; i++)
            {
                if (installedParts[i] != updateParts[i])
                {
                    count = i + 1 > count ? i + 1 : count;
                    break;
                }
            }
            return update.ToString(count);
        }
    }
}
