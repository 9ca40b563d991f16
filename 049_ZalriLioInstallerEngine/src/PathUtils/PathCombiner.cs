/*
 * Joins any number of path parts left to right, rejecting a null or empty argument array.
 */
using System.IO;

namespace ZalriLio.InstallerEngine.PathUtils
{
    public static class PathCombiner
    {
        public static string Combine(params string[] paths)
        {
            if (paths == null)
            {
                throw new System.ArgumentNullException(nameof(paths));
            }

            if (paths.Length == 0)
            {
                throw new System.ArgumentOutOfRangeException(nameof(paths));
            }

            string baseString = paths[0];

            // Each step follows Path.Combine, so a rooted later part replaces everything before
            // it: Combine("C:\a", "D:\b", "c") gives "D:\b\c". A single part comes back unchanged.
            for (int i = 1; i < paths.Length; i++)
            {
                baseString = Path.Combine(baseString, paths[i]);
            }

            return baseString;
        }
    }
}
