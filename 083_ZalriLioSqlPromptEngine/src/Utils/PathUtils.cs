using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace ZalriLio.SqlPrompt.Engine.Utils
{
    public static class PathUtils
    {
        /// <summary>
        /// Comparisons ignore case and trailing separators, and treat '/' and '\' alike.
        /// </summary>
        public static readonly StringComparer Comparer = CasedComparer.Instance;

        private static readonly char[] lineEdges
            = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

        public const int MaximumPathLength = 260;
        private static readonly char[] invalidPathChars = GetInvalidPathChars();
        /// <summary>
        /// This accepts a drive root like "C:\", a drive path like "C:\a\b", or a UNC path like
        /// "\\server\share". Trailing separators are optional.
        /// </summary>
        private static readonly Regex checkValidRootedPath = new Regex(
            // Windows drive root
            @"^(?:[A-Z]:[\\/]" +
            // OR network file system path
            @"|(?:[A-Z]:|[\\/][\\/][^""<>|*?:\\/]+)" +
            @"(?:[\\/][^""<>|*?:\\/]+)+[\\/]?)$",
            RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

        /// <returns>An array of invalid path characters - always including: " &lt; &gt; | * ? / </returns>
        public static char[] GetInvalidPathChars()
        {
            // A new array is returned on each call, so callers may change it without affecting
            // others.
            char[] chars = { '"', '<', '>', '|', '*', '?', '/' };
            return chars;
        }

        /// <summary>
        /// Attempts to determine if the given path is a valid rooted path, and returns the result.
        /// </summary>
        /// <remarks>
        /// Avoids using "Path.IsPathRooted" which doesn't always return true when expected.
        /// </remarks>
        public static bool IsValidRootedPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return false;
            if (path.Length > MaximumPathLength) return false;
            if (path.IndexOfAny(invalidPathChars) >= 0) return false;
            if (!checkValidRootedPath.Match(path).Success) return false;
            try
            {
                // This runs only after the regex passes, and is still guarded. Path methods throw
                // on some inputs the regex lets through, and those inputs are reported as invalid.
                if (!Path.IsPathRooted(path)) return false;
                Path.GetDirectoryName(path);
            }
            catch (Exception e)
            {
                e.ToString();
                // Not rooted, we wouldn't be able to work with this
                return false;
            }
            return true;
        }

        /// <returns>True iff the path starts with the given start directory.</returns>
        public static bool StartsWith(string path, string startsWith)
        {
            if (string.IsNullOrEmpty(startsWith)) return true;// empty & null always start with
            if (string.IsNullOrEmpty(path)) return false;// empty & null never start with empty, but they start with null :-(
            // The separator is appended so "C:\foobar" is not taken to start with "C:\foo".
            // Canonical first trims any trailing separators, so "C:\foo\" and "C:\foo" both
            // compare as "C:\foo\".
            path = PathUtils.CasedComparer.Canonical(path) + Path.DirectorySeparatorChar;
            startsWith = PathUtils.CasedComparer.Canonical(startsWith) + Path.DirectorySeparatorChar;
            return path.StartsWith(startsWith, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Trims the given optional starting path off the path given and returns the result.
        /// </summary>
        public static string TrimStart(string path, string start)
        {
            if (start == null || !StartsWith(path, start)) return path;
            // For path "C:\a\b\c.sql" and start "C:\a\", this returns "b\c.sql".
            return path.Substring(start.TrimEnd(lineEdges).Length).TrimStart(lineEdges);
        }

        /// <summary>
        /// Finds the deepest existing directory along a path, if any, or returns null.
        /// </summary>
        /// <remarks>
        /// Given full paths to automatically filtered project files appearing in a project file,
        /// a query to drill down to the deepest existing directory is made to determine the parent/holding directory.
        /// </remarks>
        public static string GetDeepestExistingDirectory(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (path.IndexOfAny(invalidPathChars) > 0) return null;
            try
            {
                // Shave off files or directories until we find one that exists!
                while (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
                {
                    path = Path.GetDirectoryName(path);
                }
                return path;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <returns>A merged path</returns>
        public static string Combine(params string[] paths)
        {
            if (paths == null) throw new ArgumentNullException("paths");
            if (paths.Length == 0) throw new ArgumentOutOfRangeException("paths");
            string result = paths[0];
            // Path.Combine drops everything before a later part that is rooted, so {"C:\a",
            // "D:\b"} gives "D:\b".
            for (int i = 1; i < paths.Length; i++)
            {
                result = Path.Combine(result, paths[i]);
            }
            return result;
        }

        [Serializable]
        private sealed class CasedComparer : StringComparer
        {
            public static readonly CasedComparer Instance = new CasedComparer();

            public static string Canonical(string path)
            {
                if (path == null) return null;
                return path.TrimEnd(lineEdges).Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            }
            private readonly StringComparer BackingComparer = InvariantCultureIgnoreCase;
            public override int Compare(string x, string y)
            {
                // Null sorts before any string, and two nulls are equal.
                if (x == y) return 0;
                if (x == null) return -1;
                if (y == null) return 1;
                return BackingComparer.Compare(Canonical(x), Canonical(y));
            }
            public override bool Equals(string x, string y)
            {
                if (x == y) return true;
                if (x == null) return false;
                if (y == null) return false;
                return BackingComparer.Equals(Canonical(x), Canonical(y));
            }
            public override int GetHashCode(string obj)
            {
                if (obj == null) throw new ArgumentNullException("obj");
                return BackingComparer.GetHashCode(Canonical(obj));
            }
        }

        /// <summary>
        /// Builds a regular expression based on a semicolon-delimited list of filename wildcards
        /// </summary>
        public static Regex GetRegex(string wildcards)
        {
            if (wildcards == null) throw new ArgumentNullException("wildcards");
            StringBuilder sb = new StringBuilder();
            string[] filenameWildcards = wildcards.Split(new char[] { ';', '\r', '\n' },
                StringSplitOptions.RemoveEmptyEntries);
            foreach (string filenameWildcard in filenameWildcards)
            {
                string wildcard = filenameWildcard.Trim();
                if (wildcard.Length == 0) continue;

                // Strip the directory
                wildcard = wildcard.Substring(wildcard.LastIndexOfAny(lineEdges) + 1);

                // Encode for regex
                wildcard = Regex.Escape(wildcard);

                // '*' matches any run of characters and '?' matches zero or one. For example,
                // "*.sql;a?.txt" gives ^(?:.*\.sql|a.?\.txt)$.
                wildcard = wildcard.Replace("\\*", ".*").Replace("\\?", ".?");
                if (sb.Length > 0) sb.Append('|');
                sb.Append(wildcard);
            }

            // If no usable wildcard is given, the pattern is ^(?:)$, which matches only an empty
            // name.
            Regex re = new Regex("^(?:" + sb.ToString() + ")$",
                RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
            return re;
        }

        /// <summary>
        /// Returns the long filename version of the given filename.
        /// If the file does not exist, or the file is not under the root directory,
        /// or the filename represents a path name that does not exist, the path is not changed.
        /// </summary>
        public static string GetLongFileName(string fileName)
        {
            return GetLongFileName(fileName, true);
        }

        /// <summary>
        /// Performs the steps of GetLongFileName, with the option of making the search recursive.
        /// </summary>
        /// <param name="path">The path to normalise to its "long form"</param>
        /// <param name="recursive">Whether to recursively expand the directories of a path.</param>
        /// <returns>The long form of the path, if possible to determine.</returns>
        public static string GetLongFileName(string path, bool recursive)
        {
            if (path == null) return null;

            string pathName = Path.GetDirectoryName(path);
            // A null result means the path has no parent directory, so it is returned unchanged.
            if (pathName == null) return path; // We've either got C: or nothing at all - can't do much with either
            if (recursive) pathName = GetLongFileName(pathName); // drill up to its deepest, longest pathname
            string fileName = Path.GetFileName(path);

            try
            {
                // valid path
                if (Directory.Exists(pathName))
                {
                    // check for a directory name that looks like our filename
                    string[] directories = Directory.GetDirectories(pathName, fileName);
                    // Directories are checked before files. The name is used as a search pattern,
                    // so a name holding '*' or '?' can match another entry.
                    if (directories.Length > 0)
                    {
                        return directories[0];
                    }

                    // check for a filename that looks like our filename
                    string[] fileNames = Directory.GetFiles(pathName, fileName);
                    if (fileNames.Length > 0)
                    {
                        return fileNames[0];
                    }
                }
            }
            catch (Exception) { }
            // If nothing matched, or the lookup threw, the result is the parent, long form if
            // recursive, joined with the original file name.
            return Path.Combine(pathName, fileName);
        }

        public static readonly StringComparer NameComparer = StringComparer.InvariantCultureIgnoreCase;
    }
}
