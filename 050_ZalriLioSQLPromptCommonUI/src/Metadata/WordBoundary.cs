using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Metadata
{
    /// <summary>
    /// The newer callers' name for the filter matching that CamelCaseSupport holds: a prefix, a
    /// word-boundary ("lj" in "LeftJoin") or a partial match of a name against the typed filter.
    /// </summary>
    public static class WordBoundary
    {
        public static bool IsPrefixMatch(string name, string filter) => CamelCaseSupport.PrefixMatch(name, filter);

        public static bool IsPartialMatch(string name, string filter) => CamelCaseSupport.PartialMatch(name, filter);

        /// <summary>
        /// matchedIndexes, if given, receives the position of each matched filter character.
        /// </summary>
        public static bool IsWordBoundaryMatch(string name, string filter, IList<int> matchedIndexes = null) =>
            CamelCaseSupport.IsCamelCaseMatch(name, filter, matchedIndexes);
    }

    /// <summary>
    /// A piece of a name as drawn in a list: its text and whether it matched the filter.
    /// </summary>
    public sealed class TextFragment
    {
        public TextFragment(string text, bool isHighlighted)
        {
            Text = text;
            IsHighlighted = isHighlighted;
        }

        public TextFragment(string text, bool isHighlighted, System.Drawing.Color color)
            : this(text, isHighlighted)
        {
            Color = color;
        }

        public string Text { get; }

        public bool IsHighlighted { get; }

        /// <summary>
        /// The colour to draw the text in; empty unless the fragment was made with one.
        /// </summary>
        public System.Drawing.Color Color { get; }
    }
}
