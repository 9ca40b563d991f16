/*
 * Drives the project picker: choosing a folder loads its projects asynchronously, a
 * space-separated filter narrows them, and commands compare, edit or create a project. The dialog
 * closes when the matching callback returns true. Setting ProjectFolder, from Init, the browse
 * command or a binding, starts a load. When the load finishes, a successful folder is added to the
 * recent list, the filter is reapplied and the first visible project is selected. A load whose
 * folder has changed meanwhile is discarded, so only the latest folder's results reach the lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine.Facts;
using ZalriLio.SqlServer.ConnectionControl.Models;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.MRU;
using ZalriLio.SqlServer.SharedGUI.Services.ProjectLister;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;
using SmartExceptionsUI;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.MyProjects
{
    public class MyProjectsViewModel : INotifyPropertyChanged
    {
        private readonly Action m_CloseDialog;
        private readonly Func<SqlServerProject, bool> m_CompareProject;
        private readonly Func<SqlServerProject, Task<bool>> m_EditProject;
        private readonly IFur m_Fur;
        private readonly IMessageBoxPresenterService m_MessageBoxPresenter;
        private readonly Func<Task<bool>> m_NewProject;
        private readonly IProjectFolderMRUListerService m_ProjectFolderMRU;
        private readonly IProjectListerService m_ProjectListerService;
        private readonly ISetting<bool> m_ShowOnStartupSetting;
        private MessageBoxViewModel m_ErrorDetails;
        /// <summary>
        /// The fetch that is running or last ran. IsPending reads its completion, and each new load
        /// overwrites it.
        /// </summary>
        private Task<List<IProjectDetailsViewModel>> m_FetchProjectsTask;
        private string m_FilterText;
        private string m_ProjectFolder;
        private List<string> m_RecentProjectFolders;
        private IProjectDetailsViewModel m_SelectedProject;

        public MyProjectsViewModel(IProjectListerService projectListerService,
                                    IOpenFolderDialogService openFolderDialogService,
                                    IProjectFolderMRUListerService projectFolderMRU,
                                    ISetting<bool> showOnStartupSetting,
                                    IMessageBoxPresenterService messageBoxPresenter,
                                    Action closeDialog, Func<SqlServerProject, bool> compareProject,
                                    Func<SqlServerProject, Task<bool>> editProject, Func<Task<bool>> newProject,
                                    IFur fur)
        {
            m_ProjectListerService = projectListerService;
            m_ProjectFolderMRU = projectFolderMRU;
            m_CloseDialog = closeDialog;
            m_CompareProject = compareProject;
            m_EditProject = editProject;
            m_NewProject = newProject;
            m_Fur = fur;
            m_MessageBoxPresenter = messageBoxPresenter;
            BrowseForProjectFolder = new DelegateCommand(
                x => { ExecBrowseForProject(openFolderDialogService); });
            m_ShowOnStartupSetting = showOnStartupSetting;
            // SelectedProjectResult is null for invalid entries: they cast to
            // ProjectDetailsViewModel, but their constructor leaves Underlying unset. Such entries
            // therefore disable both Compare and Edit.
            CompareNow = new DelegateCommand(x => { ExecCompareNow(); }, x => SelectedProjectResult != null);
            EditProject = new AsyncDelegateCommand(x => ExecEditProject(), x => SelectedProjectResult != null);
            NewProject = new AsyncDelegateCommand(x => ExecNewProject());
        }

        public MessageBoxViewModel ErrorDetails
        {
            get => m_ErrorDetails;
            set
            {
                if (value == m_ErrorDetails)
                    return;
                m_ErrorDetails = value;
                OnPropertyChanged();
            }
        }

        public string FilterText
        {
            get => m_FilterText;
            set
            {
                if (value == m_FilterText)
                    return;
                // The list is filtered before the property notification is raised.
                m_FilterText = value;
                ApplyFilter();
                OnPropertyChanged();
            }
        }

        public ObservableCollection<IProjectDetailsViewModel> FilteredProjects { get; } = new ObservableCollection<IProjectDetailsViewModel>();

        public List<string> RecentProjectFolders
        {
            get => m_RecentProjectFolders;
            set
            {
                if (m_RecentProjectFolders == value)
                    return;
                m_RecentProjectFolders = value;
                OnPropertyChanged();
            }
        }

        public IProjectDetailsViewModel SelectedProject
        {
            get => m_SelectedProject;
            set
            {
                if (m_SelectedProject == value)
                    return;
                m_SelectedProject = value;
                OnPropertyChanged();
                // Both commands' CanExecute depends on the selection, so they must be re-queried
                // on every change.
                EditProject.RaiseCanExecuteChanged();
                CompareNow.RaiseCanExecuteChanged();
            }
        }

        public bool ShowOnStartup
        {
            get => m_ShowOnStartupSetting.Value;
            set => m_ShowOnStartupSetting.Value = value;
        }

        /// <summary>
        /// Empty while an error other than NoDatabases is set, or while any project is visible.
        /// Otherwise it tells apart an empty folder from a filter that hides every project; with 5
        /// projects all hidden, it reads "No projects to display (5 filtered out)".
        /// </summary>
        public string NoProjectsToDisplayMessage
        {
            get
            {
                if (ErrorDetails != null && ErrorDetails.ErrorType != ErrorType.NoDatabases)
                {
                    return "";
                }
                if (FilteredProjects != null && FilteredProjects.Any())
                {
                    return "";
                }
                return UnfilteredProjects == null || !UnfilteredProjects.Any()
                    ? "No projects to display"
                    : $"No projects to display ({UnfilteredProjects.Count} filtered out)";
            }
        }

        /// <summary>
        /// This is not notified by itself. GetProjectList raises the change when a fetch starts and
        /// again when it ends.
        /// </summary>
        public bool IsPending => m_FetchProjectsTask != null && !m_FetchProjectsTask.IsCompleted;

        public string ProjectFolder
        {
            get => m_ProjectFolder;
            set
            {
                // A null value is ignored so the current folder stays. Setting the same folder
                // again does not reload.
                if (value == null)
                    return;
                if (value == m_ProjectFolder)
                    return;
                m_ProjectFolder = value;
                OnPropertyChanged();
                // GetProjectList is async void, so this setter returns before the projects arrive.
                GetProjectList();
            }
        }

        private List<IProjectDetailsViewModel> UnfilteredProjects { get; set; }

        public ICommand BrowseForProjectFolder { get; }

        public DelegateCommand CompareNow { get; }

        public DelegateCommand EditProject { get; }

        public ICommand NewProject { get; }

        private SqlServerProject SelectedProjectResult => (SelectedProject as ProjectDetailsViewModel)?.Underlying;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Seeds the folder from the first recent entry, which starts a load. With no recent
        /// folders it stays null and nothing loads.
        /// </summary>
        public void Init()
        {
            RecentProjectFolders = m_ProjectFolderMRU.GetMRUProjectFolders().ToList();
            ProjectFolder = RecentProjectFolders.FirstOrDefault();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A valid project matches when any of its four displayed texts contains the term.
        /// </summary>
        private static bool Matches(ProjectDetailsViewModel vm, string searchTerm)
        {
            return Matches(vm.LeftDataSource, searchTerm)
                   || Matches(vm.RightDataSource, searchTerm)
                   || Matches(vm.FileName, searchTerm)
                   || Matches(vm.DateModifiedString, searchTerm);
        }

        private static bool Matches(DataSourceDetails dataSourceDetails, string searchTerm)
        {
            return Matches(dataSourceDetails.SummaryLineOne, searchTerm)
                   || Matches(dataSourceDetails.SummaryLineTwo, searchTerm);
        }

        /// <summary>
        /// A culture-aware, case-insensitive substring test. An empty term matches any string, and
        /// a null str throws.
        /// </summary>
        private static bool Matches(string str, string searchTerm)
        {
            return str.Contains(searchTerm, StringComparison.CurrentCultureIgnoreCase);
        }

        private void ExecBrowseForProject(IOpenFolderDialogService openFolderDialogService)
        {
            // A null return, such as from a cancelled dialog, leaves the folder unchanged.
            var folder = openFolderDialogService.AskForFolder(ProjectFolder, "Open projects folder");
            if (folder == null) return;
            ProjectFolder = folder;
        }

        private void ExecCompareNow()
        {
            // Usage is reported before the callback runs, whatever its outcome.
            m_Fur.ReportFeatureUsage(FeatureEventType.ProjectComparedFromMyProjectDialog, new FurPayload());
            if (m_CompareProject(SelectedProjectResult))
            {
                m_CloseDialog();
            }
        }

        private async Task ExecEditProject()
        {
            m_Fur.ReportFeatureUsage(FeatureEventType.ProjectEditedFromMyProjectDialog, new FurPayload());
            if (await m_EditProject(SelectedProjectResult))
            {
                m_CloseDialog();
            }
        }

        private async Task ExecNewProject()
        {
            if (await m_NewProject())
            {
                m_CloseDialog();
            }
        }

        private void ApplyFilter()
        {
            // The filter is split on single spaces, and every term must match, though each may
            // match a different field. For example, "prod orders" keeps a project whose data
            // source mentions prod and whose file name contains orders. Repeated spaces give empty
            // terms, which match everything. A null filter gives no terms and keeps all projects.
            var splitFilter = FilterText?.Split(' ');
            if (splitFilter == null)
            {
                splitFilter = new string[] { };
            }

            IEnumerable<IProjectDetailsViewModel> newFilteredList = UnfilteredProjects ?? Enumerable.Empty<IProjectDetailsViewModel>();

            foreach (var filterText in splitFilter)
            {
                // Each Where is lazy and captures the loop variable. Since C# 5 a foreach variable
                // is fresh on each pass, so each clause keeps its own term.
                newFilteredList = newFilteredList.Where(x => Matches(x, filterText));
            }

            // The chained query is run here. The message notification comes after because the
            // message reads FilteredProjects.
            FilteredProjects.ReplaceWith(newFilteredList);

            OnPropertyChanged(nameof(NoProjectsToDisplayMessage));
        }

        /// <summary>
        /// The invalid case must stay first because InvalidProjectDetailsViewModel derives from
        /// ProjectDetailsViewModel. Otherwise invalid entries would reach the full matcher, whose
        /// data-source fields their constructor does not set. Other implementations never match.
        /// </summary>
        private bool Matches(IProjectDetailsViewModel dataSourceDetails, string searchTerm)
        {
            switch (dataSourceDetails)
            {
                case InvalidProjectDetailsViewModel invalidProject:
                    return Matches(invalidProject.FileName, searchTerm);
                case ProjectDetailsViewModel vm:
                    return Matches(vm, searchTerm);
            }
            return false;
        }

        /// <summary>
        /// Every exception is caught and reported here because an exception escaping an async void
        /// method cannot be observed by a caller.
        /// </summary>
        private async void GetProjectList()
        {
            try
            {
                var projectList = new List<IProjectDetailsViewModel>();

                // A snapshot taken before the await. It is compared with ProjectFolder afterwards
                // to tell whether a newer folder was chosen meanwhile.
                var projectFolderCopy = ProjectFolder;
                try
                {
                    if (projectFolderCopy == null)
                    {
                        // A null folder is routed to the inner catch so that it appears as error
                        // details.
                        throw new Exception("null ProjectFolder set");
                    }

                    m_FetchProjectsTask = m_ProjectListerService.GetProjectList(projectFolderCopy);
                    OnPropertyChanged(nameof(IsPending));
                    // The previous error is cleared before waiting, so it does not stay shown
                    // during the new load.
                    ErrorDetails = m_MessageBoxPresenter.NoError;

                    projectList = await m_FetchProjectsTask;

                    // Only folders that listed without error are added to the recent list.
                    m_ProjectFolderMRU.AddRecentlyUsedProjectFolder(projectFolderCopy);
                }
                catch (Exception e)
                {
                    // A failure for a folder the user has already left is dropped without showing
                    // its error.
                    if (projectFolderCopy != ProjectFolder)
                        return;
                    ErrorDetails = m_MessageBoxPresenter.GetErrorDetails(e);
                }

                // After a failure projectList is still empty, so the list clears while the error
                // shows. A stale success is also dropped here, and m_FetchProjectsTask then
                // belongs to the newer load, so IsPending stays correct.
                if (projectFolderCopy != ProjectFolder)
                    return;
                UnfilteredProjects = projectList;
                ApplyFilter();
                SelectedProject = FilteredProjects.FirstOrDefault();
                OnPropertyChanged(nameof(IsPending));
                // The recent list is read again because AddRecentlyUsedProjectFolder may have
                // changed it.
                RecentProjectFolders = m_ProjectFolderMRU.GetMRUProjectFolders().ToList();
            }
            catch (Exception exception)
            {
                ExceptionReporting.Report(exception);
            }
        }
    }
}
