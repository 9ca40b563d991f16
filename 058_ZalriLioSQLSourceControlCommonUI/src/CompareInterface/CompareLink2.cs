/*
 * Offers the same export, history and head-revision operations as CompareLink through
 * ISOCCompareLink2, but carries revisions as strings. Incoming strings are wrapped by
 * ConvertToSourceControlRevision, which keeps null as null. Outgoing revisions are turned back
 * into strings with ToString. Every call then defers to the matching inner method of
 * CompareLinkBase.
 */
using ZalriLio.SOCCompareInterface;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;

namespace ZalriLio.SQLSourceControl.CommonUI.CompareInterface
{
    public sealed class CompareLink2 : CompareLinkBase, ISOCCompareLink2
    {
        public CompareLink2()
        {
        }

        /// <summary>
        /// Passes its dependencies to the base unchanged so code inside the assembly can supply its
        /// own.
        /// </summary>
        internal CompareLink2(IBackgroundErrorReporter backgroundErrorReporter, CompareCallBacksAdapter adaptedCallbacks, IFileSystem fileSystem)
            : base(backgroundErrorReporter, adaptedCallbacks, fileSystem)
        {
        }

        public void Export(ISOCCompareLocation scriptFolderLocation, string exportFolder, string revision, ISOCCompareStatus status, ISOCCompareCallBacks callbacks)
        {
            // A null string becomes a null revision, which ExportInner receives as is.
            var sourceControlRevision = ConvertToSourceControlRevision(revision);
            ExportInner(scriptFolderLocation, exportFolder, status, callbacks, sourceControlRevision);
        }

        public void ExportMigrationsFolder(ISOCCompareLocation migrationFolderLocation, string exportFolder, string revision, ISOCCompareStatus status, ISOCCompareCallBacks callbacks)
        {
            // Same conversion as Export, so null and non-null strings behave alike for migration
            // folders.
            var sourceControlRevision = ConvertToSourceControlRevision(revision);
            ExportMigrationsFolderInner(migrationFolderLocation, exportFolder, status, callbacks, sourceControlRevision);
        }

        public bool ShowHistory(ISOCCompareLocation scriptFolderLocation, string databaseName, string currentRevision, ISOCCompareCallBacks callbacks, out string selectedRevision)
        {
            SourceControlRevision selectedVcsRevision;
            var success = ShowHistoryInner(scriptFolderLocation, databaseName, callbacks, out selectedVcsRevision);
            // On failure the out string is empty rather than null, so callers must rely on the
            // returned flag.
            selectedRevision = success ? selectedVcsRevision.ToString() : "";
            return success;
        }

        public string GetHeadRevision(ISOCCompareLocation scriptFolderLocation, ISOCCompareCallBacks callbacks)
        {
            return GetHeadRevisionInner(scriptFolderLocation, callbacks).ToString();
        }

        /// <summary>
        /// Wraps any non-null string, even an empty one, without parsing it: "42" becomes new
        /// SourceControlRevision("42"), while null stays null.
        /// </summary>
        private static SourceControlRevision ConvertToSourceControlRevision(string revision)
        {
            return (revision == null) ? null : new SourceControlRevision(revision);
        }
    }
}
