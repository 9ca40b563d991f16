namespace ZalriLio.SQLSourceControl.Engine.Model.Vcs
{
    /// <summary>
    /// One changed path of a history entry: what happened to it, its path relative to the scripts
    /// folder, and any detail the source control system adds (such as the revision copied from).
    /// </summary>
    public class HistoryChange
    {
        public HistoryChange(BasicHistoryChangeType basicType, string relativePathFromFolder, string vcsSpecificDescription, bool inSubPath)
        {
            BasicType = basicType;
            RelativePathFromFolder = relativePathFromFolder;
            VcsSpecificDescription = vcsSpecificDescription;
            InSubPath = inSubPath;
        }

        public BasicHistoryChangeType BasicType { get; }

        public string RelativePathFromFolder { get; }

        public string VcsSpecificDescription { get; }

        /// <summary>
        /// Whether the path lies under the path the history was asked for; the other paths of the
        /// same revision are listed greyed.
        /// </summary>
        public bool InSubPath { get; }
    }
}
