/*
 * Drives one comparison project: owner mappings, option values, the comparison itself, migration
 * SQL for a difference, the sync wizard with its directed script, warnings and messages, and
 * backup before sync. Mappings can be read, cloned and replayed from a list of user
 * table-selection events. SavedState returns an opaque token that the caller later hands back to
 * RestoreSavedState or DiscardSavedState.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLToolsUI.MainForm;
using ZalriLio.SQLToolsUI.Projects;
using ZalriLio.SQLToolsUI.ProjectConfiguration;
using ZalriLio.SQLToolsUI.ProjectConfiguration.Options;
using ZalriLio.SQLToolsUI.Synchronization;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public interface IController : IDisposable
    {
        IMappableObject DefaultMappings { get; }

        IMappableObject Mappings { get; set; }

        IMappableObject GetMappings();

        IMappableObject CloneMappings(IMappableObject mappings);

        /// <summary>
        /// Applies a recorded list of table-selection events to the given mappings.
        /// </summary>
        void ReplayMappings(IMappableObject mappings, List<SelectTableEvent> userActions);

        List<SelectTableEvent> UserActions { get; }

        IProject Project { get; }

        /// <summary>
        /// Options is a single long; RefreshOptions takes the option list together with a new long
        /// value.
        /// </summary>
        long Options { get; }

        void RefreshOptions(IList<IOption> options, long newValues);

        string ProjectDirectory { get; set; }

        ExecutionBlock GetMigrationSQL(IDifference d);

        IComparison Comparison { get; }

        SQLVersion ServerVersion { get; }

        bool DoNotSave { get; set; }

        /// <summary>
        /// hideDialog is passed by ref, so an implementation can both read and change it while
        /// producing the DialogResult.
        /// </summary>
        DialogResult RefreshComparison(MainForm.MainForm mainForm, bool afterSync, ref bool hideDialog);

        /// <summary>
        /// state is passed by ref, so the command can return or replace a value for the caller.
        /// </summary>
        void CustomMessage(string command, ref object state);

        DialogResult CompareNow(Form form, Rectangle desktopBounds, bool newDataSources);

        void ChangeProject(IProject p);

        void ChangeProjectSynchronizationDirection();

        IProject ActiveProject { get; }

        string ActiveProjectFilename { get; }

        void ShowSyncWizard();

        Database TargetDatabase { get; }

        ExecutionBlock DirectedExecutionBlock { get; }

        ZalriLio.DalbeBex.Engine.Messages DirectedWarnings { get; }
        ZalriLio.DalbeBex.Engine.Messages DirectedMessages { get; }

        ZalriLio.DalbeBex.Engine.Messages GetCheckOutFileWarnings(Form parent);

        bool SqlProviderCanRollBackOnFailure { get; }

        BackupBeforeSyncController BackupBeforeSyncController { get; set; }

        SortedDictionary<string, ScriptSynchronizationAction> SortedActions { get; }

        bool MappingConfigChanged { get; set; }

        void InitializeProjectConfigurationForm(ProjectConfigurationForm pcf);

        ProgressExecResult RunPendingTasks(IProgressTaskExecutor executor);

        object SavedState { get; }

        void DiscardSavedState(object savedState);
        void RestoreSavedState(object savedState);

        void WaitTillCancel();
        void UpdateOriginalProject();
    }
}
