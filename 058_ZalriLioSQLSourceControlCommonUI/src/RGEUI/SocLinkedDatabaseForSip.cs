/*
 * Handle to a database linked to source control, created by TryGetDatabaseHandle only when the
 * linked-details getter finds a link for the given DatabaseId. Export and ExportLatest run a
 * one-step revision export into a folder through RGEViewController's progress dialog.
 * OpenHistoryWindow builds a connection and shows the history dialog. Both of these paths re-check
 * the link first and throw InvalidOperationException if it is gone.
 */
using System;
using System.Windows.Forms;
using ZalriLio.RGESOCInterface;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Threading;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Integration.Commands;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.Engine.Integration.Commands;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using SmartAssembly.Attributes;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Engine.Utils.Threading;
using ZalriLio.SQLSourceControl.Resources.CommonUI.RGEUI;
using ZalriLio.SQLSourceControl.UI.Services.Commands;

namespace ZalriLio.SQLSourceControl.CommonUI.RGEUI
{
    internal class SocLinkedDatabaseForSip : IRGEDatabaseHandle
    {
        private readonly ILinkedDatabaseDetails m_Details;

        /// <summary>
        /// The connection string is held wrapped in a RedactStar and is only handed on to
        /// DatabaseConnection.
        /// </summary>
        private readonly RedactStar m_RedactedConnectionString;
        private readonly ILinkedDatabaseDetailsGetter m_LinkedDatabaseDetailsGetter;
        private readonly IWinformsAuxiliaryDialogLauncher m_DialogLauncher;

        [DoNotCaptureVariablesAttribute]
        private SocLinkedDatabaseForSip(ILinkedDatabaseDetails details, string connectionString,
            ILinkedDatabaseDetailsGetter linkedDatabaseDetailsGetter,
            IWinformsAuxiliaryDialogLauncher winformsAuxiliaryDialogLauncher)
            : this(details, new RedactStar(connectionString), linkedDatabaseDetailsGetter,
                winformsAuxiliaryDialogLauncher)
        {
        }

        private SocLinkedDatabaseForSip(ILinkedDatabaseDetails details, RedactStar redactedConnectionString,
            ILinkedDatabaseDetailsGetter linkedDatabaseDetailsGetter,
            IWinformsAuxiliaryDialogLauncher dialogLauncher)
        {
            m_Details = details;
            m_RedactedConnectionString = redactedConnectionString;
            m_LinkedDatabaseDetailsGetter = linkedDatabaseDetailsGetter;
            m_DialogLauncher = dialogLauncher;
        }

        public bool Export(long version, string folder)
        {
            return ExportInner(version, folder);
        }

        public bool ExportLatest(string folder)
        {
            // Differs from Export only by passing null instead of a revision number into
            // SourceControlRevision.FromNullableLong.
            return ExportInner(null, folder);
        }

        private bool ExportInner(long? version, string folder)
        {
            // Re-queries the link on every call, because the database may have been unlinked after
            // this handle was created.
            if (!IsStillUnderSourceControl())
                throw new InvalidOperationException("The database is not under source control");

            // The export step captures this vcs, so it stays open for the whole RunTasks call and
            // is disposed once that call returns.
            using (IRemoteVcsOperations vcs = m_Details.ScriptFolderProjectRoot.GetRemoteVcsOperations())
            {
                // True only for DialogResult.OK. Cancellation, abort, or a worker exception
                // (mapped to Abort) all give false.
                return RGEViewController.RunTasks(
                           GetCancellableExport(
                               vcs, 
                               SourceControlRevision.FromNullableLong(version),
                               folder),
                           RGEUIStrings.ExportRunning,
                           RGEUIStrings.ExportSuccess,
                           RGEUIStrings.ExportCancelling,
                           RGEUIStrings.ExportCancelled,
                           RGEUIStrings.ExportAborted,
                           RGEUIStrings.ExportErrorLog)
                       == DialogResult.OK;
            }
        }

        private static IMultiStepCancellableOperation GetCancellableExport(IRemoteVcsOperations vcs,
            SourceControlRevision version, string folder)
        {
            // A single export step: the lambda receives the operation's argument x and exports the
            // chosen revision into folder. The status handler factory is resolved from the service
            // locator when the step is built.
            ICancellableOperation operation =
                new CancellableOperation(
                    RGEUIStrings.ExportingRepositoryOperationName,
                    x => vcs.ExportRevision(x, version, folder),
                    ServiceLocator.Get<IStatusHandlerFactory>());

            return new MultiStepCancellableOperation(
                operation);
        }

        public bool OpenHistoryWindow(Control callerControl, out long version, out string description)
        {
            if (!IsStillUnderSourceControl())
                throw new InvalidOperationException("The database is not under source control");

            // Built from the linked DatabaseId's server/instance and database names, plus the
            // redacted connection string.
            IDatabaseConnection dbConnection = DatabaseConnection.NewDatabaseConnection(
                m_Details.DatabaseId.ServerAndInstanceName,
                m_RedactedConnectionString,
                m_Details.DatabaseId.DatabaseName);

            SourceControlRevision version2;
            var result = m_DialogLauncher.ShowHistory(dbConnection, out version2, out description);
            // The revision is converted with AsLong whatever the dialog result, so version is set
            // even when the method returns false.
            version = version2.AsLong();
            return result;
        }

        public string GetRespositoryDescription()
        {
            return m_Details.ScriptFolderProjectRoot.GetDescription();
        }

        public bool IsStillUnderSourceControl()
        {
            IMigrationsLinkedDatabaseDetails details;
            // Only the success flag matters; the details found are discarded.
            return m_LinkedDatabaseDetailsGetter.TryGetLinkedDatabase(m_Details.DatabaseId, out details);
        }

        [DoNotCaptureVariablesAttribute]
        internal static IRGEDatabaseHandle TryGetDatabaseHandle(string connectionString, DatabaseId databaseId)
        {
            // The same getter is kept in the handle for later IsStillUnderSourceControl checks.
            var linkedDatabaseDetailsGetter = ServiceLocator.Get <ILinkedDatabaseDetailsGetter>();
            var dialogLauncher = ServiceLocator.Get<IWinformsAuxiliaryDialogLauncher>();

            IMigrationsLinkedDatabaseDetails details;
            // Returns null rather than throwing when the database is not linked.
            if (!linkedDatabaseDetailsGetter.TryGetLinkedDatabase(databaseId, out details))
                return null;
            // The found details are cast to ILinkedDatabaseDetails; a details object that does not
            // implement it throws InvalidCastException.
            return new SocLinkedDatabaseForSip((ILinkedDatabaseDetails)details, connectionString, linkedDatabaseDetailsGetter,
                dialogLauncher);
        }
    }
}
