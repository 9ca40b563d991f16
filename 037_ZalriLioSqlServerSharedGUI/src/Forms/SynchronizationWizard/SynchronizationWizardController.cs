/*
 * Drives a multi-page synchronization wizard by keeping an ordered list of pages and moving
 * through it with StartWizard, NextPage and PrevPage. The list starts as a method page, an
 * optional dependencies page and a review page, and gains or loses the backup and sync-issues
 * pages as choices and results change. Each page runs async before and after actions, and the
 * controller supplies them as ProgressTask delegates that calculate dependencies, find sync
 * issues, generate the deployment script and run the final action. Dirty flags and the last-used
 * action let dependency and issue results be reused instead of recomputed. Most choices live in
 * the shared ISynchronizationState, are written back to the settings services each time a page is
 * left successfully, and are announced to pages through change events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using System.IO;
using Ninject;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Interfaces.ApplicationService;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.ErrorService;
using ZalriLio.Compare.CommonUI.Interfaces.ExternalEditorService;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.DeployStepControl;
using ZalriLio.SqlServer.SharedGUI.Forms.ConfirmSynchronization;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.Services;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;
using SettingsService = ZalriLio.Compare.CommonUI.Interfaces.SettingsService;

namespace ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard
{
    /// <summary>
    /// Derives from Component so it can be registered in an IContainer and disposed along with it;
    /// its own Dispose override releases the wizard pages.
    /// </summary>
    public sealed class SynchronizationWizardController
        : Component, ISynchronizationWizardController
    {
        /// <summary>
        /// Kept apart from m_Pages so RunCalculateDependencies can set its SkipPage and Dispose can
        /// release it; it stays null when the dependencies page is not built.
        /// </summary>
        private readonly ISynchronizationWizardPage m_DependenciesPageInfo;
        private readonly ISynchronizationState m_SynchronizationState;
        /// <summary>
        /// Built once in the constructor but only placed in m_Pages by RunFindSyncIssues when
        /// issues exist, which is why Dispose releases it separately.
        /// </summary>
        private readonly ISynchronizationWizardPage m_SyncIssuesPageInfo;
        /// <summary>
        /// Backing field for BackupTarget, whose setter also edits the page list.
        /// </summary>
        private bool m_BackupTarget;
        /// <summary>
        /// Index into m_Pages of the page currently shown; MovetoPage is the only place that
        /// changes it.
        /// </summary>
        private int m_CurrentIndex;
        /// <summary>
        /// Shared empty set given to IncludedDependencies when IncludeAllDependencies is turned off
        /// and individual dependency deployment is disabled.
        /// </summary>
        private readonly ISet<IDifferenceRow> m_EmptyDependencies = new HashSet<IDifferenceRow>();
        private readonly List<ISynchronizationWizardPage> m_Pages = new List<ISynchronizationWizardPage>();
        /// <summary>
        /// Both flags start true so the first visit computes results; this one is set again when
        /// SyncAction moves to or from UpdateScriptsFolder.
        /// </summary>
        private bool m_DependenciesDirty = true;
        /// <summary>
        /// Set again when IncludeAllDependencies is assigned or when the individually selectable
        /// dependency set changes.
        /// </summary>
        private bool m_SyncIssuesDirty = true;

        public SynchronizationWizardController(ISynchronizationState synchronizationState, IContainer container)
        {
            // Must run first, because the lines below read the injected settings, project and
            // page-factory services.
            ObjectFactory.Inject(this);

            m_SynchronizationState = synchronizationState;
            // Registers the controller with the container; the loop further down adds page
            // controls through Container, the container this component is sited in.
            container.Add(this);

            // Default script path is built from the deployment script folder and both side names,
            // with a .sql extension.
            SaveSyncScriptFileInfo = FileNameGenerator.GetFileInfo(DeploymentScriptSettingsService.DeploymentScriptFolderPath,
                SourceName, TargetName, ".sql");

            // Default snapshot path uses only the target name and the snapshot extension.
            SaveSnapshotFileInfo = FileNameGenerator.GetFileInfo(SnapshotSettingsService.SnapshotDirectory,
                TargetName, SQLApplication.SnapshotFileExtension);

            // Restores the last method: SyncByAlter gives AlterTarget; otherwise a scripts-folder
            // target gives UpdateScriptsFolder and any other target gives
            // GenerateWithNoSyncScript.
            if (SynchronizationWizardSettingsService.SynchronizationMethod == SettingsService.SynchronizationMethod.SyncByAlter)
            {
                SyncAction = SynchronizationAction.AlterTarget;
            }
            else
            {
                // SyncByDeploymentScript.
                if (CanUpdateScriptsFolder)
                {
                    SyncAction = SynchronizationAction.UpdateScriptsFolder;
                }
                else
                {
                    SyncAction = SynchronizationAction.GenerateWithNoSyncScript;
                }
            }

            RecompareAfterSync = SynchronizationWizardSettingsService.RecompareAfterSynchronization;
            SaveSnapshot = SynchronizationWizardSettingsService.CreateTargetSnapshotBeforeSynchronization;
            SaveSyncScript = SynchronizationWizardSettingsService.SaveACopyOfTheSynchronizationScript;
            OpenExplorerAfterSync = SynchronizationWizardSettingsService.OpenExplorerAfterSynchronization;

            // Pages are built only outside the designer; in design mode m_Pages stays empty and
            // DependenciesToDisplay stays null.
            if (!DesignMode)
            {
                // The method page's after-action finds sync issues only when no dependencies page
                // follows, because otherwise that page does it on leaving.
                m_Pages.Add(PageFactory.MakeSyncMethodPage(
                    this,
                    OpenFolderDialogService,
                    ApplicationConfiguration,
                    new ProgressTask(RunFindSyncIssuesUnlessShowingDependencies)));

                if (synchronizationState.ShowDependencies)
                {
                    // The dependencies page calculates dependencies before it is shown and finds
                    // sync issues when it is left.
                    m_DependenciesPageInfo =
                        PageFactory.MakeSyncDependenciesPage(this, new ProgressTask(RunCalculateDependencies),
                            new ProgressTask(RunFindSyncIssues));
                    m_Pages.Add(m_DependenciesPageInfo);
                }
                else
                {
                    // Without a dependencies page, empty collections are set so code reading
                    // DependenciesToDisplay and IncludedDependencies still has something to read.
                    DependenciesToDisplay = new Dictionary<IDifferenceRow, IList<IDifferenceRow>>();
                    IncludedDependencies = new HashSet<IDifferenceRow>();
                }

                // The review page generates the script before it is shown, and its after-action
                // runs the final synchronization step.
                m_Pages.Add(PageFactory.MakeSyncReviewPage(this, new ProgressTask(RunGenerateScriptActions),
                    new ProgressTask(RunFinalAction)));
            }

            // Assigning through the property inserts the backup page at index 1, directly after
            // the method page, so it must follow the page construction above.
            BackupTarget = synchronizationState.BackupTarget;

            // Created even in design mode; it enters m_Pages only when issues are found.
            m_SyncIssuesPageInfo = PageFactory.MakeSyncIssuesPage(this);

            foreach (ISynchronizationWizardPage page in m_Pages)
            {
                Container?.Add(page.Page);
            }

            // Removes the backup page again when the backup checkbox is not offered.
            if (!ShowBackupCheckbox) BackupTarget = false;
        }

        /// <summary>
        /// Step indicator shared across pages; MovetoPage and SetStepsList keep its index and
        /// labels current.
        /// </summary>
        public DeployStepUserControl DeployStepUserControl { get; } = new DeployStepUserControl { Dock = System.Windows.Forms.DockStyle.Fill };

        /// <summary>
        /// Ninject fills these properties; the constructor reads them right after injection.
        /// </summary>
        [Inject] [System.Reflection.Obfuscation(Exclude = true)] [Browsable(false)] [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ISynchronizationWizardSettingsService SynchronizationWizardSettingsService { get; set; }

        [Inject] [System.Reflection.Obfuscation(Exclude = true)] [Bindable(false)] [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDeploymentScriptSettingsService DeploymentScriptSettingsService { get; set; }

        [Inject] [System.Reflection.Obfuscation(Exclude = true)] [Bindable(false)] [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ISnapshotSettingsService SnapshotSettingsService { get; set; }

        [Inject] [System.Reflection.Obfuscation(Exclude = true)] [Bindable(false)] [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IApplicationService AppService { get; set; }

        [Inject] [System.Reflection.Obfuscation(Exclude = true)] [Bindable(false)] [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICurrentProjectService ProjectService { get; set; }

        [Inject] [System.Reflection.Obfuscation(Exclude = true)] [Bindable(false)] [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IErrorService ErrorService { get; set; }

        [Inject] [System.Reflection.Obfuscation(Exclude = true)] [Bindable(false)] [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IExternalEditorService ExternalEditorService { get; set; }

        [Inject] [System.Reflection.Obfuscation(Exclude = true)] [Bindable(false)] [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDeploymentScriptOpenerService DeploymentScriptOpenerService { get; set; }

        [Inject] [System.Reflection.Obfuscation(Exclude = true)] [Bindable(false)] [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IApplicationConfiguration ApplicationConfiguration { get; set; }

        [Inject] [System.Reflection.Obfuscation(Exclude = true)] [Bindable(false)] [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IPageFactory PageFactory { get; set; }

        [Inject] [System.Reflection.Obfuscation(Exclude = true)] [Bindable(false)] [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IOpenFolderDialogService OpenFolderDialogService { get; set; }

        /// <summary>
        /// The target is the right side for LeftToRight and the left side otherwise.
        /// </summary>
        private IDataSource TargetDataSource
        {
            get
            {
                return ProjectService.SynchronizationDirection == SynchronizationDirection.LeftToRight
                           ? ProjectService.CurrentProject.RightDataSource
                           : ProjectService.CurrentProject.LeftDataSource;
            }
        }

        /// <summary>
        /// Action that was in effect when issues were last computed; RunFindSyncIssues compares it
        /// with SyncAction to decide whether its cached result still holds.
        /// </summary>
        private SynchronizationAction SyncIssuesAction { get; set; }

        /// <summary>
        /// Wraps the current page with first/last flags; with three pages and m_CurrentIndex 2, the
        /// page is reported as last and not first.
        /// </summary>
        public SyncWizardPage CurrentProjectPage =>
            PageFactory.WrapPage(m_CurrentIndex == 0, m_CurrentIndex == m_Pages.Count - 1, m_Pages[m_CurrentIndex]);

        /// <summary>
        /// Name of the source side used in file names, chosen by the same direction rule as
        /// TargetDataSource.
        /// </summary>
        public string SourceName =>
            ProjectService.SynchronizationDirection == SynchronizationDirection.LeftToRight
                ? ProjectService.LeftComparisonSource.NameForFiles
                : ProjectService.RightComparisonSource.NameForFiles;

        public string TargetName =>
            ProjectService.SynchronizationDirection == SynchronizationDirection.LeftToRight
                ? ProjectService.RightComparisonSource.NameForFiles
                : ProjectService.LeftComparisonSource.NameForFiles;

        /// <summary>
        /// Labels are numbered from 1, so step names Method and Review become nodes "1" and "2".
        /// </summary>
        public List<IStepNodeInfo> GetSyncStepLabels()
        {
            return GetSyncStepNames()
                .Select((x, i) => new NodeInfo((i + 1).ToString(), x))
                .Cast<IStepNodeInfo>()
                .ToList();
        }

        public event EventHandler<ValidEventArgs> PageValidChanged;
        public event EventHandler SyncActionChanged;
        public event EventHandler SyncIssuesChanged;
        public event EventHandler DependenciesChanged;
        public event EventHandler SyncScriptChanged;
        public event EventHandler BackupChoiceChanged;

        public HelpPageContext HelpPageContext => m_Pages[m_CurrentIndex].HelpPageContext;

        /// <summary>
        /// Direct synchronization is possible only against a live data source, and scripts-folder
        /// updates only against a scripts folder.
        /// </summary>
        public bool CanSynchronize => DataSourceAdaptorFactory.FromDataSource(TargetDataSource).DataSourceType == DataSourceType.ActiveDataSource;

        public bool CanUpdateScriptsFolder => DataSourceAdaptorFactory.FromDataSource(TargetDataSource).DataSourceType == DataSourceType.ScriptsFolder;

        /// <summary>
        /// Stored in the shared state. Dependencies are marked stale only when the change goes to
        /// or from UpdateScriptsFolder, so AlterTarget to GenerateWithNoSyncScript keeps the cached
        /// result. BackupChoiceChanged also fires because ShowBackupCheckbox depends on the action.
        /// </summary>
        public SynchronizationAction SyncAction
        {
            get => m_SynchronizationState.SyncAction;
            set
            {
                if (m_SynchronizationState.SyncAction != value)
                {
                    if (m_SynchronizationState.SyncAction == SynchronizationAction.UpdateScriptsFolder || value == SynchronizationAction.UpdateScriptsFolder)
                        m_DependenciesDirty = true;
                    m_SynchronizationState.SyncAction = value;
                    FireEventHandler(SyncActionChanged);
                    FireEventHandler(BackupChoiceChanged);
                }
            }
        }

        /// <summary>
        /// Returns a new set on each read, so callers cannot change the state's selection through
        /// it.
        /// </summary>
        public ISet<IDifferenceRow> SelectedObjects => new HashSet<IDifferenceRow>(m_SynchronizationState.SelectedDifferences);

        public bool IsGhostObject(IDifferenceRow differenceRow) => m_SynchronizationState.IsGhostObject(differenceRow);

        public IDictionary<IDifferenceRow, IList<IDifferenceRow>> DependenciesToDisplay { get; private set; }

        public ICollection<IDifferenceRow> IncludedDependencies { get; private set; }

        public ICollection<NotifyIssue> SyncIssues { get; private set; }

        /// <summary>
        /// Recomputed from DeploymentResult on every read, filtered for the current sync action.
        /// </summary>
        public ICollection<IWarning> SyncWarnings =>
            DeploymentResult.UnFilteredWarnings.Where(WarningAppliesToSyncMethod).ToList();

        public string ExternalAppLocation => ExternalEditorService.GetExternalEditor().Name;

        public IDeploymentResult DeploymentResult { get; private set; }

        public bool RecompareAfterSync { get; set; }

        public bool OpenExplorerAfterSync { get; set; }

        public bool SaveSnapshot
        {
            get => m_SynchronizationState.SaveSnapshot;
            set => m_SynchronizationState.SaveSnapshot = value;
        }

        public FileInfo SaveSnapshotFileInfo
        {
            get => m_SynchronizationState.SaveSnapshotFileInfo;
            set => m_SynchronizationState.SaveSnapshotFileInfo = value;
        }

        public SettingsService.EncodingType ScriptEncodingType
        {
            get => DeploymentScriptSettingsService.DeploymentScriptEncoding;
            set => DeploymentScriptSettingsService.DeploymentScriptEncoding = value;
        }

        public FileInfo SaveSyncScriptFileInfo { get; set; }

        public bool SaveSyncScript { get; set; }

        /// <summary>
        /// Names come from the current page order, so inserted backup or issues pages appear as
        /// steps.
        /// </summary>
        public IList<string> GetSyncStepNames() => m_Pages.ConvertAll(p => p.SyncStepName);

        /// <summary>
        /// Shows the first page, running none of the page actions.
        /// </summary>
        public SyncWizardPage StartWizard()
        {
            MovetoPage(0);
            return CurrentProjectPage;
        }

        /// <summary>
        /// The current page's after-action must succeed before anything moves; on failure the
        /// current page is returned unchanged. Settings are saved on each successful leave, and
        /// leaving the last page returns null. If the next page's before-action fails, the wizard
        /// stays on the current page.
        /// </summary>
        public async Task<SyncWizardPage> NextPage(IProgress<string> progress, CancellationToken token)
        {
            if (await m_Pages[m_CurrentIndex].RunAfterAction(progress, token))
            {
                PersistSettings();
                var nextPage = m_CurrentIndex + 1;
                if (nextPage == m_Pages.Count) return null;
                if (await m_Pages[nextPage].RunBeforeAction(progress, token))
                {
                    MovetoPage(nextPage);
                    // SkipPage is read after the before-action, which may have just set it; for a
                    // skipped dependencies page the recursion then runs that page's after-action
                    // and moves on.
                    if (m_Pages[m_CurrentIndex].SkipPage)
                    {
                        return await NextPage(progress, token);
                    }
                }
            }

            return CurrentProjectPage;
        }

        /// <summary>
        /// Runs no page actions, passes back over skipped pages and stays on the first page at
        /// index 0.
        /// </summary>
        public async Task<SyncWizardPage> PrevPage(IProgress<string> progress, CancellationToken token)
        {
            if (m_CurrentIndex > 0)
            {
                MovetoPage(m_CurrentIndex - 1);
                if (m_Pages[m_CurrentIndex].SkipPage)
                {
                    return await PrevPage(progress, token);
                }
            }

            return CurrentProjectPage;
        }

        /// <summary>
        /// True only for a scripts-folder target whose folder contains no files or subfolders.
        /// </summary>
        public bool IsTargetEmptyFolder()
        {
            var scriptsFolderDataSource = TargetDataSource as IScriptsFolderDataSource;

            return scriptsFolderDataSource != null && !Directory.EnumerateFileSystemEntries(scriptsFolderDataSource.Folder).Any();
        }

        public void UpdateSyncSteps()
        {
            SetStepsList(GetSyncStepLabels());
        }

        public IEnumerable<IResolutionType> GetResolutions()
        {
            return m_SynchronizationState.GetResolutions();
        }

        public SynchronizationDirection Direction => m_SynchronizationState.Direction;

        /// <summary>
        /// Turning backup on inserts the backup page at index 1 and turning it off removes it; the
        /// step labels are rebuilt either way.
        /// </summary>
        public bool BackupTarget
        {
            get => m_BackupTarget;
            set
            {
                if (value != m_BackupTarget)
                {
                    if (value)
                        m_Pages.Insert(1, m_SynchronizationState.BackupPage);
                    else
                        m_Pages.Remove(m_SynchronizationState.BackupPage);
                    m_BackupTarget = value;
                    UpdateSyncSteps();
                    FireEventHandler(BackupChoiceChanged);
                }
            }
        }

        /// <summary>
        /// The backup choice is offered when a snapshot can be saved, when the target is not
        /// SqlDataWarehouse, or when the action is AlterTarget.
        /// </summary>
        public bool ShowBackupCheckbox =>
            m_SynchronizationState.CanSaveSnapshot
            || m_SynchronizationState.TargetEngineEdition != Shared.SQL.Server.EngineEdition.SqlDataWarehouse
            || m_SynchronizationState.SyncAction == SynchronizationAction.AlterTarget;

        /// <summary>
        /// Any assignment marks issues stale. With individual dependency deployment the selectable
        /// set from RunCalculateDependencies is kept; otherwise the choice is between all displayed
        /// dependencies and the shared empty set.
        /// </summary>
        public bool IncludeAllDependencies
        {
            get => m_SynchronizationState.IncludeAllDependencies;
            set
            {
                m_SyncIssuesDirty = true;
                m_SynchronizationState.IncludeAllDependencies = value;
                if (ApplicationConfiguration.EnableIndividualDependencyDeployment)
                {
                    return;
                }
                if (value)
                {
                    IncludedDependencies = DependenciesToDisplay.Keys;
                }
                else
                {
                    IncludedDependencies = m_EmptyDependencies;
                }
            }
        }

        public void SetStepsList(List<IStepNodeInfo> stepNodeInfo)
        {
            DeployStepUserControl.SetStepsList(stepNodeInfo);
        }

        /// <summary>
        /// The backup, dependencies and issues pages are disposed explicitly because they may not
        /// be in m_Pages at this point.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DeploymentResult?.Dispose();

                foreach (var page in m_Pages)
                {
                    page?.Page?.Dispose();
                }
                m_SynchronizationState.BackupPage?.Page?.Dispose();

                m_DependenciesPageInfo?.Page?.Dispose();
                m_SyncIssuesPageInfo?.Page?.Dispose();
                
                m_Pages.Clear();
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reports success without work when a dependencies page exists, since that page finds
        /// issues itself.
        /// </summary>
        private async Task<bool> RunFindSyncIssuesUnlessShowingDependencies(IProgress<string> progress, CancellationToken token)
        {
            if (m_SynchronizationState.ShowDependencies)
            {
                return true;
            }

            return await RunFindSyncIssues(progress, token);
        }
        
        /// <summary>
        /// The Contains check stops the issues page from being added twice when issues are found
        /// again.
        /// </summary>
        private void InsertSyncIssuesPage(int index)
        {
            if (!m_Pages.Contains(m_SyncIssuesPageInfo))
            {
                m_Pages.Insert(index, m_SyncIssuesPageInfo);
            }
        }

        private void RemoveSyncIssuesPage()
        {
            m_Pages.Remove(m_SyncIssuesPageInfo);
        }

        /// <summary>
        /// Validity events are moved from the old page to the new one, so only the shown page's
        /// validity is forwarded.
        /// </summary>
        private void MovetoPage(int newIndex)
        {
            m_Pages[m_CurrentIndex].IsValidChanged -= PageValidChanged;
            m_Pages[newIndex].IsValidChanged += PageValidChanged;

            DeployStepUserControl.SetStepIndex(newIndex);
            UpdateSyncSteps();

            m_CurrentIndex = newIndex;
            m_Pages[m_CurrentIndex].OnShowPage();
        }

        /// <summary>
        /// Returns the cached result while dependencies are not stale; a failed calculation returns
        /// false, keeps the flag set and blocks navigation.
        /// </summary>
        private async Task<bool> RunCalculateDependencies(IProgress<string> message, CancellationToken token)
        {
            if (!m_DependenciesDirty)
            {
                return true;
            }

            if (await m_SynchronizationState.CalculateDependencies(SyncAction, message, token))
            {
                DependenciesToDisplay = m_SynchronizationState.DependenciesToDisplay;
                if (ApplicationConfiguration.EnableIndividualDependencyDeployment)
                {
                    // Wraps the keys in a NotifySet so any change the user makes to the selection
                    // marks sync issues stale.
                    var dependenciesSet =
                        new NotifySet<IDifferenceRow>(
                            new HashSet<IDifferenceRow>(m_SynchronizationState.DependenciesToDisplay.Keys));
                    dependenciesSet.CollectionChanged +=
                        (sender, e) => m_SyncIssuesDirty = true;

                    IncludedDependencies = dependenciesSet;
                }
                else
                {
                    // Without individual deployment, all displayed dependencies are included.
                    IncludedDependencies = DependenciesToDisplay.Keys;
                }

                FireEventHandler(DependenciesChanged);
                
                m_DependenciesDirty = false;
                // The dependencies page is skipped when there is nothing to show; NextPage reads
                // this right after the before-action.
                m_DependenciesPageInfo.SkipPage = !DependenciesToDisplay.Any();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Skips the search when issues are not stale and the action has not changed since the last
        /// run.
        /// </summary>
        private async Task<bool> RunFindSyncIssues(IProgress<string> message, CancellationToken token)
        {
            if (!m_SyncIssuesDirty && SyncAction == SyncIssuesAction)
            {
                return true;
            }

            // Recorded before the search; if the search fails, the dirty flag stays set, so the
            // next call searches again.
            SyncIssuesAction = SyncAction;

            if (await m_SynchronizationState.FindSyncIssues(message, token))
            {
                SyncIssues = new List<NotifyIssue>();
                // Each issue is wrapped in a NotifyIssue; for UpdateScriptsFolder the filter drops
                // every issue.
                foreach (var issue in m_SynchronizationState.SyncIssues.Where(IssueAppliesToSyncMethod).Select(i => new NotifyIssue(i))) SyncIssues.Add(issue);
                FireEventHandler(SyncIssuesChanged);
                m_SyncIssuesDirty = false;

                var hasIssues = SyncIssues.Any();
                var pageCount = m_Pages.Count;
                if (hasIssues)
                {
                    // Inserted right after the page being left; leaving the dependencies page in
                    // Method, Backup, Dependencies, Review puts the issues page at index 3, before
                    // Review.
                    InsertSyncIssuesPage(m_CurrentIndex + 1);
                    UpdateSyncSteps();
                }
                else
                {
                    RemoveSyncIssuesPage();
                }

                // A page-count change, such as the issues page being removed, also rebuilds the
                // step labels.
                if (m_Pages.Count != pageCount)
                {
                    UpdateSyncSteps();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Issues are ignored entirely when updating a scripts folder; the issue itself is not
        /// inspected.
        /// </summary>
        private bool IssueAppliesToSyncMethod(ISyncIssue issue)
        {
            return m_SynchronizationState.SyncAction != SynchronizationAction.UpdateScriptsFolder;
        }

        /// <summary>
        /// For a scripts-folder update, only warnings flagged AppliesToScript are kept; every
        /// warning is kept for other actions.
        /// </summary>
        private bool WarningAppliesToSyncMethod(IWarning warning)
        {
            return m_SynchronizationState.SyncAction != SynchronizationAction.UpdateScriptsFolder
                   || (m_SynchronizationState.SyncAction == SynchronizationAction.UpdateScriptsFolder && warning.AppliesToScript);
        }

        /// <summary>
        /// A new result replaces and disposes the old one and raises SyncScriptChanged; if the same
        /// instance comes back, nothing changes. A null result returns false and keeps the wizard
        /// on the current page.
        /// </summary>
        private async Task<bool> RunGenerateScriptActions(IProgress<string> message, CancellationToken token)
        {
            var deploymentResult = await m_SynchronizationState.GenerateScriptActions(SyncAction, message, token);
            if (deploymentResult != null)
            {
                if (DeploymentResult != deploymentResult)
                {
                    DeploymentResult?.Dispose();
                    DeploymentResult = deploymentResult;
                    FireEventHandler(SyncScriptChanged);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// The final step runs synchronously and is wrapped in a completed task to match the
        /// ProgressTask shape.
        /// </summary>
        private Task<bool> RunFinalAction(IProgress<string> message, CancellationToken token)
        {
            return Task.FromResult(RunFinalActionImpl());
        }
        
        /// <summary>
        /// Returning false keeps the wizard on the review page; returning true lets NextPage
        /// finish.
        /// </summary>
        private bool RunFinalActionImpl()
        {
            switch (SyncAction)
            {
                case SynchronizationAction.GenerateWithNoSyncScript:
                case SynchronizationAction.UpdateScriptsFolder:
                    // Only GenerateWithNoSyncScript asks for confirmation and may save a copy of
                    // the script; UpdateScriptsFolder goes straight to synchronization.
                    if (SyncAction == SynchronizationAction.GenerateWithNoSyncScript)
                    {
                        using (var showConfirmDialog = PageFactory.MakeConfirmSynchronizationDialog())
                        {
                            if (showConfirmDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                            {
                                return false;
                            }
                        }

                        if (SaveSyncScript)
                        {
                            // If the path cannot be saved, synchronization is abandoned; an
                            // exception while saving is only reported, and synchronization still
                            // goes ahead.
                            if (SavingFiles.CheckCanSave(SaveSyncScriptFileInfo.FullName))
                            {
                                try
                                {
                                    DeploymentResult.SaveScript(SaveSyncScriptFileInfo,
                                        EncodingTypeUtils.GetEncoding(ScriptEncodingType));
                                }
                                catch (Exception e)
                                {
                                    var errorMessage = "Error saving script: " + e.Message;
                                    ErrorService.DisplayError(e, errorMessage);
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }

                    // A snapshot file is passed only when both BackupTarget and SaveSnapshot are
                    // set, and null otherwise.
                    var synchronizationHappened =
                        m_SynchronizationState.RunSynchronization(TargetDataSource,
                            BackupTarget && SaveSnapshot ? SaveSnapshotFileInfo : null,
                            DeploymentResult);

                    if (synchronizationHappened)
                    {
                        // Update scripts folder run - open explorer to target folder
                        if (OpenExplorerAfterSync)
                        {
                            if (SyncAction == SynchronizationAction.UpdateScriptsFolder)
                            {
                                // Opens the target's scripts folder in the file explorer.
                                string filesFolder = ((IScriptsFolderDataSource) TargetDataSource).Folder;
                                ExternalEditorService.LaunchExplorer(filesFolder);
                            }
                        }

                        if (RecompareAfterSync)
                        {
                            ProjectService.RefreshComparison.Execute(null);
                        }
                    }

                    return synchronizationHappened;
                // AlterTarget does not synchronize here; it writes the script to a temporary file
                // and opens it against the target, returning true even if saving failed.
                case SynchronizationAction.AlterTarget:
                    // Save a temp script file
                    string file = AppService.TemporaryFileManager.GetNewTempFile("sql");
                    try
                    {
                        DeploymentResult.SaveScript(new FileInfo(file), EncodingTypeUtils.GetEncoding(ScriptEncodingType));
                    }
                    catch (Exception e)
                    {
                        var errorMessage = "Error saving script: " + e.Message;
                        ErrorService.DisplayError(e, errorMessage);
                    }

                    // Open targeted data source
                    DeploymentScriptOpenerService.OpenScript(TargetDataSource, file);
                    return true;
                // Any other action finishes the wizard without further work.
                default:
                    return true;
            }
        }

        /// <summary>
        /// Called on every successful NextPage step. AlterTarget is stored as SyncByAlter and both
        /// other actions as SyncByDeploymentScript, which the constructor maps back using the
        /// target type.
        /// </summary>
        private void PersistSettings()
        {
            SynchronizationWizardSettingsService.RecompareAfterSynchronization = RecompareAfterSync;
            SynchronizationWizardSettingsService.CreateTargetSnapshotBeforeSynchronization = SaveSnapshot;
            SynchronizationWizardSettingsService.SaveACopyOfTheSynchronizationScript = SaveSyncScript;
            SynchronizationWizardSettingsService.OpenExplorerAfterSynchronization = OpenExplorerAfterSync;

            SynchronizationWizardSettingsService.SynchronizationMethod =
                SyncAction == SynchronizationAction.AlterTarget
                    ? SettingsService.SynchronizationMethod.SyncByAlter
                    : SettingsService.SynchronizationMethod.SyncByDeploymentScript;

            m_SynchronizationState.BackupTarget = BackupTarget;

            if (SaveSyncScript)
            {
                SnapshotSettingsService.SnapshotDirectory = SaveSnapshotFileInfo.DirectoryName;
            }
        }

        /// <summary>
        /// The null check covers events that have no subscribers.
        /// </summary>
        private void FireEventHandler(EventHandler ev)
        {
            if (ev != null)
            {
                ev(this, EventArgs.Empty);
            }
        }
    }
}
