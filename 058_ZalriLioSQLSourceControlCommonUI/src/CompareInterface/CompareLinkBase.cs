/*
 * Connects an external schema-compare host to the source-control engine for a scripts-folder
 * location. It checks migrations support, lists linked databases, lets the user pick a custom
 * link, exports a revision, browses history and reads the head revision. The protected
 * parameterless constructor performs app-domain setup and dependency injection, then resolves the
 * file system from the service locator; the internal constructor takes those pieces directly. Each
 * operation that reaches version control first hands the host's callbacks to the shared
 * CompareCallBacksAdapter, so credential prompts raised during that operation reach the current
 * host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SOCCompareInterface;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.DependencyResolution;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Resources.Engine;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.Vcs.Common.Common;
using ZalriLio.Vcs.Definitions.Interfaces;
using ZalriLio.Vcs.Common;
using ZalriLio.SQLSourceControl.ProductInformation;

namespace ZalriLio.SQLSourceControl.CommonUI.CompareInterface
{
    public class CompareLinkBase
    {
        /// <summary>
        /// Taken from the app-domain setup in the default constructor, and reused for the thread
        /// pool behind the history form.
        /// </summary>
        readonly IBackgroundErrorReporter m_BackgroundErrorReporter;
        /// <summary>
        /// In the default constructor this instance is wrapped in the engine's user callbacks at
        /// injection setup. Later SetCallbacks calls therefore redirect the engine's credential
        /// prompts to whichever host callbacks were passed last.
        /// </summary>
        readonly CompareCallBacksAdapter m_AdaptedCallbacks;
        /// <summary>
        /// Passed to SqlHistoryEntries whenever history is loaded.
        /// </summary>
        readonly IFileSystem m_FileSystem;

        protected CompareLinkBase()
        {
            // App-domain setup has to come before dependency injection, because the injection
            // setup is given the background error reporter that this setup creates.
            var appDomainWideSetup = AppDomainWideSetup.Create(SscApplication.VersionlessProductName,
                                                               logger => new BackgroundErrorReporter(logger),
                                                               SscApplication.IsSscAssembly);

            appDomainWideSetup.SetupAssemblyRedirection(SscApplication.GetInstallPath());
            m_BackgroundErrorReporter = appDomainWideSetup.BackgroundErrorReporter;

            m_AdaptedCallbacks = new CompareCallBacksAdapter();
            new DependencyInjectionSetup(HostApplication.FromCompare,
                                         new SourceControlUserCallBacks(m_AdaptedCallbacks),
                                         m_BackgroundErrorReporter)
                .SetupDependencyInjection();

            // Resolved only after SetupDependencyInjection has registered the services.
            m_FileSystem = ServiceLocator.Get<IFileSystem>();
        }

        /// <summary>
        /// Skips app-domain and injection setup; the caller supplies every dependency.
        /// </summary>
        internal CompareLinkBase(IBackgroundErrorReporter backgroundErrorReporter, CompareCallBacksAdapter adaptedCallbacks, IFileSystem fileSystem)
        {
            m_BackgroundErrorReporter = backgroundErrorReporter;
            m_AdaptedCallbacks = adaptedCallbacks;
            m_FileSystem = fileSystem;
        }

        /// <summary>
        /// Only locations that accept visitors can report support; any other location type gives
        /// false.
        /// </summary>
        public bool IsMigrationsSupported(ISOCCompareLocation scriptsLocation)
        {
            if (scriptsLocation is IVisitableSrcCLocation visitableSrcCLocation)
            {
                var visitor = new IsMigrationsV1SupportedVisitor();
                return visitableSrcCLocation.Accept(visitor);
            }

            return false;
        }

        /// <summary>
        /// Each stored link is wrapped in a CompareLinkedDatabase; Cast only retypes the results to
        /// the host interface.
        /// </summary>
        public IEnumerable<ISOCCompareLinkedDatabase> GetLinkedDatabases()
        {
            return ServiceLocator.Get<ILinkedDatabaseStore>()
                .GetLinkedDatabases()
                .Select(x => new CompareLinkedDatabase(x))
                .Cast<ISOCCompareLinkedDatabase>();
        }

        /// <summary>
        /// Shows the link dialog modally. On OK, only the scripts folder location is returned and
        /// the migrations location is null. On cancel, both outputs are null and the result is
        /// false.
        /// </summary>
        public bool TryGetCustomDatabaseLink(ISOCCompareCallBacks callbacks, out ISOCCompareLocation outScriptsLocation, out ISOCCompareLocation outMigrationsLocation)
        {
            // Set before the dialog opens, so credential requests raised while it runs reach these
            // callbacks.
            m_AdaptedCallbacks.SetCallbacks(callbacks);
            using (var form = new DatabaseToSourceControlForCompareForm())
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    outScriptsLocation = form.Locations.ScriptFolderLocation;
                    outMigrationsLocation = null;
                    return true;
                }
            }

            outScriptsLocation = null;
            outMigrationsLocation = null;
            return false;
        }

        /// <summary>
        /// Rebuilds a location from its serialized XML form.
        /// </summary>
        public ISOCCompareLocation GetScriptFolderLocation(string xml)
        {
            return LocationDeserializer.GetLocation(xml);
        }

        /// <summary>
        /// Exports one revision of the scripts folder into exportFolder, reporting progress through
        /// the host status wrapped in a CompareStatusAdapter.
        /// </summary>
        protected void ExportInner(ISOCCompareLocation scriptFolderLocation,
                                   string exportFolder,
                                   ISOCCompareStatus status,
                                   ISOCCompareCallBacks callbacks,
                                   SourceControlRevision sourceControlRevision)
        {
            if (scriptFolderLocation == null) throw new ArgumentNullException("scriptFolderLocation");
            ISrcCLocation srcCLocation = scriptFolderLocation as ISrcCLocation;
            // Throws on null, then on any location that is not an ISrcCLocation, so srcCLocation
            // below is never null.
            if (!(scriptFolderLocation is ISrcCLocation)) throw new ArgumentException("Unsupported CompareLocation type.", "scriptFolderLocation");

            m_AdaptedCallbacks.SetCallbacks(callbacks);
            srcCLocation.GetRemoteVcsOperations().ExportRevision(new CompareStatusAdapter(status), sourceControlRevision, exportFolder);
        }

        /// <summary>
        /// Follows the same path as ExportInner, but uses the migration folder location's own VCS
        /// operations.
        /// </summary>
        protected void ExportMigrationsFolderInner(ISOCCompareLocation migrationFolderLocation,
                                                   string exportFolder,
                                                   ISOCCompareStatus status,
                                                   ISOCCompareCallBacks callbacks,
                                                   SourceControlRevision sourceControlRevision)
        {
            if (migrationFolderLocation == null) throw new ArgumentNullException("migrationFolderLocation");
            ISrcCLocation srcCLocation = migrationFolderLocation as ISrcCLocation;
            if (!(migrationFolderLocation is ISrcCLocation)) throw new ArgumentException("Unsupported CompareLocation type.", "migrationFolderLocation");

            m_AdaptedCallbacks.SetCallbacks(callbacks);
            srcCLocation.GetRemoteVcsOperations().ExportRevision(new CompareStatusAdapter(status), sourceControlRevision, exportFolder);
        }

        /// <summary>
        /// Returns true only when the history dialog closes with OK. selectedRevision is read from
        /// the form either way, so callers should use it only when the result is true.
        /// </summary>
        protected bool ShowHistoryInner(ISOCCompareLocation scriptFolderLocation, string databaseName, ISOCCompareCallBacks callbacks, out SourceControlRevision selectedRevision)
        {
            m_AdaptedCallbacks.SetCallbacks(callbacks);

            // The form runs history loading as a cancellable operation. The location is cast to
            // ISrcCLocation only when that operation runs, and status updates are throttled on a
            // thread pool that reports to the background error reporter.
            using (var showHistoryForCompareForm = new ShowHistoryForCompareForm(
                new MutexedCancellableOperation<IHistoryEntries>(
                    status => GetHistoryEntries(status, (ISrcCLocation)scriptFolderLocation),
                    new object(),
                    EngineStrings.WaitingForOtherOps,
                    new ThrottlingStatusHandlerFactory(new ThreadPool(m_BackgroundErrorReporter), new ThreadSleepDelayer())),
                databaseName))
            {
                var result = showHistoryForCompareForm.ShowDialog();
                selectedRevision = showHistoryForCompareForm.Revision;
                return result == DialogResult.OK;
            }
        }

        /// <summary>
        /// Requests history for a single entry, the empty path at revision 0, from the location's
        /// remote operations. It then wraps the raw VCS entries in SqlHistoryEntries together with
        /// the file system.
        /// </summary>
        IHistoryEntries GetHistoryEntries(ICancellableOperationStatus status, ISrcCLocation scriptFolderLocation)
        {
            // A null location passes through the cast in ShowHistoryInner, so it is caught here
            // instead.
            if (scriptFolderLocation == null) throw new ArgumentNullException("scriptFolderLocation");


            var latestVersion = new SourceControlRevision(0);

            var request = Vcs.Definitions.Model.History.HistoryRequest.CreateRequest(
                new HashSet<Vcs.Definitions.Model.History.PathWithRevision>
                { new Vcs.Definitions.Model.History.PathWithRevision(string.Empty, latestVersion) });

            var vcsHistoryEntries = scriptFolderLocation.GetRemoteVcsOperations().GetHistory(status, request);
            var sqlHistoryEntries = new SqlHistoryEntries(m_FileSystem, vcsHistoryEntries);
            return sqlHistoryEntries;
        }

        /// <summary>
        /// Reads the head revision with a fresh SilentCancellableOperationStatus rather than a
        /// status supplied by the host.
        /// </summary>
        protected SourceControlRevision GetHeadRevisionInner(ISOCCompareLocation scriptFolderLocation, ISOCCompareCallBacks callbacks)
        {
            if (scriptFolderLocation == null) throw new ArgumentNullException("scriptFolderLocation");
            ISrcCLocation srcCLocation = scriptFolderLocation as ISrcCLocation;
            if (!(scriptFolderLocation is ISrcCLocation)) throw new ArgumentException("Unsupported CompareLocation type.", "scriptFolderLocation");

            m_AdaptedCallbacks.SetCallbacks(callbacks);
            return srcCLocation.GetRemoteVcsOperations().GetHeadRevision(new SilentCancellableOperationStatus());
        }
    }
}
