using System;
using System.Linq;

namespace ZalriLio.Vcs.Common.Svn
{
    /// <summary>
    /// A Subversion repository URL (written from the callers: the Subversion location control takes
    /// only text that parses as one).
    /// </summary>
    public sealed class SvnUri : Uri
    {
        private static readonly string[] s_Schemes = { "http", "https", "svn", "svn+ssh", "file" };

        private SvnUri(string uri) : base(uri, UriKind.Absolute)
        {
        }

        /// <summary>
        /// An absolute URL written with one of the schemes Subversion serves; a bare path is none
        /// (Mono reads "/x" as a file URL, so the scheme must be typed).
        /// </summary>
        public static bool TryCreate(string text, out SvnUri uri)
        {
            uri = null;
            if (string.IsNullOrWhiteSpace(text) || !text.Contains("://"))
                return false;
            if (!TryCreate(text.Trim(), UriKind.Absolute, out Uri parsed) || !s_Schemes.Contains(parsed.Scheme))
                return false;
            uri = new SvnUri(parsed.OriginalString);
            return true;
        }
    }
}
