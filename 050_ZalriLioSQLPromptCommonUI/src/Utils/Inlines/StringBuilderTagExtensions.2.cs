using System.Text;

namespace ZalriLio.SQLPrompt.CommonUI.Utils.Inlines
{
    /// <summary>
    ///     Extension methods for <see cref="StringBuilder"/> that are used to construct strings for inline elements.
    /// </summary>
    public static class StringBuilderTagExtensions
    {
        public static StringBuilder AppendInTags(this StringBuilder builder, string text, InlineTags.InlineTag tag)
        {
            // Wraps text in the tag's start and end forms, for example "<BOLD>text</BOLD>". The
            // text is not escaped.
            return builder.Append(tag.Start).Append(text).Append(tag.End);
        }
    }
}
