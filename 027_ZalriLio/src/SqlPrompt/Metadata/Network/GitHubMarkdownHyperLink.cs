using System.Text.RegularExpressions;

namespace ZalriLio.SqlPrompt.Metadata.Network
{
    /// <summary>
    /// A link written the GitHub markdown way, [text](destination); the text may be empty.
    /// </summary>
    public sealed class GitHubMarkdownHyperLink
    {
        private static readonly Regex s_Link = new Regex(@"^\s*\[(?<text>[^\]]*)\]\((?<destination>[^()\s]+)\)\s*$");

        private GitHubMarkdownHyperLink(string text, string destination)
        {
            Text = text;
            Destination = destination;
        }

        public string Text { get; }

        public string Destination { get; }

        /// <summary>
        /// True when the whole value is one markdown link; anything else (plain text, null) gives
        /// false and no link.
        /// </summary>
        public static bool TryGetGitHubMarkdownHyperlink(string value, out GitHubMarkdownHyperLink hyperLink)
        {
            var match = s_Link.Match(value ?? string.Empty);
            hyperLink = match.Success ? new GitHubMarkdownHyperLink(match.Groups["text"].Value, match.Groups["destination"].Value) : null;
            return match.Success;
        }
    }
}
