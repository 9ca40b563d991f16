using System;
using System.IO;

namespace ZalriLio.DalbeBex.Engine.IO
{
    /// <summary>
    /// Turns a path under a root folder into the root-relative form a database project lists
    /// (backslash separated, a folder ending in a backslash), and back.
    /// </summary>
    internal static class PathRelativizer
    {
        internal enum ItemType
        {
            Normal,
            Directory
        }

        internal static string MakeRelative(string rootFolder, string absolutePath, ItemType itemType)
        {
            var root = Path.GetFullPath(rootFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(absolutePath);
            var relative = full.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? full.Substring(root.Length) : full;
            return Normalize(relative, itemType);
        }

        internal static string Normalize(string relativePath, ItemType itemType)
        {
            var relative = relativePath.Replace('/', '\\').TrimEnd('\\');
            return itemType == ItemType.Directory ? relative + "\\" : relative;
        }

        internal static string MakeAbsolute(string rootFolder, string relativePath)
        {
            return Path.GetFullPath(Path.Combine(rootFolder, relativePath.Replace('\\', Path.DirectorySeparatorChar)));
        }
    }
}
