namespace ZalriLio.SQLSourceControl.Engine.Model.Vcs
{
    /// <summary>
    /// One file's text at two revisions, as the history's text difference pane shows it: what it
    /// was at the previous revision and what it became at the current one.
    /// </summary>
    public class FileRevision
    {
        public FileRevision(string previousRevisionNumber, string previousRevisionContents, string currentRevisionNumber, string currentRevisionContents)
        {
            PreviousRevisionNumber = previousRevisionNumber;
            PreviousRevisionContents = previousRevisionContents;
            CurrentRevisionNumber = currentRevisionNumber;
            CurrentRevisionContents = currentRevisionContents;
        }

        public string PreviousRevisionNumber { get; }
        public string PreviousRevisionContents { get; }
        public string CurrentRevisionNumber { get; }
        public string CurrentRevisionContents { get; }
    }
}
