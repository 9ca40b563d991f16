/*
 * Turns text with a markdown-style [text](http or https url) link into a Link made of the plain
 * text, the url and the link text's position.
 */
using System.Text.RegularExpressions;

namespace ZalriLio.SQLSourceControl.CommonUI.Notifications
{
    internal sealed class HyperlinkParser
    {
        private readonly Regex m_Regex = new Regex(
            @"(?<prelink>.*)\[(?<linktext>.*)\]\((?<linkurl>https?:\/\/.*)\)(?<postlink>.*)", RegexOptions.Compiled);

        public Link Parse(string text)
        {
            var matches = m_Regex.Matches(text);
            if (matches.Count == 0)
                return new Link(text, null, 0, 0);
            var match = matches[0];
            var prelink = match.Groups["prelink"].Value;
            var linkText = match.Groups["linktext"].Value;
            var linkUrl = match.Groups["linkurl"].Value;
            var postLink = match.Groups["postlink"].Value;
            // For "See [docs](U) now", Text is "See docs now", start 4 and length 4. The greedy
            // prelink group means the last such link on a line is the one used.
            return new Link(prelink + linkText + postLink, linkUrl, prelink.Length, linkText.Length);
        }
    }
}
