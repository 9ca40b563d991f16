/*
 * Manages the current comparison project for the UI. It exposes commands for new, open, save,
 * close and edit, passes each one to the project window service, and applies the window's result
 * to the current-project service. Any action that would replace the open project first calls
 * SaveIfDirty, which can stop it. When a window returns comparison results, the project is marked
 * as compared, the results are loaded, and each side's data source is added to the recent-use list
 * for its type. Nearly every path ends in EnableDisableCommands so that bound controls recheck
 * whether a project is open. StartUp picks the first action from the arguments and settings.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.ErrorService;
using ZalriLio.Compare.CommonUI.Interfaces.ProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Services.SOC;
using ZalriLio.Honeycomb.Switcher.Interface;
using ZalriLio.SqlServer.ConnectionControl.Containers;
using ZalriLio.SqlServer.SharedGUI.Dialogs.MyProjects;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Partner.View;
using ZalriLio.SqlServer.SharedGUI.Events;
using ZalriLio.SqlServer.SharedGUI.Services.MRU;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Partner;
using SmartExceptionsUI;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;
using DataSource = ZalriLio.DalbeBex.Engine.LiveDatabaseSource;
using IScriptsFolderDataSource = ZalriLio.DalbeBex.Engine.FolderDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Services;

public class SqlServerProjectService : IProjectService
{
    private readonly DelegateCommand m_CloseProject;
    private readonly ICurrentProjectService m_CurrentProjectService;
    private readonly DelegateCommand m_EditComparisonKeys;
    private readonly ExclusiveCommand m_EditCurrentProject;
    private readonly ExclusiveCommand m_EditCurrentProjectOptions;
    private readonly DelegateCommand m_EditObjectMapping;
    private readonly IProjectWindowService m_EditProjectWindowService;
    private readonly IErrorService m_ErrorService;
    private readonly IEventAggregator m_EventAggregator;
    private readonly ILogger m_Logger;
    private readonly IMainFormHandleService m_MainForm;
    private readonly IMyProjectsWindowSettings m_MyProjectsWindowSettings;
    private readonly IOpenFolderDialogService m_OpenFolderDialogService;
    private readonly IPartnerProgramService m_PartnerProgramService;
    private readonly IProjectMRUListerService m_ProjectMRU;
    private readonly IProjectSettingsService m_ProjectSettingsService;
    private readonly DelegateCommand m_SaveProject;
    private readonly DelegateCommand m_SaveProjectAs;
    private readonly IScaProjectMRUListerService m_ScaProjectMRU;
    private readonly IScriptFolderMRUListerService m_ScriptFolderMRU;
    private readonly ILiveControllerFactory m_LiveControllerFactory;
    private readonly ISnapshotMRUListerService m_SnapshotMRU;
    private readonly ISOCRepoMRUListerService m_SOCMRU;
    private readonly WindowLauncherService m_WindowLauncher;

    public ICommand EditNewProject { get; }

    public ICommand EditExistingProject { get; }

    public ICommand ShowOpenProjectDialog { get; }

    public ICommand SaveProject => m_SaveProject;

    public ICommand SaveProjectAs => m_SaveProjectAs;
    public ICommand CloseProject => m_CloseProject;

    public ICommand EditCurrentProject => m_EditCurrentProject;
    public ICommand EditCurrentProjectOptions => m_EditCurrentProjectOptions;
    public ICommand EditComparisonKeys => m_EditComparisonKeys;
    public ICommand EditObjectMapping => m_EditObjectMapping;
    /// <summary>
    /// The open-project check comes first, so CanLaunch is only asked when a project is loaded.
    /// </summary>
    public bool CanRunCompanionProgram => m_CurrentProjectService.IsCurrentProject && m_PartnerProgramService.CanLaunch(m_CurrentProjectService.CurrentProject);

    public SqlServerProjectService(ICurrentProjectService currentProjectService,
        IMainFormHandleService mainForm,
        IProjectSettingsService projectSettingsService,
        IEventAggregator eventAggregator,
        IErrorService errorService,
        IProjectMRUListerService projectMRU,
        IScriptFolderMRUListerService scriptFolderMRU,
        ILiveControllerFactory liveControllerFactory,
        ISnapshotMRUListerService snapshotMRU,
        IScaProjectMRUListerService scaProjectMru,
        ILoggingService loggingService,
        IOpenFolderDialogService openFolderDialogService,
        IPartnerProgramService partnerProgramService,
        ISOCRepoMRUListerService socmru,
        IMyProjectsWindowSettings myProjectsWindowSettings,
        IProjectWindowService editProjectWindowService)
    {
        m_Logger = loggingService.GetLogger("Project Service");
        m_ErrorService = errorService;
        m_EventAggregator = eventAggregator;
        m_ProjectSettingsService = projectSettingsService;
        m_MainForm = mainForm;
        m_CurrentProjectService = currentProjectService;
        m_OpenFolderDialogService = openFolderDialogService;
        m_SnapshotMRU = snapshotMRU;
        m_ScaProjectMRU = scaProjectMru;
        m_ScriptFolderMRU = scriptFolderMRU;
        m_LiveControllerFactory = liveControllerFactory;
        m_ProjectMRU = projectMRU;
        m_PartnerProgramService = partnerProgramService;
        m_SOCMRU = socmru;
        m_MyProjectsWindowSettings = myProjectsWindowSettings;
        m_EditProjectWindowService = editProjectWindowService;

        // Sent once during construction, before any command is created.
        m_EventAggregator.SendMessage<MruProjectListChanged>();

        // Shared can-execute rule: commands tied to the project are enabled only while a project
        // is open. WPF re-evaluates it only when CanExecuteChanged is raised, which
        // EnableDisableCommands does after each state change.
        Func<object, bool> canExecForCurrentProject = _ => m_CurrentProjectService.IsCurrentProject;

        // The new, open and My Projects commands have no can-execute rule, so they stay available
        // whether or not a project is open.
        EditNewProject = new AsyncDelegateCommand(async _ => await ExecEditNewProject());

        EditExistingProject = new AsyncDelegateCommand(async _ => await ExecEditExistingProject());

        ShowOpenProjectDialog = new AsyncDelegateCommand(async _ => await ExecShowMyProjectsDialog());

        // Save, Save As and Close use the open-project rule, as do the four edit commands below.
        m_SaveProject = new DelegateCommand(_ => ExecSaveProject(), canExecForCurrentProject);
        m_SaveProjectAs = new DelegateCommand(_ => ExecSaveProjectAs(), canExecForCurrentProject);
        m_CloseProject = new DelegateCommand(_ => ExecCloseProject(), canExecForCurrentProject);

        m_EditCurrentProject = new ExclusiveCommand(_ => ExecEditCurrentProject(), canExecForCurrentProject);
        m_EditCurrentProjectOptions = new ExclusiveCommand(_ => ExecEditCurrentProjectOptions(), canExecForCurrentProject);
        // These fields are typed DelegateCommand, so AsyncDelegateCommand must derive from it for
        // the assignments to compile.
        m_EditComparisonKeys = new AsyncDelegateCommand(async _ => await ExecEditComparisonKeys(), canExecForCurrentProject);
        m_EditObjectMapping = new AsyncDelegateCommand(async _ => await ExecEditObjectMapping(), canExecForCurrentProject);
        m_WindowLauncher = new WindowLauncherService();
    }

    /// <summary>
    /// Chooses the first action in priority order. A case-insensitive "/switcher" in args[1] loads
    /// a product context from the file named in args[2]. Otherwise, an existing file path in
    /// args[1] is opened. Otherwise, the My Projects browser opens if that setting is on.
    /// Otherwise, the most recent MRU project opens if its file still exists. Otherwise, a
    /// new-project window opens. The method is async void, so nothing awaits it; every exception is
    /// caught here and reported.
    /// </summary>
    public async void StartUp(string[] args)
    {
        try
        {
            if (args.Length > 1 && args[1].ToLowerInvariant() == "/switcher")
            {
                var contextData = ProductContext.DeserializeFromFile(args[2]);
                await ShowProjectChooserBasedOnExternalContext(contextData);
                return;
            }

            if (args.Length > 1 && File.Exists(args[1]))
            {
                await Open(args[1]);
                return;
            }

            if (m_MyProjectsWindowSettings.ShowMyProjectsOnStartupSetting.Value)
            {
                await ExecShowMyProjectsDialog(); // switch straight to browser
                return;
            }

            var mruList = GetMruFileList();
            if (mruList.Length > 0 && File.Exists(mruList[0]))
            {
                await Open(mruList[0]); // open the most recently used project
                return;
            }

            await ExecEditNewProject(); // default
        }

        catch (Exception ex)
        {
            ExceptionReporting.Report(ex);
        }
    }

    /// <summary>
    /// Unlike the other paths that open a project, this one shows no save prompt before the
    /// switcher window.
    /// </summary>
    private async Task ShowProjectChooserBasedOnExternalContext(ProductContext contextData)
    {
        HandleEditProjectWindowResult(await m_EditProjectWindowService.ShowWindowForProductSwitcherContext(contextData));
        EnableDisableCommands();
    }

    /// <summary>
    /// Shared pattern for actions that replace the project: SaveIfDirty runs first, and if the user
    /// cancels or the save fails, the window is never shown. Commands are refreshed either way.
    /// </summary>
    public async Task Open(string filename)
    {
        if (SaveIfDirty())
        {
            HandleEditProjectWindowResult(await m_EditProjectWindowService.ShowWindowForOpeningDifferentProject(filename));
        }
        EnableDisableCommands();
    }

    private async Task ExecEditNewProject()
    {
        if (SaveIfDirty())
        {
            HandleEditProjectWindowResult(await m_EditProjectWindowService.ShowWindowForNewProject());
        }
        EnableDisableCommands();
    }

    private async Task ExecEditExistingProject()
    {
        if (SaveIfDirty())
        {
            // Same window as Open, but with no file name given.
            HandleEditProjectWindowResult(await m_EditProjectWindowService.ShowWindowForOpeningDifferentProject());
        }
        EnableDisableCommands();
    }

    private async Task ExecShowMyProjectsDialog()
    {
        if (SaveIfDirty())
        {
            HandleEditProjectWindowResult(await m_EditProjectWindowService.ShowMyProjectsDialog());
        }
        EnableDisableCommands();
    }

    private void ExecSaveProject()
    {
        if (m_CurrentProjectService.IsCurrentProject)
        {
            m_EditProjectWindowService.Save(m_CurrentProjectService.CurrentProject);
            m_EventAggregator.SendMessage<MainformProjectChanged>();
        }
        EnableDisableCommands();
    }

    private void ExecSaveProjectAs()
    {
        if (m_CurrentProjectService.IsCurrentProject)
        {
            m_EditProjectWindowService.SaveAs(m_CurrentProjectService.CurrentProject);
            m_EventAggregator.SendMessage<MainformProjectChanged>();
        }
        EnableDisableCommands();
    }

    /// <summary>
    /// Returns false and leaves the project open when the user cancels the save prompt or the save
    /// fails. Returns true when there is no project to close.
    /// </summary>
    public bool ExecCloseProject()
    {
        var success = true;
        if (m_CurrentProjectService.IsCurrentProject)
        {
            success = SaveIfDirty();
            if (success)
                m_CurrentProjectService.CloseProject();
        }
        EnableDisableCommands();
        return success;
    }

    /// <summary>
    /// The window may return a new project, comparison results, both or neither. The project update
    /// is applied before the results.
    /// </summary>
    private void HandleEditProjectWindowResult(EditProjectWindowResult result)
    {
        if (result.UpdatedProject != null)
            UpdateMainFormProject(result.UpdatedProject);
        if (result.UpdatedComparisonState != null)
            UpdateAfterComparisonResults(result.UpdatedComparisonState);
    }

    private void UpdateMainFormProject(IProject newProject)
    {
        m_CurrentProjectService.UpdateProject(newProject);
    }

    /// <summary>
    /// Marks the project as compared before loading the results, then records both sides' sources
    /// in the history lists. Each history helper checks the source type for each side separately.
    /// For example, a scripts folder compared with a live server adds one entry to the folder list
    /// and one to the server list.
    /// </summary>
    private void UpdateAfterComparisonResults(IComparisonState state)
    {
        if (state == null)
            return;

        var project = state.Project;

        project.SetCompared();

        m_CurrentProjectService.LoadProjectComparisonResults(state);
        AddScriptsFoldersToHistory(project.LeftDataSource, project.RightDataSource);
        AddLiveServersToHistory(project.LeftDataSource, project.RightDataSource);
        AddSnapshotsToHistory(project.LeftDataSource, project.RightDataSource);
        AddSOCRepoToHistory(project.LeftDataSource, project.RightDataSource);
        AddScaProjectToHistory(project.LeftDataSource, project.RightDataSource);

        EnableDisableCommands();
    }

    /// <summary>
    /// Gate used before replacing or closing the project; true means go ahead. With no project, or
    /// no unsaved changes, it returns true without asking. Yes returns the result of saving, No
    /// returns true without saving, and Cancel or closing the box returns false.
    /// </summary>
    private bool SaveIfDirty()
    {
        if (m_CurrentProjectService.IsCurrentProject && m_CurrentProjectService.CurrentProject.IsDirty)
        {
            switch (MessageBox.Show("Save project before closing?", "Unsaved changes in project", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning))
            {
                case MessageBoxResult.Yes: return m_EditProjectWindowService.Save(m_CurrentProjectService.CurrentProject);
                case MessageBoxResult.No: return true;
                default: return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Starts the partner program on the current project file. A dirty project gets a dialog
    /// prefilled with the save-as folder and the current file name without its extension.
    /// SaveAndContinue points the project at the chosen file and writes it, and any result other
    /// than Cancel goes on to launch. A clean project gets a plain confirmation window, and only a
    /// DialogResult of true launches.
    /// </summary>
    public void RunCompanionProgram(ISwitcherProgram switcherProgram)
    {
        if (m_CurrentProjectService.IsCurrentProject)
        {
            bool doLaunch;
            if (m_CurrentProjectService.CurrentProject.IsDirty)
            {
                var window = new LaunchPartnerProgramWindow();
                // The dialog service gets its own launcher instance; the field launcher is the one
                // that shows the window.
                var dialogService = new DialogService(new WindowLauncherService(), window);
                var viewModel = new LaunchPartnerProgramViewModel(
                    m_CurrentProjectService.CurrentProject.FileName,
                    m_OpenFolderDialogService,
                    dialogService,
                    m_ErrorService,
                    m_PartnerProgramService.Name)
                {
                    DestinationFolder = m_EditProjectWindowService.SaveAsDirectory(m_CurrentProjectService.CurrentProject),
                    FileName = Path.GetFileNameWithoutExtension(ProjectUtils.GetProjectFilename(m_CurrentProjectService.CurrentProject, m_ProjectSettingsService.ProjectDirectory).Name)
                };
                window.DataContext = viewModel;
                // The dialog is modal and parented to the main form's handle, so the view model's
                // Result is read only after the user closes it.
                m_WindowLauncher.ShowDialog(window, m_MainForm.DialogParent.Handle);

                if (viewModel.Result == SaveResult.SaveAndContinue)
                {
                    // new file name specified, so persist it!
                    m_CurrentProjectService.CurrentProject.FileName = viewModel.ProjectFile.FullName;
                    m_EditProjectWindowService.WriteProjectToFile(m_CurrentProjectService.CurrentProject);
                }
                doLaunch = viewModel.Result != SaveResult.Cancel;
            }
            else
            {
                var window = new LaunchPartnerProgramNoSaveWindow();
                var viewModel = new LaunchPartnerProgramNoSaveViewModel(new DialogService(new WindowLauncherService(), window), m_PartnerProgramService.Name);
                window.DataContext = viewModel;
                m_WindowLauncher.ShowDialog(window, m_MainForm.DialogParent.Handle);

                // DialogResult is a nullable bool, so a window closed without a result (null)
                // counts as no.
                doLaunch = window.DialogResult == true;
            }

            if (doLaunch)
            {
                // The file name is captured before the project is closed. Closing goes straight to
                // the current-project service, so no second save prompt appears.
                var mainProjectFileName = m_CurrentProjectService.CurrentProject.FileName;

                m_CurrentProjectService.CloseProject();
                Launch(switcherProgram.ExecutablePath, mainProjectFileName);
            }
        }
        EnableDisableCommands();
    }

    /// <summary>
    /// A snapshot of the recent project paths; StartUp treats index 0 as the most recent.
    /// </summary>
    public string[] GetMruFileList()
    {
        return m_ProjectMRU.GetMRUProjects().ToArray();
    }

    private void Launch(string partnerProgramExe, string projectFileName)
    {
        // Quoted so that a path containing spaces reaches the partner program as a single
        // argument.
        var quotedProjectFileName = "\"" + projectFileName + "\"";

        try
        {
            var processStartInfo = new ProcessStartInfo(partnerProgramExe, quotedProjectFileName) { WindowStyle = ProcessWindowStyle.Normal };
            Process.Start(processStartInfo);
        }
        catch
        {
            /* either part of our plugin is missing, or something weird went on. Either way, we don't want to crash the plugin...
            nothing we can do. */
        }
    }

    /// <summary>
    /// Each edit command opens the same window on a different tab: DataSource here, then Options,
    /// TablesAndViews and TableMapping below.
    /// </summary>
    private async Task ExecEditCurrentProject()
    {
        if (m_CurrentProjectService.IsCurrentProject)
        {
            HandleEditProjectWindowResult(await m_EditProjectWindowService.ShowWindowForEditingCurrentProject(
                m_CurrentProjectService.CurrentProject, ProjectConfigurationTab.DataSource));
        }
        EnableDisableCommands();
    }

    private async Task ExecEditCurrentProjectOptions()
    {
        if (m_CurrentProjectService.IsCurrentProject)
        {
            HandleEditProjectWindowResult(await m_EditProjectWindowService.ShowWindowForEditingCurrentProject(
                m_CurrentProjectService.CurrentProject, ProjectConfigurationTab.Options));
        }
    }

    private async Task ExecEditComparisonKeys()
    {
        if (m_CurrentProjectService.IsCurrentProject)
        {
            HandleEditProjectWindowResult(await m_EditProjectWindowService.ShowWindowForEditingCurrentProject(
                m_CurrentProjectService.CurrentProject, ProjectConfigurationTab.TablesAndViews));
        }
    }

    private async Task ExecEditObjectMapping()
    {
        if (m_CurrentProjectService.IsCurrentProject)
        {
            HandleEditProjectWindowResult(await m_EditProjectWindowService.ShowWindowForEditingCurrentProject(
                m_CurrentProjectService.CurrentProject, ProjectConfigurationTab.TableMapping));
        }
    }

    private void AddScriptsFoldersToHistory(IDataSource leftDataSource, IDataSource rightDataSource)
    {
        AddScriptsFoldersToHistory(leftDataSource);
        AddScriptsFoldersToHistory(rightDataSource);
    }

    private void AddScriptsFoldersToHistory(IDataSource dataSource)
    {
        // Only scripts-folder sources are recorded, by path; other types are skipped.
        if (dataSource is IScriptsFolderDataSource folderDataSource)
        {
            m_ScriptFolderMRU.AddRecentlyReadScriptsFolder(folderDataSource.Path);
        }
    }

    private void AddLiveServersToHistory(IDataSource leftDataSource, IDataSource rightDataSource)
    {
        AddLiveServersToHistory(leftDataSource);
        AddLiveServersToHistory(rightDataSource);
    }

    private void AddLiveServersToHistory(IDataSource dataSource)
    {
        // Only live database sources are recorded, by server name.
        if (dataSource is not DataSource liveDataSource)
            return;

        // Blocks on the async call so the history is updated before this returns.
        // GetAwaiter().GetResult() rethrows the task's own exception rather than an
        // AggregateException.
        m_LiveControllerFactory.AddRecentlyUsedServer(liveDataSource.ServerName)
            .GetAwaiter()
            .GetResult();
    }

    private void AddSnapshotsToHistory(IDataSource leftDataSource, IDataSource rightDataSource)
    {
        AddSnapshotsToHistory(leftDataSource);
        AddSnapshotsToHistory(rightDataSource);
    }

    private void AddSnapshotsToHistory(IDataSource dataSource)
    {
        // Only snapshot sources are recorded, by file name.
        if (dataSource is ZalriLio.DalbeBex.Engine.SnapshotSource snapshotDataSource)
        {
            m_SnapshotMRU.AddRecentlyReadSnapshot(snapshotDataSource.FileName);
        }
    }

    private void AddSOCRepoToHistory(IDataSource leftDataSource, IDataSource rightDataSource)
    {
        AddSOCRepoToHistory(leftDataSource);
        AddSOCRepoToHistory(rightDataSource);
    }

    private void AddSOCRepoToHistory(IDataSource dataSource)
    {
        // The as cast gives null for any other source type; only a non-null repo from CreateFrom
        // is added.
        var repo = SOCRepo.CreateFrom(dataSource as ZalriLio.DalbeBex.Engine.SourceControlDataSource);
        if (repo is not null)
        {
            m_SOCMRU.AddRecentlyUsedRepo(repo);
        }
    }

    private void AddScaProjectToHistory(IDataSource leftDataSource, IDataSource rightDataSource)
    {
        AddScaProjectToHistory(leftDataSource);
        AddScaProjectToHistory(rightDataSource);
    }

    private void AddScaProjectToHistory(IDataSource dataSource)
    {
        // Only SCA project sources are recorded, by project file path.
        if (dataSource is ZalriLio.DalbeBex.Engine.UIProject.UIProject.ScaDataSource scaProjectDataSource)
        {
            m_ScaProjectMRU.AddRecentlyUsedProject(scaProjectDataSource.ProjectFilePath);
        }
    }

    /// <summary>
    /// Raises CanExecuteChanged on the seven commands tied to the project so controls re-run the
    /// open-project rule. The three always-available commands are not included.
    /// </summary>
    private void EnableDisableCommands()
    {
        m_SaveProject.RaiseCanExecuteChanged();
        m_SaveProjectAs.RaiseCanExecuteChanged();
        m_CloseProject.RaiseCanExecuteChanged();
        m_EditCurrentProject.RaiseCanExecuteChanged();
        m_EditCurrentProjectOptions.RaiseCanExecuteChanged();
        m_EditComparisonKeys.RaiseCanExecuteChanged();
        m_EditObjectMapping.RaiseCanExecuteChanged();
    }
}
