using System;
using System.IO;

namespace ZalriLio.Shared.Utils
{
    /// <summary>
    /// Checks of arguments that throw the matching argument exception.
    /// </summary>
    public static class Aver
    {
        /// <summary>
        /// The path must not be null, empty or blank, and must not hold characters invalid in a path;
        /// with mustExist, a file or folder must be there.
        /// </summary>
        public static void PathValid(string path, bool mustExist)
        {
            if (path == null)
                throw new ArgumentNullException("path", "The specified path is null.");
            if (path.Trim().Length == 0 || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                throw new ArgumentException("The specified path is not valid: " + path, "path");
            if (mustExist && !File.Exists(path) && !Directory.Exists(path))
                throw new FileNotFoundException("The specified path does not exist.", path);
        }
    }
}
