using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using JetBrains.Annotations;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Interfaces.SnapshotService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.DataSources;
using ZalriLio.SqlServer.SharedGUI.Services.MRU;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Options;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Visitors;
#if !OFFLINE
using ZalriLio.Usage.Client;
#endif

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	public class SnapshotDataSourceViewModel : DataSourceViewModel
	{
		private readonly IOpenFileDialogService m_OpenFileService;
		private readonly ISnapshotSourceLoaderService m_SnapshotLoader;
		private readonly ISnapshotMRUListerService m_SnapshotMRU;
		private readonly ISnapshotSettingsService m_SnapshotSettingsService;
		private readonly SnapshotDataSourceViewModelOptions m_ViewModelOptions;
		private string m_ErrorMessage;
		private string m_SnapshotPath;

		public ObservableCollection<string> PreviousSnapshots { get; } = new ObservableCollection<string>();

		public SnapshotDataSourceViewModel(
			SnapshotDataSourceViewModelOptions viewModelOptions,
			IOpenFileDialogService openFileService,
			ISnapshotMRUListerService snapshotMRU,
			ISnapshotSourceLoaderService snapshotLoader,
			ISnapshotSettingsService snapshotSettingsService)
		{
			m_ViewModelOptions = viewModelOptions;
			m_OpenFileService = openFileService;
			m_SnapshotMRU = snapshotMRU;
			m_SnapshotLoader = snapshotLoader;
			m_SnapshotSettingsService = snapshotSettingsService;

			Browse = new DelegateCommand(ExecBrowse);
			CreateSnapshot = new DelegateCommand(ExecCreateSnapshot);
		}

		public bool ShowCreateLink => m_ViewModelOptions.ShowCreateLink;

		public string SnapshotPath
		{
			get => m_SnapshotPath;

			set
			{
				if (value == m_SnapshotPath) return;
				m_SnapshotPath = value;

				LoadSnapshot();

				OnPropertyChanged(nameof(SnapshotPath));
			}
		}

		public string ErrorMessage
		{
			get => m_ErrorMessage;

			private set
			{
				if (value == m_ErrorMessage) return;
				m_ErrorMessage = value;

				OnPropertyChanged(nameof(ErrorMessage));
			}
		}

		public ICommand Browse { get; }

		public ICommand CreateSnapshot { get; }

		public void Initialise()
		{
			PreviousSnapshots.ReplaceWith(m_SnapshotMRU.GetRecentlyReadSnapshots());
		}

		public override bool IsValid()
		{
			return !string.IsNullOrEmpty(SnapshotPath) && string.IsNullOrEmpty(ErrorMessage);
		}

		public override T Accept<T>(IDataSourceViewModelVisitor<T> dataSourceViewModelVisitor)
		{
			return dataSourceViewModelVisitor.Visit(this);
		}

		private void ExecBrowse(object obj)
		{
			var snapshotLocation = m_OpenFileService.AskForFile(m_SnapshotSettingsService.SnapshotDirectory,
				"SQL Compare database snapshot (*.snp)|*.snp|All Files (*.*)|*.*", "Open snapshot");
			if (!string.IsNullOrEmpty(snapshotLocation))
			{
				SnapshotPath = snapshotLocation;
				m_SnapshotSettingsService.SnapshotDirectory = Path.GetDirectoryName(snapshotLocation);

				LoadSnapshot();
			}
		}

		private void ExecCreateSnapshot(object obj)
		{
			var snapshotDialogService = ObjectFactory.Get<ISnapshotDialogService>();
			snapshotDialogService.CreateSnapshotDialogClosed += HandleCreateSnapshotDialogClosed;
			snapshotDialogService.ShowCustomCreateSnapshotDialog.Execute(null);
		}

		private void HandleCreateSnapshotDialogClosed(object sender, System.EventArgs e)
		{
			Initialise();
		}

		private void LoadSnapshot()
		{
			var loadInfo = m_SnapshotLoader.Load(m_SnapshotPath);
			SummaryLineOne = loadInfo.ServerName;
			SummaryLineTwo = loadInfo.DatabaseName;
			ErrorMessage = loadInfo.ErrorMessage;
		}
	}
}
