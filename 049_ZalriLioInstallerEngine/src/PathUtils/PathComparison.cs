/*
 * Provides a shared StringComparer that treats paths as equal when they differ only in letter case
 * or in trailing separators. Compare, Equals and GetHashCode all strip trailing slashes and
 * backslashes before delegating to an invariant-culture, case-insensitive comparer. This keeps
 * hashing consistent with equality when the comparer is used for dictionaries and sets.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.InstallerEngine.PathUtils
{
    public static class PathComparison
    {
        private static readonly char[] s_DirectorySeparatorChars = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

        public static readonly StringComparer Comparer = PathComparer.Instance;

        private sealed class PathComparer : StringComparer
        {
            public static readonly PathComparer Instance = new PathComparer();

            private readonly StringComparer m_BaseComparer = InvariantCultureIgnoreCase;

            /// <summary>
            /// Strips every trailing separator, so "C:\Dir\\" and "c:\dir" compare equal. A bare
            /// root "C:\" also becomes "C:" and matches it.
            /// </summary>
            private static string Trim(string path)
            {
                return path.TrimEnd(s_DirectorySeparatorChars);
            }

            public override int Compare(string x, string y)
            {
                if (x == y)
                {
                    return 0;
                }

                // A null sorts before any non-null path; two nulls were already equal through the
                // reference check.
                if (x == null)
                {
                    return -1;
                }

                if (y == null)
                {
                    return 1;
                }

                return m_BaseComparer.Compare(Trim(x), Trim(y));
            }

            public override bool Equals(string x, string y)
            {
                if (x == y)
                {
                    return true;
                }

                if (x == null)
                {
                    return false;
                }

                if (y == null)
                {
                    return false;
                }

                return m_BaseComparer.Equals(Trim(x), Trim(y));
            }

            /// <summary>
            /// Unlike Equals, a null path throws here instead of producing a hash.
            /// </summary>
            public override int GetHashCode(string obj)
            {
                if (obj == null)
                {
                    throw new ArgumentNullException(nameof(obj));
                }

                return m_BaseComparer.GetHashCode(Trim(obj));
            }
        }
    }
}
