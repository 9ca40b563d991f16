/*
 * Drives the project connection dialog and the My Projects window for SQL Server comparisons, and
 * reports how each ended as an EditProjectWindowResult. Each public Show method prepares or loads
 * a project and then calls ShowEditProjectDialog. That method edits a clone, shows the connection
 * window modally, and picks the result from flags that its callbacks set. Save, SaveAs and
 * WriteProjectToFile handle persistence: Save falls back to SaveAs when there is no file name, and
 * every successful write adds the file to the recently used list. RunComparison calls the
 * comparison service with the open window as parent.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Interop;
using ZalriLio.Compare.CommonUI.Interfaces.ErrorService;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Extensions;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Options;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.DalbeBex.Engine.Facts;
using ZalriLio.DalbeBex.Engine.UIProject.UIProject;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Connection.View;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Message.View;
using ZalriLio.SqlServer.SharedGUI.Dialogs.MyProjects;
using ZalriLio.SqlServer.SharedGUI.Dialogs.MyProjects.View;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Persistence;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Forms.MainForm;
using ZalriLio.SqlServer.SharedGUI.Services.Mappings;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Message;
using ZalriLio.SqlServer.SharedGUI.ViewModels.MyProjects;
using ZalriLio.SqlServer.SharedGUI.HoneycombProjectContextMapping;
using Project = ZalriLio.DalbeBex.Engine.Project;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public class EditProjectWindowService : IProjectWindowService
    {
        private readonly IApplicationConfiguration m_ApplicationConfiguration;
        private readonly IComparisonService m_ComparisonService;
        private readonly DataSources.DataSourceViewModelFactory m_DataSourceViewModelFactory;
        private readonly IErrorService m_ErrorService;
        private readonly IFur m_Fur;
        private readonly ILogger m_Logger;
        private readonly IMainFormHandleService m_MainFormHandle;
        private readonly IMappingServiceFactory m_MappingsServiceFactory;
        private readonly MessageBoxPresenterService m_MessageBoxPresenter;
        private readonly IMyProjectsWindowSettings m_MyProjectsWindowSettings;
        /// <summary>
        /// One PersistenceData instance is reused by every dialog. ShowEditProjectDialog replaces
        /// its Project with a new clone each time, so it holds whichever clone was shown most
        /// recently.
        /// </summary>
        private readonly PersistenceData m_PersistenceData = new PersistenceData();
        private readonly IOpenFolderDialogService m_OpenFolderDialogService;
        private readonly IOptionsService m_OptionsService;
        private readonly MRU.IProjectFolderMRUListerService m_ProjectFolderMRUListerService;
        private readonly ProjectLister.IProjectListerService m_ProjectListerService;
        private readonly SqlServerProjectLoaderService m_ProjectLoaderService;
        private readonly MRU.IProjectMRUListerService m_ProjectMRU;
        private readonly IProjectSettingsService m_ProjectSettingsService;
        private readonly WindowLauncherService m_WindowLauncher;
        private readonly WindowSize.IWindowSizeService m_WindowSizeService;

        public EditProjectWindowService(
            IApplicationConfiguration applicationConfiguration,
            WindowLauncherService windowLauncher,
            IMappingServiceFactory mappingsServiceFactory,
            DataSources.DataSourceViewModelFactory dataSourceViewModelFactory,
            IOptionsService optionsService,
            MessageBoxPresenterService messageBoxPresenter,
            IMainFormHandleService mainFormHandle,
            ILoggingService loggingService,
            IProjectSettingsService projectSettingsService,
            MRU.IProjectMRUListerService projectMRU,
            IErrorService errorService,
            SqlServerProjectLoaderService projectLoaderService,
            IFur fur,
            IMyProjectsWindowSettings myProjectsWindowSettings,
            WindowSize.IWindowSizeService windowSizeService,
            ProjectLister.IProjectListerService projectListerService,
            IOpenFolderDialogService openFolderDialogService,
            MRU.IProjectFolderMRUListerService projectFolderMRUListerService,
            IComparisonService comparisonService)
        {
            m_Logger = loggingService.GetLogger("EditProjectWindowService");
            m_ApplicationConfiguration = applicationConfiguration;
            m_WindowLauncher = windowLauncher;
            m_MappingsServiceFactory = mappingsServiceFactory;
            m_DataSourceViewModelFactory = dataSourceViewModelFactory;
            m_OptionsService = optionsService;
            m_MessageBoxPresenter = messageBoxPresenter;
            m_MainFormHandle = mainFormHandle;
            m_ProjectSettingsService = projectSettingsService;
            m_ProjectMRU = projectMRU;
            m_ErrorService = errorService;
            m_ProjectLoaderService = projectLoaderService;
            m_Fur = fur;
            m_MyProjectsWindowSettings = myProjectsWindowSettings;
            m_WindowSizeService = windowSizeService;
            m_ProjectListerService = projectListerService;
            m_OpenFolderDialogService = openFolderDialogService;
            m_ProjectFolderMRUListerService = projectFolderMRUListerService;
            m_ComparisonService = comparisonService;
        }

        /// <summary>
        /// Show the dialog when editing an existing project that is open in SQL Compare
        /// </summary>
        public Task<EditProjectWindowResult> ShowWindowForEditingCurrentProject(IProject project, ProjectConfigurationTab tabToOpen = ProjectConfigurationTab.DataSource)
        {
            // The dialog is told isDifferentProject false and isNewProject false, and the task is
            // returned without awaiting. The lambdas discard Save's bool result because the view
            // model takes Action<IProject>.
            return ShowEditProjectDialog(
                tabToOpen,
                false,
                project,
                p => { Save(p); },
                p => { SaveAs(p); },
                false);
        }

        /// <summary>
        /// Show the dialog for creating a new project
        /// </summary>
        public async Task<EditProjectWindowResult> ShowWindowForNewProject()
        {
            // A blank engine Project is wrapped for the dialog, and the dialog edits a clone of
            // it.
            var project = new SqlServerProject(new Project());
            project.SetNotDirty(); // Do not propapogate changes back to this new project unless the connection screen is confirmed

            // This is the only caller that passes isNewProject as true.
            return await ShowEditProjectDialog(
                ProjectConfigurationTab.DataSource,
                true,
                project,
                p => { Save(p); },
                p => { SaveAs(p); },
                true);
        }

        /// <summary>
        /// Show the dialog for opening a different project
        /// </summary>
        public async Task<EditProjectWindowResult> ShowWindowForOpeningDifferentProject(IProject project)
        {
            var result = await ShowEditProjectDialog(
                ProjectConfigurationTab.DataSource,
                true,
                project,
                p => { Save(p); },
                p => { SaveAs(p); },
                false);
            // The file is added to the recently used list whatever the dialog outcome, including a
            // cancel.
            m_ProjectMRU.AddRecentlyUsedProject(project.FileName);
            return result;
        }

        /// <summary>
        /// Show the dialog for opening a different project
        /// </summary>
        public async Task<EditProjectWindowResult> ShowWindowForOpeningDifferentProject(string filename)
        {
            IProject project;

            try
            {
                // LoadProject falls back to the project directory when the name does not exist as
                // given.
                project = LoadProject(filename);
            }
            catch (Exception ex)
            {
                var message = "Error loading project: " + ex.Message;
                m_Logger.Error(message, ex);
                m_ErrorService.DisplayError(ex, message);
                // A load failure is logged and shown to the user, then reported as a cancellation,
                // so callers never see a separate error result.
                return EditProjectWindowResult.UserCancelled();
            }

            // FileName is set to the name exactly as passed in, even when LoadProject actually
            // read it from under the project directory. SetNotDirty then marks the freshly loaded
            // project as unchanged.
            project.FileName = filename;
            project.SetNotDirty();


            return await ShowWindowForOpeningDifferentProject(project);
        }

        /// <summary>
        /// Show the dialog for opening a different project
        /// </summary>
        public async Task<EditProjectWindowResult> ShowWindowForOpeningDifferentProject()
        {
            // The using block disposes the file dialog once it closes. Feature usage is reported
            // only when the user confirms a file with OK.
            using (var dialog = new System.Windows.Forms.OpenFileDialog
            {
                Title = "Open project",
                Filter = SQLApplication.ProjectFileFilter,
                InitialDirectory = m_ProjectSettingsService.ProjectDirectory
            })
            {
                if (dialog.ShowDialog(m_MainFormHandle.DialogParent) == System.Windows.Forms.DialogResult.OK)
                {
                    m_Fur.ReportFeatureUsage(FeatureEventType.ProjectOpenedFromOpenProjectDialog, new FurPayload());
                    return await ShowWindowForOpeningDifferentProject(dialog.FileName);
                }
            }
            // Reached when the open dialog is dismissed without OK.
            return EditProjectWindowResult.UserCancelled();
        }

        /// <summary>
        /// Show the dialog for creating a new project for a given Product Switcher context
        /// </summary>
        public async Task<EditProjectWindowResult> ShowWindowForProductSwitcherContext(Honeycomb.Switcher.Interface.ProductContext contextData)
        {
            var project = new Project();
            var prj = new SqlServerProject(project);

            // Only DataSource1 is filled from the product context. The other data source is left
            // as the blank Project has it.
            project.DataSource1 = ProductContextToProjectMapping.DataSourceFromProductContext(contextData);

            return await ShowEditProjectDialog(
                ProjectConfigurationTab.DataSource,
                true,
                prj,
                p1 => { Save(p1); },
                p2 => { SaveAs(p2); },
                false);
        }

        /// <summary>
        /// Shows the My Projects window modally and returns an already-completed task. Each
        /// callback below writes into the captured result variable, and the final answer is
        /// whatever was assigned last. If no callback ran, the result is a cancellation.
        /// </summary>
        public Task<EditProjectWindowResult> ShowMyProjectsDialog()
        {
            var openProjectWindow = new MyProjectsWindow(m_MyProjectsWindowSettings, m_WindowSizeService);

            EditProjectWindowResult result = null;
            var viewModel = new MyProjectsViewModel(
                m_ProjectListerService,
                m_OpenFolderDialogService,
                m_ProjectFolderMRUListerService,
                m_MyProjectsWindowSettings.ShowMyProjectsOnStartupSetting,
                m_MessageBoxPresenter,
                () => openProjectWindow.Close(),
                project =>
                {
                    // Runs the comparison directly, with the My Projects window as parent and
                    // isDifferentProject true. The returned bool says whether a comparison state
                    // came back.
                    var comparisonState = RunComparison(openProjectWindow, project, true);
                    if (comparisonState != null)
                    {
                        result = EditProjectWindowResult.ComparisonWasRun(comparisonState, project);
                        return true;
                    }

                    result = EditProjectWindowResult.UserCancelled();
                    return false;
                },
                async project =>
                {
                    // The nested dialog's result overwrites the captured one. The bool is true
                    // only when that dialog ran a comparison, so a ProjectWasUpdated outcome
                    // returns false here even though result still records it.
                    result = await ShowWindowForOpeningDifferentProject(project);
                    return result.UpdatedComparisonState != null;
                },
                async () =>
                {
                    // Same pattern for a new project: true only if the new-project dialog ended in
                    // a comparison.
                    result = await ShowWindowForNewProject();
                    return result.UpdatedComparisonState != null;
                },
                m_Fur);
            viewModel.Init();

            var bitmapSource = m_ApplicationConfiguration.SmallBlackProductImage.GetBitmapSource();
            openProjectWindow.BlackIcon = bitmapSource;

            openProjectWindow.DataContext = viewModel;
            // The window is shown against the main form's raw handle, with this view model as its
            // data context.
            m_WindowLauncher.ShowDialog(openProjectWindow, m_MainFormHandle.DialogParent.Handle);

            // A null result means no callback assigned one, so it is mapped to a cancellation.
            return Task.FromResult(result ?? EditProjectWindowResult.UserCancelled());
        }

        /// <summary>
        /// Returns false if the user cancels the SaveAs prompt or if writing the file fails.
        /// </summary>
        public bool Save(IProject project)
        {
            // With a null or empty FileName there is nowhere to write, so the user is asked for a
            // file through SaveAs.
            if (String.IsNullOrEmpty(project.FileName))
            {
                // Treat as saveas
                return SaveAs(project);
            }

            return WriteProjectToFile(project);
        }

        public bool SaveAs(IProject project)
        {
            IProject prj = project;

            // The dialog starts in the project's own folder if it has a file name, and in the
            // project settings directory otherwise. The suggested name comes from
            // GetProjectFilename.
            using (var dialog = new System.Windows.Forms.SaveFileDialog
            {
                Title = "Save project",
                Filter = SQLApplication.ProjectFileFilter,
                InitialDirectory = SaveAsDirectory(prj),
                FileName = project.GetProjectFilename(m_ProjectSettingsService.ProjectDirectory).Name
            })
            {
                // On cancel, project.FileName is left untouched and nothing is written.
                if (dialog.ShowDialog(m_MainFormHandle.DialogParent) != System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }
                // FileName is assigned before the write, so it keeps the chosen name even if
                // WriteProjectToFile then fails.
                project.FileName = dialog.FileName;
            }

            return WriteProjectToFile(project);
        }

        public bool WriteProjectToFile(IProject project)
        {
            // Persist the project to the file selected
            try
            {
                // Writes through the underlying engine project to the current FileName. Any
                // exception is logged, shown to the user and turned into false, leaving the dirty
                // flag and the recently used list unchanged.
                project.GetSCEProject().SaveToDisk(project.FileName);
            }
            catch (Exception ex)
            {
                var message = "Error saving project: " + ex.Message;
                m_Logger.Error(message, ex);
                m_ErrorService.DisplayError(ex, message);
                return false;
            }

            // Add it to the list of recently used projects here since it exists on disk
            // unlike the File -> New page
            m_ProjectMRU.AddRecentlyUsedProject(project.FileName);
            // The project is marked clean only after the write has succeeded.
            project.SetNotDirty();
            return true;
        }

        /// <summary>
        /// Returns the folder part of the project's file name, so "C:\Work\Sales" gives "C:\Work".
        /// A bare name with no folder gives an empty string from Path.GetDirectoryName. With no
        /// file name at all, the project settings directory is used.
        /// </summary>
        public string SaveAsDirectory(IProject prj)
        {
            if (!String.IsNullOrEmpty(prj.FileName))
            {
                // SqlAzure coverage implies that the file may not exist and that
                // we are faking this to be a file name. 
                return System.IO.Path.GetDirectoryName(prj.FileName);
            }
            return m_ProjectSettingsService.ProjectDirectory;
        }

        /// <summary>
        /// Edits a clone of the project in the connection window and picks the result from what its
        /// callbacks did while the window was open.
        /// </summary>
        private async Task<EditProjectWindowResult> ShowEditProjectDialog(
            ProjectConfigurationTab tab,
            bool isDifferentProject,
            IProject project,
            Action<IProject> save,
            Action<IProject> saveAs,
            bool isNewProject)
        {
            // Only for the Show Project Configuration, Open a Different Project and New Project
            IComparisonState comparisonState = null;
            // All edits go to the clone, so the caller's project is untouched if the user cancels.
            // Every non-cancel result carries the clone, not the original.
            var clone = project.Clone();
            var connectionWindow = new ConnectionWindow();
            var bitmapSource = m_ApplicationConfiguration.SmallBlackProductImage.GetBitmapSource();
            connectionWindow.BlackIcon = bitmapSource;
            var dialogService = new DialogService(m_WindowLauncher, connectionWindow);
            var mappingsService = m_MappingsServiceFactory.GetMappingsService();
            // If the mappings service does not also implement IDataMappingsService, a null data
            // mappings service is used instead.
            var dataMappingsService = mappingsService as IDataMappingsService ?? new Mappings.NullDataMappingsService();
            // Set by the view model's update callback, and read only after the dialog has closed.
            var wantToUpdateMainformProject = false;
            // Points the shared persistence data at this dialog's clone before the view model is
            // built from it.
            m_PersistenceData.Project = clone;
            var connectionViewModel = await ConnectionViewModel.CreateConnectionViewModel(
                m_PersistenceData,
                tab,
                save,
                saveAs,
                () => connectionWindow.Close(),
                () =>
                {
                    wantToUpdateMainformProject = true;
                },
                isDifferentProject,
                () => (comparisonState = RunComparison(connectionWindow, clone, isDifferentProject)) != null, m_DataSourceViewModelFactory,
                m_OptionsService,
                mappingsService,
                dataMappingsService,
                m_MessageBoxPresenter,
                dialogService,
                isNewProject);

            connectionWindow.DataContext = connectionViewModel;
            // Lets the WPF window receive keyboard input correctly when it is opened from a
            // Windows Forms host.
            ElementHost.EnableModelessKeyboardInterop(connectionWindow);

            // The view model is fully initialized before the window is shown.
            await connectionViewModel.Initialize();
            m_WindowLauncher.ShowDialog(connectionWindow, m_MainFormHandle.DialogParent.Handle);

            // A comparison takes priority over the update flag: if both callbacks fired, the
            // result is ComparisonWasRun.
            if (comparisonState != null)
            {
                return EditProjectWindowResult.ComparisonWasRun(comparisonState, clone);
            }

            if (wantToUpdateMainformProject)
            {
                return EditProjectWindowResult.ProjectWasUpdated(clone);
            }

            return EditProjectWindowResult.UserCancelled();
        }

        private IProject LoadProject(string fileName)
        {
            // A path that exists is loaded as given. Otherwise the name is joined to the project
            // directory, so "Sales" becomes ProjectDirectory\Sales. A rooted name that does not
            // exist stays unchanged, because Path.Combine keeps a rooted second argument.
            return !System.IO.File.Exists(fileName)
                ? m_ProjectLoaderService.LoadFromDisk(System.IO.Path.Combine(m_ProjectSettingsService.ProjectDirectory, fileName))
                : m_ProjectLoaderService.LoadFromDisk(fileName);
        }

        private IComparisonState RunComparison(Window parent, IProject project, bool isDifferentProject)
        {
            // WindowInteropHelper supplies the WPF window's native handle, which is wrapped so the
            // comparison service can parent its UI to the open dialog.
            var wih = new WindowInteropHelper(parent);
            var hwndParent = wih.Handle;
            return m_ComparisonService.RunPopulationAndComparison(new WindowHandleWrapper(hwndParent), project, true, isDifferentProject);
        }
    }
}
