/*
 * Escapes, unescapes and checks SQL identifiers. Escaping wraps a name in square brackets or
 * double quotes and doubles the closing delimiter, and unescaping reverses either form. Validation
 * accepts letters, digits, underscore, @ and #, with no digit first.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace ZalriLio.SqlPrompt.Metadata.Utils
{
    public static class IdentifierNameUtils
    {
        [DebuggerStepThrough]
        public static string BuildFullyQualifiedName(string owner, string name)
        {
            // May be null if we have an incomplete fq object name
            var escapedOwner = owner;
            var escapedName = name;

            StringBuilder sb = new StringBuilder();

            // A null owner gives just the escaped name, so ("dbo", "a]b") gives "[dbo].[a]]b]" and
            // (null, "t") gives "[t]".
            if (escapedOwner != null)
            {
                var escapeStr = ForceEscapeName(escapedOwner);
                sb.Append(escapeStr);
                sb.Append(".");
            }

            var escapedName1 = ForceEscapeName(escapedName);
            sb.Append(escapedName1);
            return sb.ToString();
        }

        [DebuggerStepThrough]
        public static string ForceEscapeName(string name)
        {
            // Brackets are always added, even to input that is already escaped, so "[x]" becomes
            // "[[x]]]"; a null name throws.
            return $"[{name.Replace("]", "]]")}]";
        }

        [DebuggerStepThrough]
        public static string ForceEscapeNameQuoted(string name)
        {
            // For example, a"b becomes "a""b" inside the outer quotes.
            return $"\"{name.Replace("\"", "\"\"")}\"";
        }

        public static string UnEscapeIdentifier(string s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;

            // A single character has any bracket trimmed, so "[" gives an empty string.
            if (s.Length < 2) return s.Trim(new char[] { '[', ']' });

            if (s[0] == '[')
            {
                bool closingBrackFound = s[s.Length - 1] == ']';
                // Without a closing bracket only the opening one is dropped, so "[abc" gives
                // "abc", while "[a]]b]" gives "a]b".
                return s.Substring(1, closingBrackFound ? s.Length - 2 : s.Length - 1).Replace("]]", "]");
            }

            if (s[0] == '\"') //Seems strange to have quote marks getting into the database but not a huge concern
            {
                bool closingQuoteFound = s[s.Length - 1] == '"';
                return s.Substring(1, closingQuoteFound ? s.Length - 2 : s.Length - 1).Replace("\"\"", "\"");
            }

            return s;
        }

        public static bool IsValidIdentifier(string shortcut)
        {
            if (string.IsNullOrEmpty(shortcut))
            {
                return false;
            }
            // char.IsLetter counts Unicode letters, so "1abc" fails while "@x1" and "#t" pass.
            if (!ValidateFirstCharacter(shortcut[0]))
            {
                return false;
            }
            for (var i = 1; i < shortcut.Length; i++)
            {
                if (!ValidateCharacter(shortcut[i]))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool ValidateFirstCharacter(char ch)
        {
            if (char.IsLetter(ch)) return true;
            if (ch == '_' || ch == '@' || ch == '#') return true;
            return false;
        }

        private static bool ValidateCharacter(char ch)
        {
            if (char.IsLetterOrDigit(ch)) return true;
            if (ch == '_' || ch == '@' || ch == '#') return true;
            return false;
        }
    }
}
