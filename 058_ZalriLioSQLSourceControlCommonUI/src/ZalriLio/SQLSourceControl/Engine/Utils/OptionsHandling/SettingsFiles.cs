using System.IO;

namespace ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling
{
    /// <summary>
    /// File helpers for the add-in's settings and script files (written from the callers).
    /// </summary>
    public static class SettingsFiles
    {
        /// <summary>
        /// Creates the folder and any missing parents; an existing folder is left as it is.
        /// </summary>
        public static void EnsureTreeExists(string folder)
        {
            Directory.CreateDirectory(folder);
        }
    }
}
