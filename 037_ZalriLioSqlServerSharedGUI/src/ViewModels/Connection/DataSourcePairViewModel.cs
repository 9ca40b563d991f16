/*
 * Holds the two sides of a comparison, each as a fixed set of per-type data-source view models of
 * which one is active, chosen by LeftDataSourceType or RightDataSourceType. The active view model
 * is resolved on every read of LeftDataSource or RightDataSource, so a type change switches what
 * bindings see without creating objects. Child property changes are forwarded as an IsValid
 * notification, which the owning connection view model uses to refresh commands and write the
 * sources back into the project. Copy and switch commands move settings between same-type view
 * models by copying content, never by exchanging instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Extensions;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.DataSources;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.UIProject;
using SmartExceptionsUI;
using JetBrains.Annotations;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;
using CurrentProjectService = ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
    public class DataSourcePairViewModel : INotifyPropertyChanged
    {
        private readonly IDialogService m_DialogService;
        private readonly BackupDataSourceViewModel m_LeftBackupDataSource;
        private readonly LiveDataSourceViewModel m_LeftLiveDataSource;
        private readonly ScaDataSourceViewModel m_LeftScaDataSource;
        private readonly ScriptsFolderDataSourceViewModel m_LeftScriptsFolderDataSource;
        private readonly SnapshotDataSourceViewModel m_LeftSnapshotDataSource;
        private readonly SourceControlDataSourceViewModel m_LeftSourceControlDataSource;
        private readonly UnspecifiedDataSourceViewModel m_LeftUnspecifiedDataSource;
        private readonly BackupDataSourceViewModel m_RightBackupDataSource;
        private readonly LiveDataSourceViewModel m_RightLiveDataSource;
        private readonly ScaDataSourceViewModel m_RightScaDataSource;
        private readonly ScriptsFolderDataSourceViewModel m_RightScriptsFolderDataSource;
        private readonly SnapshotDataSourceViewModel m_RightSnapshotDataSource;
        private readonly SourceControlDataSourceViewModel m_RightSourceControlDataSource;
        private readonly UnspecifiedDataSourceViewModel m_RightUnspecifiedDataSource;
        /// <summary>
        /// Kept so ExecSwitch can create the temporary view models its swaps go through.
        /// </summary>
        private readonly DataSourceViewModelFactory m_ViewModelFactory;
        /// <summary>
        /// Selects which of the seven left view models LeftDataSource returns; the right field does
        /// the same for the right side.
        /// </summary>
        private DataSourceType m_LeftDataSourceType;
        private DataSourceType m_RightDataSourceType;


        public DataSourcePairViewModel([NotNull] IDialogService dialogService, [NotNull] DataSourceViewModelFactory viewModelFactory)
        {
            m_DialogService = dialogService;
            m_ViewModelFactory = viewModelFactory;

            //left
            m_LeftUnspecifiedDataSource = viewModelFactory.Unspecified(dt =>
            {
                // The unspecified view model reports the type the user picks through this
                // callback, which switches the left side to that type's view model.
                LeftDataSourceType = dt;
            },CurrentProjectService.DataSourceSide.Left);
            // Only the live and unspecified view models are told their side; the others are
            // created the same way for both sides.
            m_LeftLiveDataSource = viewModelFactory.Live(dialogService, CurrentProjectService.DataSourceSide.Left);
            m_LeftBackupDataSource = viewModelFactory.Backup(dialogService);
            m_LeftSnapshotDataSource = viewModelFactory.Snapshot();
            m_LeftScriptsFolderDataSource = viewModelFactory.ScriptsFolder();
            m_LeftSourceControlDataSource = viewModelFactory.SourceControl();
            m_LeftScaDataSource = viewModelFactory.ScaProject();

            // The unspecified view models are not subscribed, so their changes never raise IsValid
            // here.
            m_LeftLiveDataSource.PropertyChanged += ChildPropertyChanged;
            m_LeftBackupDataSource.PropertyChanged += ChildPropertyChanged;
            m_LeftSnapshotDataSource.PropertyChanged += ChildPropertyChanged;
            m_LeftScriptsFolderDataSource.PropertyChanged += ChildPropertyChanged;
            m_LeftSourceControlDataSource.PropertyChanged += ChildPropertyChanged;
            m_LeftScaDataSource.PropertyChanged += ChildPropertyChanged;

            m_RightUnspecifiedDataSource = viewModelFactory.Unspecified(dt =>
            {
                RightDataSourceType = dt;
            }, CurrentProjectService.DataSourceSide.Right);
            m_RightLiveDataSource = viewModelFactory.Live(dialogService, CurrentProjectService.DataSourceSide.Right);
            m_RightBackupDataSource = viewModelFactory.Backup(dialogService);
            m_RightSnapshotDataSource = viewModelFactory.Snapshot();
            m_RightScriptsFolderDataSource = viewModelFactory.ScriptsFolder();
            m_RightSourceControlDataSource = viewModelFactory.SourceControl();
            m_RightScaDataSource = viewModelFactory.ScaProject();

            m_RightLiveDataSource.PropertyChanged += ChildPropertyChanged;
            m_RightBackupDataSource.PropertyChanged += ChildPropertyChanged;
            m_RightSnapshotDataSource.PropertyChanged += ChildPropertyChanged;
            m_RightScriptsFolderDataSource.PropertyChanged += ChildPropertyChanged;
            m_RightSourceControlDataSource.PropertyChanged += ChildPropertyChanged;
            m_RightScaDataSource.PropertyChanged += ChildPropertyChanged;

            // Each live view model gets a reference to the opposite side's live view model.
            m_LeftLiveDataSource.Other = m_RightLiveDataSource;
            m_RightLiveDataSource.Other = m_LeftLiveDataSource;

            // Taken from the left unspecified view model and offered for both sides.
            SupportedDatatypes = m_LeftUnspecifiedDataSource.SupportedDatatypes;

            CopyLeft = new DelegateCommand(ExecCopyLeft, CanExecCopyLeft);
            Switch = new DelegateCommand(ExecSwitch, CanExecSwitch);
            CopyRight = new DelegateCommand(ExecCopyRight, CanExecCopyRight);
        }

        public DelegateCommand CopyLeft { get; }
        public DelegateCommand Switch { get; }
        public DelegateCommand CopyRight { get; }

        public DataSourceType LeftDataSourceType
        {
            get => m_LeftDataSourceType;
            set
            {
                if (value == m_LeftDataSourceType) return;
                m_LeftDataSourceType = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(LeftDataSource));
                OnPropertyChanged(nameof(IsValid));
                // All three commands depend on both side types, so a change on either side
                // re-queries each of them.
                CopyLeft.RaiseCanExecuteChanged();
                Switch.RaiseCanExecuteChanged();
                CopyRight.RaiseCanExecuteChanged();
            }
        }

        public DataSourceType RightDataSourceType
        {
            get => m_RightDataSourceType;
            set
            {
                if (value == m_RightDataSourceType) return;
                m_RightDataSourceType = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(RightDataSource));
                OnPropertyChanged(nameof(IsValid));
                CopyLeft.RaiseCanExecuteChanged();
                Switch.RaiseCanExecuteChanged();
                CopyRight.RaiseCanExecuteChanged();
            }
        }

        public DataSourceViewModel LeftDataSource
        {
            get
            {
                // Resolved on every read, e.g. Backup returns m_LeftBackupDataSource; a value
                // outside the seven cases throws ArgumentOutOfRangeException.
                switch (LeftDataSourceType)
                {
                    case DataSourceType.Unspecified:      return m_LeftUnspecifiedDataSource;
                    case DataSourceType.Database:         return m_LeftLiveDataSource;
                    case DataSourceType.Backup:           return m_LeftBackupDataSource;
                    case DataSourceType.Snapshot:         return m_LeftSnapshotDataSource;
                    case DataSourceType.SourceControl:    return m_LeftSourceControlDataSource;
                    case DataSourceType.ScriptsFolder:    return m_LeftScriptsFolderDataSource;
                    case DataSourceType.ScaProject:       return m_LeftScaDataSource;
                    default: throw new ArgumentOutOfRangeException();
                }
            }
        }

        public DataSourceViewModel RightDataSource
        {
            get
            {
                switch (RightDataSourceType)
                {
                    case DataSourceType.Unspecified:      return m_RightUnspecifiedDataSource;
                    case DataSourceType.Database:         return m_RightLiveDataSource;
                    case DataSourceType.Backup:           return m_RightBackupDataSource;
                    case DataSourceType.Snapshot:         return m_RightSnapshotDataSource;
                    case DataSourceType.SourceControl:    return m_RightSourceControlDataSource;
                    case DataSourceType.ScriptsFolder:    return m_RightScriptsFolderDataSource;
                    case DataSourceType.ScaProject:       return m_RightScaDataSource;
                    default: throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Re-evaluated on each read against whichever view models are active at that moment.
        /// </summary>
        public bool IsValid => LeftDataSource.IsValid() && RightDataSource.IsValid();

        public IEnumerable<DataSourceType> SupportedDatatypes { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        public async Task Initialize()
        {
            // Both live initialisations are started without awaiting, the other initialisations
            // run meanwhile, and the method completes once both live tasks have.
            var left = m_LeftLiveDataSource.Initialize();
            var right = m_RightLiveDataSource.Initialize();
            m_LeftSnapshotDataSource.Initialise();
            m_RightSnapshotDataSource.Initialise();
            m_LeftSourceControlDataSource.Initialize();
            m_RightSourceControlDataSource.Initialize();
            m_LeftScriptsFolderDataSource.Initialise();
            m_RightScriptsFolderDataSource.Initialise();
            m_LeftScaDataSource.Initialize();
            m_RightScaDataSource.Initialize();

            await left;
            await right;
        }

        public async Task LoadFromProject(IProject iproject)
        {
            var project = iproject.GetSCEProject();
            // GetDataSourceType throws NotSupportedException when a project source maps to
            // Unspecified, so in that case nothing is populated; the left type may already be set
            // if only the right side fails.
            LeftDataSourceType = GetDataSourceType(project.DataSource1);
            RightDataSourceType = GetDataSourceType(project.DataSource2);

            var translator = new DataSourceToViewModelTranslator();
            // The translator gets the project source and every typed view model of a side; both
            // sides are started before either is awaited.
            var left = translator.PopulateRelevantViewModel
            (
                project.DataSource1,
                m_LeftLiveDataSource,
                m_LeftBackupDataSource,
                m_LeftSnapshotDataSource,
                m_LeftScriptsFolderDataSource,
                m_LeftSourceControlDataSource,
                m_LeftScaDataSource
            );
            var right = translator.PopulateRelevantViewModel
            (
                project.DataSource2,
                m_RightLiveDataSource,
                m_RightBackupDataSource,
                m_RightSnapshotDataSource,
                m_RightScriptsFolderDataSource,
                m_RightSourceControlDataSource,
                m_RightScaDataSource
            );

            await left;
            await right;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            try
            {
                // Handler exceptions are caught and reported so a failing subscriber cannot abort
                // the setter that raised the notification, for instance before it re-queries the
                // commands.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            catch (Exception ex)
            {
                ExceptionReporting.Report(ex);
            }
        }

        private DataSourceType GetDataSourceType(IDataSource dataSource)
        {
            // Unspecified is treated as unsupported and throws, naming the runtime type of the
            // data source.
            var type = DataSourceAdaptorFactory.FromDataSource(dataSource).DataSourceType;
            if (type == DataSourceType.Unspecified)
                throw new NotSupportedException($"Unknown project datasource type: {dataSource.GetType().FullName}");
            return type;
        }

        private void ExecCopyLeft(object obj)
        {
            // Repeats the CanExecCopyLeft check, so executing directly with an Unspecified right
            // side does nothing.
            if (RightDataSourceType.Equals(DataSourceType.Unspecified))
                return;

            // The type is set first so LeftDataSource resolves to the matching view model; e.g.
            // right Backup, left Database copies m_RightBackupDataSource into
            // m_LeftBackupDataSource, and the left live view model keeps its own settings.
            LeftDataSourceType = RightDataSourceType;
            RightDataSource.CopyTo(LeftDataSource);
        }

        private bool CanExecCopyLeft(object arg)
        {
            return RightDataSourceType != DataSourceType.Unspecified;
        }

        private void ExecSwitch(object obj)
        {
            // Contents are exchanged rather than instances because the fields are readonly and
            // carry the event subscriptions and Other links; the live temporary is created for the
            // Temp side.
            Swap(m_LeftLiveDataSource, m_RightLiveDataSource,
                m_ViewModelFactory.Live(m_DialogService, CurrentProjectService.DataSourceSide.Temp, null));

            Swap(m_LeftBackupDataSource, m_RightBackupDataSource,
                m_ViewModelFactory.Backup(m_DialogService));

            Swap(m_LeftScriptsFolderDataSource, m_RightScriptsFolderDataSource,
                m_ViewModelFactory.ScriptsFolder());

            Swap(m_LeftSnapshotDataSource, m_RightSnapshotDataSource,
                m_ViewModelFactory.Snapshot());

            Swap(m_LeftSourceControlDataSource, m_RightSourceControlDataSource,
                m_ViewModelFactory.SourceControl());
            Swap(m_LeftScaDataSource, m_RightScaDataSource, m_ViewModelFactory.ScaProject());

            // Types are swapped after contents; if both sides already share a type, the setters
            // return early and raise nothing.
            var copy = LeftDataSourceType;
            LeftDataSourceType = RightDataSourceType;
            RightDataSourceType = copy;

            // An empty property name signals that all properties may have changed, so bindings
            // re-read the swapped contents even when the active instance is unchanged.
            LeftDataSource.OnPropertyChanged("");
            RightDataSource.OnPropertyChanged("");
        }

        private void Swap<T>(T left, T right, T temp)
            where T : DataSourceViewModel
        {
            // Order matters: copying right into left before saving left to temp would lose the
            // left values.
            left.CopyTo(temp);
            right.CopyTo(left);
            temp.CopyTo(right);
        }

        private bool CanExecSwitch(object arg)
        {
            // Requiring both sides typed keeps the unspecified view models, which ExecSwitch does
            // not swap, out of a switch.
            return LeftDataSourceType != DataSourceType.Unspecified && RightDataSourceType != DataSourceType.Unspecified;
        }

        private void ExecCopyRight(object obj)
        {
            if (LeftDataSourceType.Equals(DataSourceType.Unspecified))
                return;

            // Mirror of ExecCopyLeft: the right type follows the left, then the left's active view
            // model is copied into the right one of the same type.
            RightDataSourceType = LeftDataSourceType;
            LeftDataSource.CopyTo(RightDataSource);
        }

        private bool CanExecCopyRight(object arg)
        {
            return LeftDataSourceType != DataSourceType.Unspecified;
        }

        private void ChildPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any child change may affect validity, so IsValid is re-announced whatever property
            // changed, even for a view model that is not currently active.
            OnPropertyChanged(nameof(IsValid));
        }
    }
}
