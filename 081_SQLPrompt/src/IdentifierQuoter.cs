/*
 * Returns an identifier's text as is, or wrapped in square brackets when a setting forces it or
 * the text is not a plain identifier; a ']' inside the text is doubled, so "a]b" becomes "[a]]b]".
 * Empty text, and text already starting with '[', come back unchanged.
 */
using System;
using ZalriLio.SQL.Shared;

internal class IdentifierQuoter {
    private IdentifierQuoter() {}

    internal static string QuoteIdentifier(object identifier) {
        string text = identifier.ToString();
        if (text.Length == 0) {
            return text;
        }

        if (text[0] == '[') {
            return text;
        }

        if (AppSettings.OptionsAccess.AlwaysQuoteIdentifiers()) {
            return String.Format("[{0}]", text.Replace("]", "]]"));
        }

        int i;
        for(i = 0; i < text.Length; i++) {
            if (!IsIdentifierChar(text[i])) {
                return String.Format("[{0}]", text.Replace("]", "]]"));
            }
        }

        // Every character passed the loop above, so no ']' can be present and no doubling is
        // needed; "1abc" becomes "[1abc]" because of its leading digit.
        char first = text[0];
        if (!Char.IsLetter(first) && first != '_' && first != '@' && first != '#') {
            return String.Format("[{0}]", text);
        }

        return text;
    }

    internal static bool IsIdentifierChar(char c) {
        if (Char.IsLetterOrDigit(c)) {
            return true;
        }

        return ("$_#@".IndexOf(c) != -1);
    }
}
