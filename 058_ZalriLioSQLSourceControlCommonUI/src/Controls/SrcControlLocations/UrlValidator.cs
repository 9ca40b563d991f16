using ZalriLio.Vcs.Common.Svn;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    /// <summary>
    /// Whether typed text is a Subversion repository URL, with the message shown beside the text box
    /// when it is not (written from the callers).
    /// </summary>
    internal static class UrlValidator
    {
        internal static ValidationResult Validate(string text) =>
            SvnUri.TryCreate(text, out _)
                ? new ValidationResult(true, string.Empty)
                : new ValidationResult(false, "Enter a repository URL, for example svn://server/repository/database");
    }
}
