/*
 * Appends text wrapped in a paired tag's start and end markers, exactly as given with no escaping,
 * and returns the builder for chaining.
 */
using System.Text;

namespace ZalriLio.SQLPrompt.CommonUI.Utils.Inlines
{
    public static class StringBuilderTagExtensions
    {
        public static StringBuilder AppendInTags(this StringBuilder builder, string text, InlineTags.InlineTag tag)
        {
            return builder.Append(tag.Start)
                          .Append(text)
                          .Append(tag.End);
        }
    }
}
