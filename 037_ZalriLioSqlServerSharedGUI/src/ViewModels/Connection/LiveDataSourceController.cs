/*
 * Builds and owns a LiveDataSourceViewModel. The constructor creates a live controller from the
 * factory and passes its view model and Initialize method to the new view model, along with a
 * create-database command. That command opens a create-database dialog seeded with this side's
 * connection string and, when Other is set, the other side's. It then reloads the database list
 * once the dialog call returns.
 */
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Shared.Utils;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.SqlServer.ConnectionControl.Containers;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Options;
using ZalriLio.SqlServer.ConnectionControl.Controllers;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;
using ZalriLio.SqlServer.SharedGUI.Dialogs.CreateDatabase.View;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.DatabaseCreation;
using ZalriLio.SqlServer.SharedGUI.ViewModels.CreateDatabase;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	/// <summary>
	///     Controller for a <see cref="LiveDataSourceViewModel"/>.
	/// </summary>
	public class LiveDataSourceController
	{
		private readonly ILiveController m_LiveController;
		private readonly IDatabaseCreatorService m_DatabaseCreatorService;
		private readonly IDialogService m_DialogService;
		private readonly IFileNameSanitizer m_FileNameSanitizer;
		private readonly IMessageBoxPresenterService m_MessageBoxPresenterService;
		private readonly IWindowLauncherService m_WindowLauncherService;

		public LiveDataSourceController(LiveDataSourceViewModelOptions viewModelOptions,
		                                IDialogService dialogService,
		                                IWindowLauncherService windowLauncherService,
		                                IDatabaseCreatorService databaseCreatorService,
		                                ILiveControllerFactory liveControllerFactory,
		                                IFileNameSanitizer fileNameSanitizer,
		                                IMessageBoxPresenterService messageBoxPresenterService,
		                                DataSourceSide side)
		{
			m_DialogService = dialogService;
			m_WindowLauncherService = windowLauncherService;
			m_DatabaseCreatorService = databaseCreatorService;
			m_FileNameSanitizer = fileNameSanitizer;
			m_MessageBoxPresenterService = messageBoxPresenterService;
			// Must run before the view model is built, because the view model receives this
			// controller's ViewModel and Initialize.
			m_LiveController = liveControllerFactory.Create();

			// CanExecute re-reads viewModelOptions.CanCreateDatabase on each query through the
			// captured parameter; it is not stored in a field.
			var createDatabase = new AsyncDelegateCommand(ExecCreateDatabasesCommand, _ => viewModelOptions.CanCreateDatabase);
			ViewModel = new LiveDataSourceViewModel(viewModelOptions, side, createDatabase, m_LiveController.ViewModel, m_LiveController.Initialize);
		}

		public LiveDataSourceViewModel ViewModel { get; }

		private async Task ExecCreateDatabases()
		{
			var window = new CreateDatabaseWindow();

			RedactedString fromConnectionString = ToConnectionString();
			RedactedString toConnectionString = null;
			// When no other side is linked, the dialog receives a null target connection string.
			if (ViewModel.Other != null)
			{
				// The cast requires the other side's engine data source to be a
				// LiveDatabaseSource; any other runtime type throws InvalidCastException.
				toConnectionString = new RedactedString(((DalbeBex.Engine.LiveDatabaseSource) ViewModel.Other.ToEngineDataSource()).ToConnectionString());
			}

			var createDatabaseViewModel = new CreateDatabaseViewModel(new DialogService(m_WindowLauncherService, window), m_DatabaseCreatorService, m_MessageBoxPresenterService, m_FileNameSanitizer, fromConnectionString, toConnectionString);
			// Defaults start loading before the dialog is shown and run alongside it. The task is
			// awaited only at the end, so any exception it holds surfaces after the database
			// reload.
			var loadDefaultsTask = createDatabaseViewModel.LoadDefaults();

			window.DataContext = createDatabaseViewModel;
			// The database reload below starts only after this call returns.
			m_DialogService.ShowChildDialog(window);
			// Manually refresh just the databases here, as all the other fields don't need it.
			await m_LiveController.LoadDatabases(true);
			// Ensure the task completes, to ensure there are no exceptions.
			await loadDefaultsTask;
		}

		[DoNotCaptureVariables]
		private RedactedString ToConnectionString()
		{
			return m_LiveController.ToConnectionString();
		}

		/// <summary>
		/// Adapts ExecCreateDatabases to the command's delegate signature; the parameter is
		/// ignored.
		/// </summary>
		private Task ExecCreateDatabasesCommand(object parameter)
		{
			return ExecCreateDatabases();
		}
	}
}
