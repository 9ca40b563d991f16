using System.IO;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL;
using System.Windows.Forms;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Synchronization;

namespace CompareTools
{
    /// <summary>
    /// The synchronization wizard's executor (the product's is in no file): its actions are the
    /// controller's, made over the comparison's selected differences, and the synchronization
    /// writes the changes into a scripts folder target, or runs the script on a live database
    /// target. No dependencies page or source control check-out is offered.
    /// </summary>
    internal sealed class CompareSyncExecutor : SynchronizationWizardExecutor
    {
        public CompareSyncExecutor(SynchronizationWizard wizard) : base(NameSources(wizard))
        {
        }

        /// <summary>
        /// The base names its autosave script after both sources' server and database names; a
        /// scripts folder or a snapshot has none, so it takes its kind and its folder's or file's name.
        /// </summary>
        private static SynchronizationWizard NameSources(SynchronizationWizard wizard)
        {
            foreach (IDataSource source in new[] { ApplicationConfiguration.Controller.Project.DataSource1, ApplicationConfiguration.Controller.Project.DataSource2 }) {
                if (source is FolderDataSource folder && folder.DatabaseName == null) {
                    folder.ServerName = "Scripts";
                    folder.DatabaseName = Path.GetFileName(folder.Path);
                } else if (source is SnapshotSource snapshot && snapshot.DatabaseName == null) {
                    snapshot.ServerName = "Snapshot";
                    snapshot.DatabaseName = Path.GetFileNameWithoutExtension(snapshot.FileName);
                }
            }
            return wizard;
        }

        private static CompareController Controller => (CompareController)ApplicationConfiguration.Controller;

        protected override bool ForceSyncScriptGeneration { set { } }

        protected override bool CalculatedDependencies { get; set; }

        protected override bool CreatedActions { get; set; }

        public override bool CheckOutFromSourceControl { get; set; }

        public override bool IncludeDependencies { get; set; }

        public override DialogResult CalculateDependencies(Form parent)
        {
            CalculatedDependencies = true;
            return DialogResult.OK;
        }

        public override FileInfo SnapshotFilename { get; set; }

        protected override FileInfo GetSnapshotFileInfo() => SnapshotFilename;

        /// <summary>
        /// The script (or a folder's file actions) and its messages, for the review page.
        /// </summary>
        public override DialogResult CreateActionList(Form parent)
        {
            ObjectSyncCount = Controller.CreateActions();
            CreatedActions = true;
            return DialogResult.OK;
        }

        protected override DialogResult PerformSynchronization(IController c, Form parentForm, HelpEventHandler helpHandler,
            WorkerThreadExceptionEvent handler, ref bool autoQuitDialog)
        {
            Controller.Synchronize();
            return DialogResult.OK;
        }
    }
}
