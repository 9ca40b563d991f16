/*
 * Static string helpers: take text up to a delimiter, pick the first non-empty value, test for
 * blank text, strip one suffix, and drop rejected characters. The sanitisers take the caller's
 * text selection by ref. They move its start and end down by one for each removed character that
 * sat before them, then rebuild the length as end minus start.
 */
using System;
using System.Text;

namespace ZalriLio.SqlPrompt.Engine.Utils
{

    public static class StringUtils
    {
        public static string StringUpTo(string text, char find)
        {
            return StringUpTo(text, find, 0);
        }
        /// <summary>
        /// Given a starting index, gets the substring from the index to the next instance of that character (or end of string)
        /// </summary>
        public static string StringUpTo(string text, char find, int startIndex)
        {
            // The range check on startIndex comes first, so a negative index throws even when text
            // is null. For example, ("abc.def", '.', 0) gives "abc", and if no delimiter is found
            // the rest of the text is returned.
            if (startIndex < 0) throw new ArgumentOutOfRangeException("startIndex", startIndex, "startIndex must be >= 0");
            if (string.IsNullOrEmpty(text)) return text;

            if (startIndex >= text.Length) return string.Empty;

            var endIndex = text.IndexOf(find, startIndex);
            if (endIndex < 0) endIndex = text.Length;

            return text.Substring(startIndex, endIndex - startIndex);
        }

        public static string IfEmpty(string first, string second)
        {
            if (!string.IsNullOrEmpty(first)) return first;
            return second;
        }
        /// <summary>
        /// This returns the first non-null, non-empty argument. If every argument is null or empty,
        /// it returns the last one, which may be null or "". A zero-length array gives null.
        /// </summary>
        public static string IfEmpty(params string[] strings)
        {
            if (strings == null) return null;

            string emptyString = null;
            foreach (var s in strings)
            {
                if (!string.IsNullOrEmpty(s)) return s;
                emptyString = s;
            }

            return emptyString;
        }

        public static bool IsNullOrEssentiallyEmpty(string value)
        {
            return string.IsNullOrEmpty(value) || (value.Trim().Length == 0);
        }
        public static bool IsUK
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Only one trailing occurrence is removed, so "abab" with "ab" gives "ab".
        /// </summary>
        public static string TrimEnd(string text, string remove, StringComparison comparisonType)
        {
            if (string.IsNullOrEmpty(text)) return text;
            if (string.IsNullOrEmpty(remove)) return text;

            if (text.EndsWith(remove, comparisonType))
                return text.Substring(0, text.Length - remove.Length);

            return text;
        }

        /// <summary>
        /// Each pass copies the run before the next invalid character and then skips that
        /// character. For example, "a,b" with ',' invalid and selectionStart 3, length 0 yields
        /// "ab" with selectionStart 2, length 0. If text has no invalid character it is returned
        /// unchanged and the selection is left as it was.
        /// </summary>
        public static string SanitiseString(string text, char[] invalidCharacters, ref int selectionStart, ref int selectionLength)
        {
            if (string.IsNullOrEmpty(text)) return text;
            if (invalidCharacters == null || invalidCharacters.Length == 0) return text;
            if (text.IndexOfAny(invalidCharacters) < 0) return text;

            var newSelectionStart = selectionStart;
            var newSelectionEnd = selectionStart + selectionLength;

            var sb = new StringBuilder(text.Length);
            int start = 0;
            while (start < text.Length)
            {
                // Find the next invalid character, starting at index start
                int end = text.IndexOfAny(invalidCharacters, start);
                if (end < 0) end = text.Length;

                // Append the bit in-between start and end.
                if (end > start)
                    sb.Append(text, start, end - start);

                // At this point start is one past the removed character. So a selection edge at or
                // after start lay beyond it and moves left by one.
                start = end + 1;  // ignore the invalid character
                if (selectionStart >= start) newSelectionStart--;
                if (selectionStart + selectionLength >= start) newSelectionEnd--;
            }

            selectionStart = newSelectionStart;
            selectionLength = newSelectionEnd - newSelectionStart;

            return sb.ToString();
        }

        /// <summary>
        /// Sanitise a string by removing characters that return false from the validateCharacter delegate
        /// </summary>
        public static string SanitiseString(string text, Predicate<char> validateCharacter, ref int selectionStart, ref int selectionLength)
        {
            return SanitiseString(text, validateCharacter, validateCharacter, ref selectionStart, ref selectionLength);
        }

        /// <summary>
        /// Sanitise a string by removing characters that return false from the validateCharacter delegate. The first 
        /// character kept in the string is tested against the validateFirstCharacter delegate. If 
        /// validateFirstCharacter is null, the validateCharacter delegate is used.
        /// </summary>
        public static string SanitiseString(string text, Predicate<char> validateFirstCharacter, Predicate<char> validateCharacter, ref int selectionStart, ref int selectionLength)
        {
            if (string.IsNullOrEmpty(text)) return text;
            if (validateCharacter == null) return text;
            // Leading characters are tested with the first-character predicate until one passes.
            // Everything after that is tested with validateCharacter. For example, with a
            // letter-only first test and a letter-or-digit test, "1ab" becomes "ab".
            if (validateFirstCharacter == null) validateFirstCharacter = validateCharacter;

            var newSelectionStart = selectionStart;
            var newSelectionEnd = selectionStart + selectionLength;

            var sb = new StringBuilder(text.Length);
            var passedFirstCharacter = false; //Characters are tested against validateFirstCharacter until one is kept
            for (var i = 0; i < text.Length; i++)
            {
                bool validCharacter;
                if (!passedFirstCharacter)
                {
                    validCharacter = validateFirstCharacter(text[i]);
                    passedFirstCharacter = validCharacter;
                }
                else
                {
                    validCharacter = validateCharacter(text[i]);
                }

                if (validCharacter)
                {
                    sb.Append(text[i]);
                }
                else
                {
                    // ignore the invalid character
                    if (i < selectionStart) newSelectionStart--;
                    // The removed character is at index i. Selection edges beyond i shift left,
                    // and an edge at i stays where it is.
                    if (i < selectionStart + selectionLength) newSelectionEnd--;
                }
            }

            selectionStart = newSelectionStart;
            selectionLength = newSelectionEnd - newSelectionStart;

            return sb.ToString();
        }

        /// <summary>
        /// A new array is built on every read, so a caller may change the returned array without
        /// affecting later callers.
        /// </summary>
        public static char[] WhiteSpaceCharacters
        {
            get
            {
                return new[]
                           {
                               '\t', '\n', '\x0B', '\f', '\r', ' ', '\x0085', '\x00A0', '\x1680',
                               '\x2000', '\x2001', '\x2002', '\x2003', '\x2004', '\x2005', '\x2006', '\x2007', '\x2008',
                               '\x2009', '\x200A', '\x200B', '\x2028', '\x2029', '\x3000', '\xFEFF'
                           };
            }
        }
    }
}
