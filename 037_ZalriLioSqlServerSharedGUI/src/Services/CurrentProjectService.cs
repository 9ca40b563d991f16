using System.Drawing;
using System.IO;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Events;
using ZalriLio.SqlServer.SharedGUI.Forms.MainForm;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;
using ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands;
using ZalriLio.SqlServer.SharedGUI.Utils;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;
using ICommand = System.Windows.Input.ICommand;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// Holds the project open in the main window and its last comparison. Opening, updating and
    /// closing the project send MainformProjectChanged; switching the direction sends
    /// SynchronizationDirectionChanged. The four current-project commands of the menus run the
    /// ICommands below and are enabled only while a project is open.
    /// </summary>
    internal class CurrentProjectService : ICurrentProjectService
    {
        private readonly IEventAggregator m_EventAggregator;
        private readonly ICommandService m_CommandService;
        private readonly IMainFormSettingsService m_MainFormSettingsService;
        private readonly DelegateCommand m_SwitchSynchronizationDirection;
        private readonly DelegateCommand m_RefreshComparison;
        private readonly DelegateCommand m_ShowSynchronizationWizard;

        public CurrentProjectService(IEventAggregator eventAggregator, ICommandService commandService,
            IMainFormSettingsService mainFormSettingsService)
        {
            m_EventAggregator = eventAggregator;
            m_CommandService = commandService;
            m_MainFormSettingsService = mainFormSettingsService;

            m_SwitchSynchronizationDirection = new DelegateCommand(_ => ExecSwitchSynchronizationDirection(), _ => IsCurrentProject);
            m_RefreshComparison = new DelegateCommand(_ => ExecRefreshComparison(), _ => IsCurrentProject);
            m_ShowSynchronizationWizard = new DelegateCommand(_ => ExecShowSynchronizationWizard(), _ => CanDeploy());
            ToggleFilterPanelVisibility = new DelegateCommand(_ => ExecToggleFilterPanelVisibility());

            m_CommandService[Command.CurrentProjectSwitchSynchronizationDirection].Executer += () => SwitchSynchronizationDirection.Execute(null);
            m_CommandService[Command.CurrentProjectRefreshComparison].Executer += () => RefreshComparison.Execute(null);
            m_CommandService[Command.CurrentProjectSynchronizationWizard].Executer += () => ShowSynchronizationWizard.Execute(null);
            m_CommandService[Command.CurrentProjectToggleFilterPanelVisibility].Executer += () => ToggleFilterPanelVisibility.Execute(null);
            EnableDisableCommands();
        }

        /// <summary>The project's own direction; None while no project is open.</summary>
        public SynchronizationDirection SynchronizationDirection => CurrentProject?.SynchronizationDirection ?? SynchronizationDirection.None;

        public IComparisonSource LeftComparisonSource => new ComparisonSource(CurrentProject?.LeftDataSource, DataSourceSide.Left, SynchronizationDirection);

        public IComparisonSource RightComparisonSource => new ComparisonSource(CurrentProject?.RightDataSource, DataSourceSide.Right, SynchronizationDirection);

        public Image GetArrowImage(ArrowImageSize imageSize) => ArrowImagesHelper.GetArrow(SynchronizationDirection, imageSize);

        public IComparisonState ComparisonState { get; private set; }

        public ICommand SwitchSynchronizationDirection => m_SwitchSynchronizationDirection;

        public ICommand RefreshComparison => m_RefreshComparison;

        public ICommand ShowSynchronizationWizard => m_ShowSynchronizationWizard;

        public ICommand ToggleFilterPanelVisibility { get; }

        public bool IsCurrentProject => CurrentProject != null;

        public IProject CurrentProject { get; private set; }

        public bool IncludeIdenticalRecords { get; set; }

        public bool IgnoreWhiteSpace { get; set; }

        public bool CaseSensitive { get; set; }

        /// <summary>The compared project becomes the current one.</summary>
        public void LoadProjectComparisonResults(IComparisonState comparisonState)
        {
            ComparisonState = comparisonState;
            SetProject(comparisonState.Project);
        }

        public void CloseProject()
        {
            ComparisonState = null;
            SetProject(null);
        }

        /// <summary>The results there were stay until new ones are loaded or the project closes.</summary>
        public void UpdateProject(IProject newProject)
        {
            SetProject(newProject);
        }

        /// <summary>
        /// There must be results to deploy, and the target (the right side when deploying forwards)
        /// must be one that can be written.
        /// </summary>
        public bool CanDeploy()
        {
            if (ComparisonState == null || !IsCurrentProject)
                return false;
            var target = SynchronizationDirection == SynchronizationDirection.LeftToRight
                ? CurrentProject.RightDataSource
                : CurrentProject.LeftDataSource;
            return target != null && target.IsWriteable;
        }

        private void SetProject(IProject project)
        {
            CurrentProject = project;
            EnableDisableCommands();
            m_EventAggregator.SendMessage<MainformProjectChanged>();
        }

        private void ExecSwitchSynchronizationDirection()
        {
            if (!IsCurrentProject)
                return;
            CurrentProject.SynchronizationDirection = CurrentProject.SynchronizationDirection.Swap();
            EnableDisableCommands();
            m_EventAggregator.SendMessage<SynchronizationDirectionChanged>();
        }

        /// <summary>
        /// Compares the project again through the product's comparison service; a cancelled run
        /// (null) keeps the results there were.
        /// </summary>
        private void ExecRefreshComparison()
        {
            if (!IsCurrentProject)
                return;
            var mainForm = ObjectFactory.Get<IMainFormHandleService>();
            var state = ObjectFactory.Get<IComparisonService>().RunPopulationAndComparison(new WindowHandleWrapper(mainForm.Handle), CurrentProject, false, false);
            if (state == null)
                return;
            state.Project.SetCompared();
            LoadProjectComparisonResults(state);
        }

        /// <summary>Shows the deployment wizard over the synchronization state of the current comparison.</summary>
        private void ExecShowSynchronizationWizard()
        {
            var syncState = new Model.Syncronization.SqlServerSynchronizationState((SqlServerComparisonState)ComparisonState, SynchronizationDirection);
            new Forms.SynchronizationWizard.SynchronizationWizardWindow { SyncState = syncState }.ShowDialog();
        }

        /// <summary>Shows or hides the filter pane, and remembers the choice.</summary>
        private void ExecToggleFilterPanelVisibility()
        {
            var mainForm = ObjectFactory.Get<IMainForm>();
            var show = !mainForm.FilterPanelVisible;
            if (show)
                mainForm.ShowFilterPanel();
            else
                mainForm.HideFilterPanel();
            m_MainFormSettingsService.FilterPanelVisible = show;
        }

        private void EnableDisableCommands()
        {
            m_SwitchSynchronizationDirection.RaiseCanExecuteChanged();
            m_RefreshComparison.RaiseCanExecuteChanged();
            m_ShowSynchronizationWizard.RaiseCanExecuteChanged();
            m_CommandService[Command.CurrentProjectSwitchSynchronizationDirection].Enabled = IsCurrentProject;
            m_CommandService[Command.CurrentProjectRefreshComparison].Enabled = IsCurrentProject;
            m_CommandService[Command.CurrentProjectSynchronizationWizard].Enabled = CanDeploy();
            m_CommandService[Command.CurrentProjectToggleFilterPanelVisibility].Enabled = true;
        }

        /// <summary>
        /// One side of the project as its header shows it: a scripts folder by its path, a
        /// snapshot by its file, anything else by server and database. Images are tinted for the
        /// side and the direction, as the project header colours them.
        /// </summary>
        private sealed class ComparisonSource : IComparisonSource
        {
            private readonly IDataSource m_DataSource;
            private readonly DataSourceSide m_Side;
            private readonly SynchronizationDirection m_Direction;

            public ComparisonSource(IDataSource dataSource, DataSourceSide side, SynchronizationDirection direction)
            {
                m_DataSource = dataSource;
                m_Side = side;
                m_Direction = direction;
            }

            public string Summary => string.IsNullOrEmpty(SummaryLineTwo) ? SummaryLineOne : SummaryLineOne + " " + SummaryLineTwo;

            public string SummaryLineOne
            {
                get
                {
                    switch (m_DataSource)
                    {
                        case null:
                            return "";
                        case FolderDataSource folder:
                            return folder.Path;
                        case SnapshotSource snapshot:
                            return snapshot.FileName;
                        default:
                            return m_DataSource.ServerName;
                    }
                }
            }

            public string SummaryLineTwo => m_DataSource is FolderDataSource || m_DataSource is SnapshotSource ? "" : m_DataSource?.DatabaseName ?? "";

            public string NameForFiles
            {
                get
                {
                    switch (m_DataSource)
                    {
                        case null:
                            return "";
                        case FolderDataSource folder:
                            return Path.GetFileName(folder.Path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                        case SnapshotSource snapshot:
                            return Path.GetFileNameWithoutExtension(snapshot.FileName);
                        default:
                            return m_DataSource.DatabaseName;
                    }
                }
            }

            public Image GetDataSourceImage(DataSourceImageSize imageSize, Color color)
            {
                return DataSourceImagesHelper.GetDataSourceImage(DataSourceAdaptorFactory.FromDataSource(m_DataSource).DataSourceType, imageSize, color);
            }

            public Image GetDataSourceImage(DataSourceImageSize imageSize)
            {
                return GetDataSourceImage(imageSize, ProjectHeaderColors.GetForeColor(m_Side, m_Direction));
            }

            public Image GetDataSourceTitleImage(DataSourceImageSize imageSize)
            {
                // No project: the grid's header shows no image.
                return m_DataSource == null ? null : DataSourceImagesHelper.GetDataSourceImage(DataSourceAdaptorFactory.FromDataSource(m_DataSource).DataSourceType, imageSize, Hue.White);
            }
        }
    }
}
