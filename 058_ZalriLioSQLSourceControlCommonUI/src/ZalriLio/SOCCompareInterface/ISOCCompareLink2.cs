namespace ZalriLio.SOCCompareInterface
{
    /// <summary>
    /// ISOCCompareLink with revisions as strings (for systems whose revisions are not numbers).
    /// </summary>
    public interface ISOCCompareLink2
    {
        void Export(ISOCCompareLocation scriptFolderLocation, string exportFolder, string revision, ISOCCompareStatus status, ISOCCompareCallBacks callbacks);

        void ExportMigrationsFolder(ISOCCompareLocation migrationFolderLocation, string exportFolder, string revision, ISOCCompareStatus status, ISOCCompareCallBacks callbacks);

        bool ShowHistory(ISOCCompareLocation scriptFolderLocation, string databaseName, string currentRevision, ISOCCompareCallBacks callbacks, out string selectedRevision);

        string GetHeadRevision(ISOCCompareLocation scriptFolderLocation, ISOCCompareCallBacks callbacks);
    }
}
