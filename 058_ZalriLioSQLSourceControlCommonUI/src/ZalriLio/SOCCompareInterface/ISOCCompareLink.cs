namespace ZalriLio.SOCCompareInterface
{
    /// <summary>
    /// The add-in's source-control features for the comparison tool, revisions as numbers.
    /// </summary>
    public interface ISOCCompareLink
    {
        void Export(ISOCCompareLocation scriptFolderLocation, string exportFolder, long? revision, ISOCCompareStatus status, ISOCCompareCallBacks callbacks);

        void ExportMigrationsFolder(ISOCCompareLocation migrationFolderLocation, string exportFolder, long? revision, ISOCCompareStatus status, ISOCCompareCallBacks callbacks);

        bool ShowHistory(ISOCCompareLocation scriptFolderLocation, string databaseName, long? currentRevision, ISOCCompareCallBacks callbacks, out long selectedRevision);

        long GetHeadRevision(ISOCCompareLocation scriptFolderLocation, ISOCCompareCallBacks callbacks);
    }
}
