/*
 * Supplies the tag strings InlineBuilder recognises: each name is upper-cased and wrapped, so Bold
 * gives <BOLD> and </BOLD>, and LineBreak gives the self-closing <LINEBREAK/>. Every property
 * access builds a new tag object.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Utils.Inlines
{
    /// <summary>
    ///     Defines a set of custom, xml-like tags that can be used to style highlighted section of a string.
    /// </summary>
    public static class InlineTags
    {
        public static InlineTag Bold { get { return new InlineTag("Bold"); } }

        public static InlineTag Italic { get { return new InlineTag("Italic"); } }

        public static InlineTag Underline { get { return new InlineTag("Underline"); } }

        public static InlineTag Hyperlink { get { return new InlineTag("Hyperlink"); } }

        public static EmptyInlineTag LineBreak { get { return new EmptyInlineTag("Linebreak"); } }

        /// <summary>
        /// Self-closing tag: it has only a Start string, since no content goes between.
        /// </summary>
        public class EmptyInlineTag
        {
            public string Start { get; }

            public EmptyInlineTag(string tag)
            {
                Start = "<" + tag.ToUpperInvariant() + "/>";
            }
        }

        public class InlineTag
        {
            public string Start { get; }

            public string End { get; }

            public InlineTag(string tag)
            {
                // The invariant culture keeps these strings the same under any UI culture;
                // InlineBuilder's matching ignores case anyway.
                Start = "<" + tag.ToUpperInvariant() + ">";
                End = "</" + tag.ToUpperInvariant() + ">";
            }
        }
    }
}
