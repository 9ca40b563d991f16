using System;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Name and string helpers shared by the object model: bracket quoting, owner-qualified names
    /// and comparisons that follow the case-sensitivity option.
    /// </summary>
    internal static class Utils
    {
        /// <summary>
        /// Equal texts; the case counts only when CaseSensitiveObjectDefinition is enabled. Two
        /// nulls are equal, a null and a text are not.
        /// </summary>
        internal static bool IdenticalStrings(string first, string second, Options options)
        {
            return string.Equals(first, second, GetStringComparison(options));
        }

        internal static StringComparison GetStringComparison(Options options)
        {
            return options != null && options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition)
                ? StringComparison.Ordinal
                : StringComparison.OrdinalIgnoreCase;
        }

        internal static IEqualityComparer<string> GetStringComparer(bool caseSensitive)
        {
            return caseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
        }

        /// <summary>
        /// "[a]]b]" for "a]b": a closing bracket is doubled so it cannot end the identifier.
        /// </summary>
        internal static string EncloseInSquareBrackets(string name)
        {
            if (name == null)
                return null;
            return "[" + name.Replace("]", "]]") + "]";
        }

        internal static string EncloseInSquareBracketsIfNotNull(string name)
        {
            return name == null ? null : EncloseInSquareBrackets(name);
        }

        /// <summary>
        /// "[owner].[name]", or just "[name]" when there is no owner.
        /// </summary>
        internal static string BuildFullyQualifiedName(string owner, string name)
        {
            var sb = new StringBuilder();
            if (owner != null)
            {
                sb.Append(EncloseInSquareBrackets(owner));
                sb.Append('.');
            }
            sb.Append(EncloseInSquareBrackets(name));
            return sb.ToString();
        }

        /// <summary>
        /// The parts of a dotted name without their brackets: "[dbo].[a.b]" gives "dbo", "a.b";
        /// "]]" inside brackets is one "]".
        /// </summary>
        internal static List<string> RetrieveNames(string fullyQualifiedName)
        {
            var names = new List<string>();
            if (fullyQualifiedName == null)
                return names;
            var current = new StringBuilder();
            bool inBrackets = false;
            for (int i = 0; i < fullyQualifiedName.Length; i++)
            {
                char c = fullyQualifiedName[i];
                if (inBrackets)
                {
                    if (c == ']')
                    {
                        if (i + 1 < fullyQualifiedName.Length && fullyQualifiedName[i + 1] == ']')
                        {
                            current.Append(']');
                            i++;
                        }
                        else
                        {
                            inBrackets = false;
                        }
                    }
                    else
                    {
                        current.Append(c);
                    }
                }
                else if (c == '[')
                {
                    inBrackets = true;
                }
                else if (c == '.')
                {
                    names.Add(current.ToString());
                    current.Length = 0;
                }
                else
                {
                    current.Append(c);
                }
            }
            names.Add(current.ToString());
            return names;
        }

        /// <summary>
        /// Names repeat across thousands of objects, so they share one string instance.
        /// </summary>
        internal static string Intern(string value)
        {
            return value == null ? null : string.Intern(value);
        }
    }
}
