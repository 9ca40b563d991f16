/*
 * Checks whether a string is a usable absolute path and returns the first failing reason as a
 * PathValidity value instead of throwing. ValidatePath runs cheap string checks first, then
 * framework parsing, and only last touches the disk. ValidateSubPath validates the root, then
 * validates the root joined with the subdirectory.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace ZalriLio.InstallerEngine.PathUtils
{
    public static class PathValidator
    {
        public enum PathValidity
        {
            Valid,
            NullOrEmpty,
            TooLong,
            HasInvalidCharacters,
            RootNotValid,
            ExceptionThrown,
            RootDoesNotExist,
            TooManyDirectories,
            /// <summary>
            /// Alias with the same value as HasInvalidCharacters, so either name compares equal.
            /// </summary>
            InvalidCharacters = HasInvalidCharacters,
        }

        /// <summary>
        /// A path of 261 or more characters is TooLong; exactly 260 passes this check.
        /// </summary>
        public const int MaximumPathLength = 260;

        /// <summary>
        /// Forward slash is listed, so only backslash separators pass; the pattern below constrains
        /// colons.
        /// </summary>
        private static readonly char[] s_InvalidPathChars = { '"', '<', '>', '|', '*', '?', '/' };

        /// <summary>
        /// Accepts either a bare drive root such as C:\ or a drive or \\server prefix followed by
        /// one or more backslash-separated segments, with an optional trailing backslash. "C:"
        /// alone or a relative name fails.
        /// </summary>
        private static readonly Regex s_RootedPathRegex = new Regex("^(?:[A-Z]:\\\\|(?:[A-Z]:|\\\\\\\\[^\"<>|*?/:\\\\]+)(?:\\\\[^\"<>|*?/:\\\\]+)+\\\\?)$", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

        public static PathValidity ValidatePath(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return PathValidity.NullOrEmpty;
            }

            if (path.Length > MaximumPathLength)
            {
                return PathValidity.TooLong;
            }

            if (path.IndexOfAny(s_InvalidPathChars) >= 0)
            {
                return PathValidity.HasInvalidCharacters;
            }

            if (!s_RootedPathRegex.Match(path).Success)
            {
                return PathValidity.RootNotValid;
            }

            try
            {
                if (!Path.IsPathRooted(path))
                {
                    return PathValidity.RootNotValid;
                }

                // Called only because parsing can throw, which maps to TooLong or ExceptionThrown
                // below.
                Path.GetDirectoryName(path);
            }
            catch (PathTooLongException)
            {
                return PathValidity.TooLong;
            }
            catch (Exception)
            {
                return PathValidity.ExceptionThrown;
            }

            // Touches the file system, so a well-formed path on an absent drive or share gives
            // RootDoesNotExist.
            if (!(Directory.Exists(Path.GetPathRoot(path))))
            {
                return PathValidity.RootDoesNotExist;
            }

            return PathValidity.Valid;
        }

        public static PathValidity ValidateSubPath(string root, string subdirectory)
        {
            PathValidity result = ValidatePath(root);

            if (result != PathValidity.Valid)
            {
                return result;
            }

            try
            {
                result = ValidatePath(Path.Combine(root, subdirectory));
            }
            catch (ArgumentNullException)
            {
                result = PathValidity.NullOrEmpty;
            }
            catch (ArgumentException)
            {
                result = PathValidity.HasInvalidCharacters;
            }
            catch (Exception)
            {
                result = PathValidity.ExceptionThrown;
            }

            return result;
        }
    }
}
