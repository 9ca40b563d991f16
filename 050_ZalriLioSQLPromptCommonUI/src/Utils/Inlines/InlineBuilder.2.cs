/*
 * Turns a string holding tags such as <BOLD>…</BOLD> into a WPF Inline tree. Traverse splits the
 * string into plain-text pieces and whole tag elements, then recurses into each element's content,
 * so nested tags become nested inlines. Tag matching ignores case. An unknown tag, a missing close
 * tag or an exception while searching leaves that text as a literal Run, and hyperlink content
 * becomes a clickable link opened through WebPageUtils.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Navigation;
using ZalriLio.SqlPrompt.Metadata.Network;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.Utils.Inlines
{
    /// <summary>
    ///     Parses a value for xml-like inline tags and then constructs and returns an inline object based on that value.
    /// </summary>
    internal static class InlineBuilder
    {
        #region Constants and Fields

        private const int c_InvalidIndex = -1;

        #endregion

        #region Internal Methods

        /// <summary>
        ///     Traverses the passed value for inline tags, constructs an inline object with
        ///     string fragments and inline objects and then returns it.
        /// </summary>
        /// <param name="value">Value to traverse.</param>
        /// <returns>Inline of the value.</returns>
        internal static Inline Traverse(string value)
        {
            // Null or empty input gives an empty Run rather than an error.
            if (string.IsNullOrEmpty(value))
            {
                return new Run(string.Empty);
            }

            var sections = SplitIntoSections(value);

            // One section means the string is either plain text or exactly one whole tag element,
            // because SplitIntoSections puts any text before or after a tag into its own section.
            if (sections.Length.Equals(1))
            {
                var section = sections[0];
                string tag;
                int tagStartIndex;
                int tagEndIndex;

                if (TryGetTagInfo(section, out tag, out tagStartIndex, out tagEndIndex))
                {
                    // Content is what lies between the start and close tags: for <BOLD>hi</BOLD>,
                    // tag length 6 and section length 15 give Substring(6, 15 - 1 - 12) = "hi",
                    // the extra 1 being the close tag's slash. A self-closing tag spans exactly
                    // its own length, so its content is null.
                    var content = tag.Length.Equals(tagEndIndex - tagStartIndex)
                                      ? null
                                      : section.Substring(tag.Length, section.Length - 1 - tag.Length * 2);

                    return GetInlineForTag(tag, content, section);
                }

                return new Run(section);
            }

            var span = new Span();
            foreach (var section in sections)
            {
                span.Inlines.Add(Traverse(section));
            }

            return span;
        }

        #endregion

        #region Private Methods

        private static bool TryGetTagInfo(string value, out string tag, out int tagStartIndex, out int tagEndIndex)
        {
            // Defaults are set first because every out value must also be assigned on the catch
            // path, where the inner call never finished.
            tag = null;
            tagEndIndex = c_InvalidIndex;
            tagStartIndex = c_InvalidIndex;

            try
            {
                return GetTagInfo(value, out tag, out tagStartIndex, out tagEndIndex);
            }
            catch (Exception e)
            {
                // Any exception while scanning is reported and treated as no tag, so callers fall
                // back to plain text.
                ErrorReporter.SendErrorWithoutRateLimit("Failed to retrieve inline tags from value '" + value + "'", e);

                return false;
            }
        }

        private static bool GetTagInfo(string value, out string tag, out int tagStartIndex, out int tagEndIndex)
        {
            tag = null;
            tagEndIndex = c_InvalidIndex;
            var searchStart = 0;

            do
            {
                int startTagEnd;
                if (TryGetStartTagBoundaries(value, searchStart, out tagStartIndex, out startTagEnd))
                {               
                    tag = value.Substring(tagStartIndex, startTagEnd - tagStartIndex + 1);

                    if (!IsRecognisedTag(tag))
                    {
                        var nextTagCanBeginAt = tagStartIndex + 1;

                        if (nextTagCanBeginAt >= value.Length)
                        {
                            return false;
                        }

                        // Example: in "a < b <BOLD>x</BOLD>" the first candidate "< b <BOLD>" is
                        // not recognised; the next '<' is at 6, so searchStart becomes 5 and the
                        // next pass finds <BOLD> at 6. With no further '<', IndexOf gives -1 and
                        // the resulting -2 fails the check below.
                        var indexOfLatestPossibleTagBegin = value.IndexOf("<", nextTagCanBeginAt, StringComparison.Ordinal) - 1;

                        if (indexOfLatestPossibleTagBegin > 0 && indexOfLatestPossibleTagBegin < value.Length)
                        {
                            searchStart = indexOfLatestPossibleTagBegin;
                        }
                        else
                        {
                            searchStart = nextTagCanBeginAt;
                        }

                        // continue in a do-while jumps to the loop condition, so the search
                        // repeats while searchStart is inside the string.
                        continue;
                    }

                    tagEndIndex = GetTagEndIndex(value, tag, tagStartIndex);
                }

                // Reached after a recognised tag or when no bracket pair is found; a missing close
                // tag leaves the end at -1 and fails here.
                return IsValidTag(tagStartIndex, tagEndIndex);
            } while (searchStart < value.Length);

            return false;
        }

        private static bool IsValidTag(int tagStartIndex, int tagEndIndex)
        {
            return tagStartIndex > c_InvalidIndex && tagEndIndex > c_InvalidIndex && tagStartIndex < tagEndIndex;
        }

        private static bool IsRecognisedTag(string tag)
        {
            // A candidate runs from '<' to the first '>', so it passes only when it is exactly one
            // of these tags, in any letter case.
            return tag.StartsWith(InlineTags.Bold.Start, StringComparison.OrdinalIgnoreCase)
                || tag.StartsWith(InlineTags.Italic.Start, StringComparison.OrdinalIgnoreCase)
                || tag.StartsWith(InlineTags.Underline.Start, StringComparison.OrdinalIgnoreCase)
                || tag.StartsWith(InlineTags.LineBreak.Start, StringComparison.OrdinalIgnoreCase)
                || tag.StartsWith(InlineTags.Hyperlink.Start, StringComparison.OrdinalIgnoreCase);
        }

        private static bool TryGetStartTagBoundaries(string value, int startIndex, out int startTagBeginIndex, out int startTagEndIndex)
        {
            startTagBeginIndex = value.IndexOf("<", startIndex, StringComparison.Ordinal);
            startTagEndIndex = value.IndexOf(">", startTagBeginIndex >= 0 ? startTagBeginIndex + 1 : startIndex, StringComparison.Ordinal);
            return startTagBeginIndex >= 0 && startTagEndIndex >= 0;
        }

        private static int GetTagEndIndex(string value, string tag, int tagStartIndex)
        {
            // A self-closing tag ends right after itself; the returned end is exclusive.
            if (tag.EndsWith("/>"))
            {
                return tagStartIndex + tag.Length;
            }

            var openingTag = tag.Insert(1, "/");
            var openCount = 0;
            var seekTo = tagStartIndex;

            do
            {
                // Same-named nested tags are counted, so the end returned belongs to the matching
                // close and not the first close. The scan starts at the tag being matched, so a
                // stray close tag before it is not counted.
                var openTagIndex = value.IndexOf(tag, seekTo, StringComparison.OrdinalIgnoreCase);
                var closeTagIndex = value.IndexOf(openingTag, seekTo, StringComparison.OrdinalIgnoreCase);

                // Trace for <BOLD>x</BOLD> at index 0: the start tag is counted (openCount 1,
                // seekTo 6), then the close at 7 brings the count to 0 and seekTo to 14, the
                // exclusive end. An open with no later close returns -1.
                if (openTagIndex >= 0 && openTagIndex < closeTagIndex)
                {
                    openCount++;
                    seekTo = openTagIndex + tag.Length;
                }
                else if (closeTagIndex >= 0 && openCount > 0)
                {
                    openCount--;
                    seekTo = closeTagIndex + openingTag.Length;
                }
                else
                {
                    return c_InvalidIndex;
                }
            } while (openCount > 0);

            return seekTo;
        }

        private static string[] SplitIntoSections(string value)
        {
            var sections = new List<string>();
            while (!string.IsNullOrEmpty(value))
            {
                int tagStartIndex;
                int tagEndIndex;
                string tag;

                if (TryGetTagInfo(value, out tag, out tagStartIndex, out tagEndIndex))
                {
                    // Text before the tag becomes its own section and the element up to its
                    // exclusive end another; "Hi <BOLD>x</BOLD> there" gives "Hi ",
                    // "<BOLD>x</BOLD>" and " there".
                    if (tagStartIndex > 0)
                    {
                        sections.Add(value.Substring(0, tagStartIndex));
                    }

                    sections.Add(value.Substring(tagStartIndex, tagEndIndex - tagStartIndex));
                    value = value.Substring(tagEndIndex);
                }
                else
                {
                    // Once no further tag is found, the whole remainder is one plain-text section
                    // and the loop ends.
                    sections.Add(value);
                    value = null;
                }
            }

            return sections.ToArray();
        }

        private static Inline GetInlineForTag(string tag, string content, string section)
        {
            if (tag.Equals(InlineTags.Bold.Start, StringComparison.OrdinalIgnoreCase))
            {
                return new Bold(Traverse(content));
            }

            if (tag.Equals(InlineTags.Italic.Start, StringComparison.OrdinalIgnoreCase))
            {
                return new Italic(Traverse(content));
            }

            if (tag.Equals(InlineTags.Underline.Start, StringComparison.OrdinalIgnoreCase))
            {
                return new Underline(Traverse(content));
            }

            if (tag.Equals(InlineTags.LineBreak.Start, StringComparison.OrdinalIgnoreCase))
            {
                return new LineBreak();
            }

            if (tag.Equals(InlineTags.Hyperlink.Start, StringComparison.OrdinalIgnoreCase))
            {
                GitHubMarkdownHyperLink gitHubMarkdownHyperLink;

                // Content that TryGetGitHubMarkdownHyperlink cannot parse leaves the whole
                // section, tags included, as literal text.
                if (GitHubMarkdownHyperLink.TryGetGitHubMarkdownHyperlink(content, out gitHubMarkdownHyperLink))
                {
                    var hyperlink = new Hyperlink { NavigateUri = new Uri(gitHubMarkdownHyperLink.Destination) };
                    hyperlink.Inlines.Add(!string.IsNullOrEmpty(gitHubMarkdownHyperLink.Text)
                                              ? gitHubMarkdownHyperLink.Text
                                              : gitHubMarkdownHyperLink.Destination);
                    // A WPF Hyperlink outside a navigation host does not navigate by itself, so
                    // RequestNavigate is handled to open the page.
                    hyperlink.RequestNavigate += OnHyperlinkRequestNavigate;
                    return hyperlink;
                }

                return new Run(section);
            }

            return new Run(section);
        }

        private static void OnHyperlinkRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            WebPageUtils.ShowWebPage(e.Uri.ToString());
        }

        #endregion
    }
}
