/*
 * Parses text with simple upper- or lower-case markup into WPF inlines. The markup is <BOLD>,
 * <ITALIC>, <UNDERLINE> and <HYPERLINK> pairs, plus a self-closing <LINEBREAK/>. Traverse splits
 * the text into alternating plain and tagged sections, then recurses into each one. A single
 * tagged section becomes the matching element, with its inner text traversed again for the three
 * formatting tags. Anything that isn't a recognised, properly closed tag is kept as plain text,
 * tags and all. For example, "Hi <BOLD>there</BOLD>!" becomes a Span of Run "Hi ", Bold(Run
 * "there") and Run "!".
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using ZalriLio.SqlPrompt.Metadata.Network;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.Utils.Inlines
{
    internal static class InlineBuilder
    {
        /// <summary>
        /// Marks a missing index, as in the -1 that IndexOf returns.
        /// </summary>
        private const int _invalidIndex = -1;

        internal static Inline Traverse(string value)
        {
            // Null or empty input gives an empty Run rather than null, so callers can always add
            // the result.
            if (string.IsNullOrEmpty(value)) return new Run(string.Empty);

            var sections = SplitIntoSections(value);
            // A single section is either plain text or exactly one complete tag, because
            // SplitIntoSections would otherwise have split it further.
            if (sections.Length.Equals(1))
            {
                var section = sections[0];
                if (TryGetTagInfo(section, out var tag, out var tagStartIndex, out var tagEndIndex))
                {
                    var startTagLength = tag.Length;
                    var tagLength = tagEndIndex - tagStartIndex;
                    // The inner text lies between the start tag and an end tag one character
                    // longer, so it is the length minus 1 minus twice the start tag. For
                    // "<BOLD>there</BOLD>" that is 18 - 1 - 12 = 5, which gives "there". A
                    // self-closing tag spans exactly its own length, so it gets null content.
                    var content = startTagLength.Equals(tagLength)
                                      ? null
                                      : section.Substring(startTagLength, section.Length - 1 - (startTagLength * 2));

                    return GetInlineForTag(tag, content, section);
                }

                return new Run(section);
            }

            var span = new Span();
            // Each section is traversed on its own, so plain runs and tagged elements end up as
            // siblings in the Span.
            foreach (var sectionContent in sections) span.Inlines.Add(Traverse(sectionContent));

            return span;
        }

        /// <summary>
        /// Any exception from the parse is reported through ErrorReporter and returns false, so the
        /// caller treats the value as plain text rather than failing.
        /// </summary>
        private static bool TryGetTagInfo(string value, out string tag, out int tagStartIndex, out int tagEndIndex)
        {
            tag = null;
            tagEndIndex = _invalidIndex;
            tagStartIndex = _invalidIndex;

            try
            {
                return GetTagInfo(value, out tag, out tagStartIndex, out tagEndIndex);
            }
            catch (Exception exception)
            {
                ErrorReporter.SendError(
                    $"Failed to retrieve inline tags from value '{value}'",
                    exception);
                return false;
            }
        }

        /// <summary>
        /// Finds the first recognised start tag together with its matching end, skipping any
        /// '&lt;...&gt;' text that isn't a known tag, and reports whether the pair is valid.
        /// </summary>
        private static bool GetTagInfo(string value, out string tag, out int tagStartIndex, out int tagEndIndex)
        {
            tag = null;
            tagEndIndex = _invalidIndex;
            var searchStartIndex = 0;
            while (true)
            {
                if (!TryGetStartTagBoundaries(value, searchStartIndex, out tagStartIndex,
                                              out var startTagEndIndex))
                    return false;

                // The candidate runs from '<' to the first '>' after it, so text such as "a < b
                // <BOLD>" first yields "< b <BOLD>", which isn't recognised.
                tag = value.Substring(tagStartIndex, startTagEndIndex - tagStartIndex + 1);
                if (IsRecognisedTag(tag))
                    break;

                var nextSearchStartIndex = tagStartIndex + 1;
                if (nextSearchStartIndex >= value.Length)
                    return false;

                // Places the search one character before the next '<' so that the next IndexOf
                // lands on it. When no '<' follows, IndexOf returns -1, the result is -2, and the
                // search falls back to the position just after the current '<'.
                var locationOfLineBreak = value.IndexOf("<", nextSearchStartIndex, StringComparison.Ordinal) - 1;
                if (locationOfLineBreak > 0 && locationOfLineBreak < value.Length)
                    searchStartIndex = locationOfLineBreak;
                else
                    searchStartIndex = nextSearchStartIndex;

                if (searchStartIndex >= value.Length)
                    return false;
            }

            // May return -1 when no matching end tag exists, which IsValidTag then rejects.
            tagEndIndex = GetTagEndIndex(value, tag, tagStartIndex);

            return IsValidTag(tagStartIndex, tagEndIndex);
        }

        private static bool IsValidTag(int tagStartIndex, int tagEndIndex)
        {
            return tagStartIndex > _invalidIndex && tagEndIndex > _invalidIndex && tagStartIndex < tagEndIndex;
        }

        private static bool IsRecognisedTag(string tag)
        {
            // Matching ignores case, and the candidate ends at its first '>', so StartsWith here
            // only accepts a candidate exactly equal to a known tag.
            return tag.StartsWith(InlineTags.Bold.Start, StringComparison.OrdinalIgnoreCase)
                   || tag.StartsWith(InlineTags.Italic.Start, StringComparison.OrdinalIgnoreCase)
                   || tag.StartsWith(InlineTags.Underline.Start, StringComparison.OrdinalIgnoreCase)
                   || tag.StartsWith(InlineTags.LineBreak.Start, StringComparison.OrdinalIgnoreCase)
                   || tag.StartsWith(InlineTags.Hyperlink.Start, StringComparison.OrdinalIgnoreCase);
        }

        private static bool TryGetStartTagBoundaries(string value, int startIndex, out int startTagBeginIndex,
                                                     out int startTagEndIndex)
        {
            // When there is no '<', the '>' search still runs from startIndex, but the return
            // value is false in that case anyway.
            startTagBeginIndex = value.IndexOf("<", startIndex, StringComparison.Ordinal);
            startTagEndIndex = value.IndexOf(">", startTagBeginIndex < 0 ? startIndex : startTagBeginIndex + 1,
                                             StringComparison.Ordinal);

            return startTagBeginIndex >= 0 && startTagEndIndex >= 0;
        }

        private static int GetTagEndIndex(string value, string tag, int tagStartIndex)
        {
            // A self-closing tag ends where its own text ends.
            if (tag.EndsWith("/>")) return tagStartIndex + tag.Length;

            // "<BOLD>" becomes "</BOLD>" by inserting '/' after '<', keeping the case as written
            // in the text.
            var endTag = tag.Insert(1, "/");

            // Counts the open tags of the same kind, so nested pairs such as
            // <BOLD>a<BOLD>b</BOLD></BOLD> close at the outer end tag.
            var tagFoundCount = 0;
            var searchStartIndex = tagStartIndex;
            while (true)
            {
                var tagStartAt = value.IndexOf(tag, searchStartIndex, StringComparison.OrdinalIgnoreCase);
                var endTagStartAt = value.IndexOf(endTag, searchStartIndex, StringComparison.OrdinalIgnoreCase);

                // A start tag counts only if it comes before the next end tag. When no end tag
                // remains, endTagStartAt is -1, so this test fails.
                if (tagStartAt >= 0 && tagStartAt < endTagStartAt)
                {
                    tagFoundCount++;
                    searchStartIndex = tagStartAt + tag.Length;
                }
                else if (endTagStartAt >= 0 && tagFoundCount > 0)
                {
                    // An end tag closes one open tag; once the count reaches zero, the loop stops
                    // just past this end tag.
                    tagFoundCount--;
                    searchStartIndex = endTagStartAt + endTag.Length;
                }
                else
                {
                    // An end tag with nothing open, or a start tag that is never closed, makes the
                    // whole tag invalid.
                    return _invalidIndex;
                }

                if (tagFoundCount > 0) continue;

                break;
            }

            // This is the index just past the matching end tag, which callers use as an exclusive
            // end.
            return searchStartIndex;
        }

        /// <summary>
        /// Walks the text tag by tag. Text before each valid tag and the tag itself each become a
        /// section, and any remainder with no valid tag becomes the final section.
        /// </summary>
        private static string[] SplitIntoSections(string value)
        {
            var sections = new List<string>();

            while (!string.IsNullOrEmpty(value))
                if (TryGetTagInfo(value, out var _, out var tagStartIndex, out var tagEndIndex))
                {
                    // Text before the tag is added only when there is some, so no empty sections
                    // appear.
                    if (tagStartIndex > 0) sections.Add(value.Substring(0, tagStartIndex));

                    // The tag section spans from its '<' to just past its matching end, including
                    // any nested tags of the same kind.
                    sections.Add(value.Substring(tagStartIndex, tagEndIndex - tagStartIndex));
                    value = value.Substring(tagEndIndex);
                }
                else
                {
                    sections.Add(value);
                    value = null;
                }

            return sections.ToArray();
        }

        private static Inline GetInlineForTag(string tag, string content, string section)
        {
            // Matches the exact tag ignoring case. The formatting tags parse their inner text
            // again, so different tags can nest, for example <BOLD><ITALIC>x</ITALIC></BOLD>.
            if (tag.Equals(InlineTags.Bold.Start, StringComparison.OrdinalIgnoreCase)) return new Bold(Traverse(content));

            if (tag.Equals(InlineTags.Italic.Start, StringComparison.OrdinalIgnoreCase))
                return new Italic(Traverse(content));

            if (tag.Equals(InlineTags.Underline.Start, StringComparison.OrdinalIgnoreCase))
                return new Underline(Traverse(content));

            if (tag.Equals(InlineTags.LineBreak.Start, StringComparison.OrdinalIgnoreCase)) return new LineBreak();

            if (tag.Equals(InlineTags.Hyperlink.Start, StringComparison.OrdinalIgnoreCase))
            {
                // Hyperlink content isn't traversed. It must parse as a GitHubMarkdownHyperLink,
                // whose destination becomes the NavigateUri, and the link text falls back to the
                // destination when its own text is empty.
                if (GitHubMarkdownHyperLink.TryGetGitHubMarkdownHyperlink(content, out var gitHubMarkdownHyperLink))
                {
                    var hyperlink = new Hyperlink
                    {
                        NavigateUri = new Uri(gitHubMarkdownHyperLink.Destination)
                    };

                    hyperlink.Inlines.Add(!string.IsNullOrEmpty(gitHubMarkdownHyperLink.Text)
                                              ? gitHubMarkdownHyperLink.Text
                                              : gitHubMarkdownHyperLink.Destination);
                    // The static handler passes clicks to WebPageUtils.ShowWebPage, because a
                    // Hyperlink hosted in a TextBlock doesn't navigate by itself.
                    hyperlink.RequestNavigate += OnHyperlinkRequestNavigate;
                    return hyperlink;
                }

                // Link content that doesn't parse is shown as the raw section, tags included.
                return new Run(section);
            }

            return new Run(section);
        }

        private static void OnHyperlinkRequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            WebPageUtils.ShowWebPage(e.Uri.ToString());
        }
    }
}
