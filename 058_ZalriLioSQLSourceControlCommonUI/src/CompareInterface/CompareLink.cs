/*
 * Exposes the base class's export, history and head-revision operations through ISOCCompareLink,
 * whose callers pass and receive revisions as numbers. Each public method converts between those
 * numbers and SourceControlRevision at the boundary, then delegates the work to the matching inner
 * method of CompareLinkBase.
 */
using ZalriLio.SOCCompareInterface;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;

namespace ZalriLio.SQLSourceControl.CommonUI.CompareInterface
{
    public sealed class CompareLink : CompareLinkBase, ISOCCompareLink
    {
        /// <summary>
        /// Leaves all setup to the base class's parameterless constructor.
        /// </summary>
        public CompareLink()
        {
        }

        /// <summary>
        /// Hands an error reporter, adapted callbacks and a file system straight to the base, so
        /// code inside the assembly can supply its own.
        /// </summary>
        internal CompareLink(IBackgroundErrorReporter backgroundErrorReporter, CompareCallBacksAdapter adaptedCallbacks, IFileSystem fileSystem)
            : base(backgroundErrorReporter, adaptedCallbacks, fileSystem)
        {
        }

        public void Export(ISOCCompareLocation scriptFolderLocation, string exportFolder, long? revision, ISOCCompareStatus status,
            ISOCCompareCallBacks callbacks)
        {
            // A null revision goes to SourceControlRevision.FromNullableLong rather than being
            // rejected here, so how a missing value is read is decided there.
            ExportInner(scriptFolderLocation, exportFolder, status, callbacks, SourceControlRevision.FromNullableLong(revision));
        }

        public void ExportMigrationsFolder(ISOCCompareLocation migrationFolderLocation, string exportFolder, long? revision, ISOCCompareStatus status,
            ISOCCompareCallBacks callbacks)
        {
            ExportMigrationsFolderInner(migrationFolderLocation, exportFolder, status, callbacks, SourceControlRevision.FromNullableLong(revision));
        }

        public bool ShowHistory(ISOCCompareLocation scriptFolderLocation, string databaseName, long? currentRevision, ISOCCompareCallBacks callbacks,
            out long selectedRevision)
        {
            SourceControlRevision selectedVcsRevision;
            var success = ShowHistoryInner(scriptFolderLocation, databaseName, callbacks, out selectedVcsRevision);
            // On failure the out value is 0, never the unset revision, so callers must check the
            // returned flag before using it.
            selectedRevision = success ? selectedVcsRevision.AsLong() : 0;
            return success;
        }

        public long GetHeadRevision(ISOCCompareLocation scriptFolderLocation, ISOCCompareCallBacks callbacks)
        {
            // The base returns a SourceControlRevision; AsLong reduces it to the number this
            // interface promises.
            return GetHeadRevisionInner(scriptFolderLocation, callbacks).AsLong();
        }
    }
}
