/*
 * Backs the project configuration dialog by keeping one project in step with a data-source pair,
 * an options view model and two object-mapper view models. Instances come only from the async
 * CreateConnectionViewModel. It builds the object, loads data sources from the project when needed
 * and loads options, and only then subscribes to data-source, options and mapping change events.
 * Each of those events writes the change back into the shared project, then recomputes the window
 * title and whether the main button compares or just closes. Switching tabs pulls the project's
 * current state into the tab being shown.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Extensions;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Options;
using ZalriLio.Compare.CommonUI.Shared.ViewModels.Mappings;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Persistence;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.DataSources;
using ZalriLio.SqlServer.SharedGUI.Services.Mappings;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Options;
using SmartExceptionsUI;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
    public class ConnectionViewModel : INotifyPropertyChanged
    {
        private readonly Action m_CloseDialog;
        private readonly IDataMappingsService m_DataMappingsService;
        private readonly IDialogService m_DialogService;
        private readonly IMappingsService m_MappingsService;
        private readonly IProject m_Project;
        /// <summary>
        /// Runs the comparison and returns whether the dialog may close; ExecCompareNow calls it
        /// only when ShouldRunComparison is true.
        /// </summary>
        private readonly Func<bool> m_RunComparison;
        private readonly Action<IProject> m_Save;
        private readonly Action<IProject> m_SaveAs;
        private readonly ProjectConfigurationTabToIntConverter m_TabToIntConverter;
        /// <summary>
        /// Called on every Compare now / OK press, before any comparison runs, so the caller sees
        /// the edited project even when the dialog just closes.
        /// </summary>
        private readonly Action m_UpdateMainFormProject;
        /// <summary>
        /// Tab index as bound by the view; m_TabToIntConverter translates between it and
        /// ProjectConfigurationTab.
        /// </summary>
        private int m_SelectedTab;
        private bool m_ShouldRunComparison;
        private string m_Title;
        /// <summary>
        /// Starts as isNewProject and is cleared after the first Tables and Views visit, so only
        /// that first visit builds mapping input with the flag set.
        /// </summary>
        private bool m_FirstVisitToMappingsForProject;

        /// <summary>
        /// Private so that callers go through CreateConnectionViewModel, which does the project
        /// loading and event wiring this constructor leaves out.
        /// </summary>
        private ConnectionViewModel(
            [NotNull] PersistenceData persistenceData,
            ProjectConfigurationTab tab,
            [NotNull] Action<IProject> save,
            [NotNull] Action<IProject> saveAs,
            [NotNull] Action closeDialog,
            [NotNull] Action updateMainFormProject,
            bool isDifferentProject,
            [NotNull] Func<bool> runComparison,
            [NotNull] DataSourceViewModelFactory viewModelFactory,
            [NotNull] IOptionsService options,
            [NotNull] IMappingsService mappings,
            [NotNull] IDataMappingsService dataMappingsService,
            [NotNull] IMessageBoxPresenterService messageBoxPresenter,
            [NotNull] IDialogService dialogService,
            bool isNewProject)
        {
            m_Project = persistenceData.Project;
            m_Save = save;
            m_SaveAs = saveAs;
            m_CloseDialog = closeDialog;
            m_UpdateMainFormProject = updateMainFormProject;
            m_RunComparison = runComparison;
            m_MappingsService = mappings;
            m_DialogService = dialogService;
            m_DataMappingsService = dataMappingsService;
            IsDifferentProject = isDifferentProject;
            m_FirstVisitToMappingsForProject = isNewProject;

            ShowWindowViewModel = new ShowWindowViewModel(dialogService);
            OptionsViewModel = new OptionsViewModel(options);
            DataSources = new DataSourcePairViewModel(m_DialogService, viewModelFactory);
            // Save and SaveAs must exist before any property setter runs below, because
            // OnPropertyChanged raises their CanExecuteChanged; SelectedTab and Title are both set
            // later in this constructor.
            Save = new DelegateCommand(ExecSave, CanExecSave);
            SaveAs = new DelegateCommand(ExecSaveAs, CanExecSaveAs);
            // Enabled only while both active data sources are valid; the next line re-queries it
            // on every property change the pair reports, including IsValid.
            CompareNow = new DelegateCommand(ExecCompareNow, x => DataSources.IsValid);
            DataSources.PropertyChanged += delegate { CompareNow.RaiseCanExecuteChanged(); };
            OwnerObjectMapperViewModel = new OwnerObjectMapperViewModel(ShowWindowViewModel, m_MappingsService, messageBoxPresenter, persistenceData);
            // The direction is passed as a lambda so the mapper reads the project's current value
            // each time, not the value at construction.
            TableObjectMapperViewModel = new TableObjectMapperViewModel(ShowWindowViewModel, m_MappingsService, m_DataMappingsService, messageBoxPresenter, persistenceData, () => SynchronizationDirection);
            m_TabToIntConverter = new ProjectConfigurationTabToIntConverter();
            // m_SelectedTab starts at 0, so a tab converting to 0 makes the setter return early
            // and OnTabChanged does not run here; any other tab runs it at once, while the factory
            // has not yet loaded the data sources.
            SelectedTab = m_TabToIntConverter.GetSelectedTabFromEnum(tab);
            IsDataMappingsService = mappings.IsDataComparison;

            UpdateTitleFromProject();
        }

        public DelegateCommand Save { get; }
        public DelegateCommand SaveAs { get; }
        public DelegateCommand CompareNow { get; }
        public bool IsDifferentProject { get; }

        [NotNull]
        public string Title
        {
            get => m_Title;
            set
            {
                if (value == m_Title)
                    return;
                m_Title = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Stored on the project itself rather than in a field, so the value lives with the project
        /// and TableObjectMapperViewModel reads the same value through its lambda.
        /// </summary>
        public SynchronizationDirection SynchronizationDirection
        {
            get => m_Project.SynchronizationDirection;
            set
            {
                if (value == m_Project.SynchronizationDirection)
                    return;
                m_Project.SynchronizationDirection = value;
                OnPropertyChanged();
            }
        }

        public int SelectedTab
        {
            get => m_SelectedTab;
            set
            {
                if (value == m_SelectedTab)
                    return;
                m_SelectedTab = value;
                // OnTabChanged is async void, so only the part before its first await has run when
                // the notification below is raised.
                OnTabChanged(m_TabToIntConverter.GetTabEnumFromTabNumber(value));
                OnPropertyChanged();
            }
        }

        public ShowWindowViewModel ShowWindowViewModel { get; }
        public OptionsViewModel OptionsViewModel { get; }
        public OwnerObjectMapperViewModel OwnerObjectMapperViewModel { get; }
        public TableObjectMapperViewModel TableObjectMapperViewModel { get; }
        public DataSourcePairViewModel DataSources { get; }
        public bool IsDataMappingsService { get; }

        public bool ShouldRunComparison
        {
            get => m_ShouldRunComparison;
            set
            {
                // No equality check: every assignment raises both notifications, so the button
                // text is refreshed even when the value is unchanged.
                m_ShouldRunComparison = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(CompareNowButtonText));
            }
        }

        public string CompareNowButtonText => ShouldRunComparison ? "_Compare now" : "O_K";

        public event PropertyChangedEventHandler PropertyChanged;

        public static async Task<ConnectionViewModel> CreateConnectionViewModel(
            PersistenceData persistenceData,
            ProjectConfigurationTab tab,
            [NotNull] Action<IProject> save,
            [NotNull] Action<IProject> saveAs,
            [NotNull] Action closeDialog,
            [NotNull] Action updateMainFormProject,
            bool isDifferentProject,
            [NotNull] Func<bool> runComparison,
            [NotNull] DataSourceViewModelFactory viewModelFactory,
            [NotNull] IOptionsService options,
            [NotNull] IMappingsService mappings,
            [NotNull] IDataMappingsService dataMappings,
            [NotNull] IMessageBoxPresenterService messageBoxPresenter,
            [NotNull] IDialogService dialogService,
            bool isNewProject)
        {
            var cvm = new ConnectionViewModel(
                persistenceData, tab, save, saveAs, closeDialog, updateMainFormProject,
                isDifferentProject, runComparison, viewModelFactory, options, mappings, dataMappings, messageBoxPresenter, dialogService,
                isNewProject);

            //if they've never saved this file before then we don't want to populate the
            //viewmodel with anything from the project. Also, if it's not a new project then
            //the viewmodel we start with will be blank - assuming that we've saved the project
            //at some point.
            //This changed in 8.0, as we now want to respect "default" (i.e. project_temporary)
            //settings when we open a file.
            var shouldLoadFromProject = !persistenceData.Project.IsNewProject() ||
                                        persistenceData.Project.IsDirty;

            // Data sources come from the project when it was saved before or, if new, already
            // holds unsaved changes; a new and clean project keeps the pair's initial state.
            if (shouldLoadFromProject)
            {
                await cvm.DataSources.LoadFromProject(persistenceData.Project);
            }

            // Preferences feed the options when nothing was loaded from the project, and also
            // whenever IsSsmsTempProject is set; e.g. a saved ordinary project gives false and
            // takes its options from the project alone.
            var shouldUsePrefs = !shouldLoadFromProject || persistenceData.Project.IsSsmsTempProject;

            cvm.OptionsViewModel.LoadFromProject(
                persistenceData.Project, OptionsInput.FromProject(persistenceData.Project),
                shouldUsePrefs);

            // Subscribed only after loading, so the changes raised while LoadFromProject set types
            // and values do not write back into the project or recompute the title and button.
            cvm.DataSources.PropertyChanged += cvm.DataSourcesPropertyChanged;
            cvm.OptionsViewModel.OptionsChanged += cvm.OptionsChanged;
            cvm.m_MappingsService.MappingsChanged += cvm.MappingsChanged;

            return cvm;
        }

        /// <summary>
        /// Kept apart from creation; it completes once the pair's live database view models on both
        /// sides have finished initialising.
        /// </summary>
        public async Task Initialize()
        {
            await DataSources.Initialize();
        }

        public void SetSynchronizationDirection(SynchronizationDirection synchronizationDirection)
        {
            SynchronizationDirection = synchronizationDirection;
        }

        /// <summary>
        /// Re-queries Save and Save As before notifying listeners, so any property change on this
        /// view model updates their enabled state.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            Save.RaiseCanExecuteChanged();
            SaveAs.RaiseCanExecuteChanged();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void ExecCompareNow(object obj)
        {
            m_UpdateMainFormProject();
            // With ShouldRunComparison false the dialog closes at once; otherwise it runs the
            // comparison and closes only if that returns true, else it stays open.
            if (!ShouldRunComparison || m_RunComparison())
                m_CloseDialog();
        }

        /// <summary>
        /// The project is updated from the pair before the title and button are recomputed, so the
        /// dirty flag and NeedsRecomparison they read already reflect the edit.
        /// </summary>
        private void DataSourcesPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            Save.RaiseCanExecuteChanged();
            SaveAs.RaiseCanExecuteChanged();

            UpdateProjectFromDataSources();
            UpdateTitleFromProject();
            UpdateCompareNowButtonFromProject();
        }

        private void UpdateCompareNowButtonFromProject()
        {
            // E.g. RecomparisonNeeded or UiMappingsChanged shows the compare label; any other
            // NeedsRecomparison value shows OK.
            ShouldRunComparison = m_Project.NeedsRecomparison == NeedsRecomparison.RecomparisonNeeded || m_Project.NeedsRecomparison == NeedsRecomparison.UiMappingsChanged;
        }

        private void OptionsChanged(object sender, EventArgs eventArgs)
        {
            UpdateProjectFromOptions(m_Project);
            UpdateTitleFromProject();
            UpdateCompareNowButtonFromProject();
        }

        /// <summary>
        /// Same sequence as the other change handlers: write into the project, then recompute title
        /// and button from it.
        /// </summary>
        private void MappingsChanged(object sender, EventArgs eventArgs)
        {
            UpdateProjectFromMappings(m_Project);
            UpdateTitleFromProject();
            UpdateCompareNowButtonFromProject();
        }

        private void ExecSave(object obj)
        {
            m_Save(m_Project);
            // Recomputed after the callback so the title shows the file name and dirty flag as the
            // callback left them.
            UpdateTitleFromProject();
        }

        private bool CanExecSave(object arg)
        {
            // Needs valid data sources and something to save: a new project qualifies with valid
            // sources, an existing one only while dirty.
            return DataSources.IsValid && (m_Project.IsNewProject() || m_Project.IsDirty);
        }

        private void ExecSaveAs(object obj)
        {
            m_SaveAs(m_Project);
            UpdateTitleFromProject();
        }

        private void UpdateTitleFromProject()
        {
            // E.g. a dirty project whose FileName ends in Sample.scp gives "Sample.scp*"; a clean
            // new or SSMS temporary project gives "New project".
            var dirtFlag = m_Project.IsDirty ? "*" : "";
            var projectFile = m_Project.IsNewProject() || m_Project.IsSsmsTempProject
                                  ? "New project"
                                  : System.IO.Path.GetFileName(m_Project.FileName);

            Title = projectFile + dirtFlag;
        }

        private bool CanExecSaveAs(object arg)
        {
            // Unlike Save, this stays enabled for a clean, already-saved project as long as both
            // sources are valid.
            return DataSources.IsValid;
        }

        private void UpdateProjectFromDataSources()
        {
            // Writes the engine form of whichever left and right view models are active into
            // DataSource1 and DataSource2 of the underlying project.
            var project = m_Project.GetSCEProject();
            project.DataSource1 = DataSources.LeftDataSource.ToEngineDataSource();
            project.DataSource2 = DataSources.RightDataSource.ToEngineDataSource();
        }

        private void UpdateProjectFromOptions([NotNull] IProject project)
        {
            OptionsViewModel.UpdateProject(project);
        }

        private void UpdateProjectFromMappings([NotNull] IProject project)
        {
            // The service writes into the project first, then both mapper view models are reloaded
            // from it with the first-visit flag cleared, so each sees the other's edits.
            m_MappingsService.UpdateProject(project);
            TableObjectMapperViewModel.UpdateMappingInput(MappingsInput.MappingsInputFromProject(project, false));
            OwnerObjectMapperViewModel.UpdateMappingInput(MappingsInput.MappingsInputFromProject(project, false));
        }

        /// <summary>
        /// Exceptions in an async void method cannot be observed by its caller, the SelectedTab
        /// setter, so every failure here, including an unknown tab, is reported in the catch
        /// instead.
        /// </summary>
        private async void OnTabChanged(ProjectConfigurationTab newTab)
        {
            try
            {
                switch (newTab)
                {
                    case ProjectConfigurationTab.DataSource:
                    case ProjectConfigurationTab.Options:
                        //there used to be subtly different behaviour here holding non-mapping-related options in a temporaty 
                        //project rather than taking them straight in the UI. This is no longer the case (changed with schema
                        //version 103), so there's no need to distinguish between the behaviour for these two tabs
                        OptionsViewModel.UpdateFromOtherTabs(OptionsInput.FromProject(m_Project));
                        break;

                    case ProjectConfigurationTab.TablesAndViews:
                        await TableObjectMapperViewModel.PopulateFromInput(
                            MappingsInput.MappingsInputFromProject(
                                m_Project,
                                m_FirstVisitToMappingsForProject));
                        // Cleared only after population completes; if it throws, the catch runs
                        // and the flag stays set for the next visit.
                        m_FirstVisitToMappingsForProject = false;
                        break;

                    case ProjectConfigurationTab.OwnerMapping:
                        await OwnerObjectMapperViewModel.PopulateFromInput(MappingsInput.MappingsInputFromProject(m_Project, false));
                        break;
                    case ProjectConfigurationTab.TableMapping:
                        // Same view model as Tables and Views, but always built with the
                        // first-visit flag cleared.
                        await TableObjectMapperViewModel.PopulateFromInput(MappingsInput.MappingsInputFromProject(m_Project, false));
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(newTab), newTab, null);
                }
            }
            catch (Exception ex)
            {
                ExceptionReporting.Report(ex);
            }
        }
    }
}
