using System.IO;
using System.Linq;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    /// <summary>
    /// Whether typed text can name a folder: not blank, no characters a path can't hold, and a full
    /// path (a relative one would depend on the host's current folder).
    /// </summary>
    internal static class PathValidator
    {
        internal static bool IsValidPath(string path) =>
            !string.IsNullOrWhiteSpace(path) &&
            !path.Any(c => Path.GetInvalidPathChars().Contains(c)) &&
            Path.IsPathRooted(path);
    }
}
