/*
 * Builds the upper-case markup strings that the inline parser looks for: paired start and end tags
 * such as <BOLD> and </BOLD>, and the self-closing <LINEBREAK/>. Each property access creates a
 * new instance. InlineBuilder compares these strings ignoring case, so lower-case markup matches
 * too.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Utils.Inlines
{
    public static class InlineTags
    {
        public static InlineTag Bold => new InlineTag("Bold");

        public static InlineTag Italic => new InlineTag("Italic");

        public static InlineTag Underline => new InlineTag("Underline");

        public static InlineTag Hyperlink => new InlineTag("Hyperlink");

        public static EmptyInlineTag LineBreak => new EmptyInlineTag("Linebreak");

        public class EmptyInlineTag
        {
            public string Start { get; }

            public EmptyInlineTag(string tag)
            {
                // Self-closing form, with '/' just before '>', which InlineBuilder checks for with
                // EndsWith("/>").
                Start = $"<{tag.ToUpperInvariant()}/>";
            }
        }

        public class InlineTag
        {
            public InlineTag(string tag)
            {
                Start = $"<{tag.ToUpperInvariant()}>";
                End = $"</{tag.ToUpperInvariant()}>";
            }

            public string Start { get; }
            public string End { get; }
        }
    }
}
