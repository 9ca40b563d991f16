using System;
using System.IO;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.IO
{
    internal static class PathValidator
    {
        /// <summary>
        /// The characters of the path that no path may hold, each once.
        /// </summary>
        internal static char[] GetPathInvalidCharacters(string path)
        {
            return path.Intersect(Path.GetInvalidPathChars()).ToArray();
        }

        /// <summary>
        /// Whether the path can be made a full path (not empty, no misplaced colon, not too long).
        /// </summary>
        internal static bool IsPathWellFormed(string path)
        {
            try
            {
                Path.GetFullPath(path);
                return true;
            }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException || e is PathTooLongException)
            {
                return false;
            }
        }
    }
}
