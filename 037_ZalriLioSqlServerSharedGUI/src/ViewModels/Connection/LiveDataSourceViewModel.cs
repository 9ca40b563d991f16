using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.SqlServer.ConnectionControl.Controllers;
using ZalriLio.SqlServer.ConnectionControl.Models;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;
using ZalriLio.SqlServer.ConnectionControl.Utils;
using ZalriLio.SqlServer.ConnectionControl.ViewModels;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Options;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Visitors;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.Services.DatabaseCreation;
using CurrentProjectService = ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	/// <summary>
	///     Wrapper around an ILiveViewModel
	/// </summary>
	public class LiveDataSourceViewModel : DataSourceViewModel
	{
		private readonly LiveDataSourceViewModelOptions m_ViewModelOptions;
		private readonly Func<Task> m_Initialize;

		/// <summary>Initialize a <see cref="LiveDataSourceViewModel"/>.</summary>
		/// <param name="viewModelOptions">Options controlling the view model behaviour.</param>
		/// <param name="uiAutomationSide">The side of the comparison to use when asking for SQL Compare options.</param>
		/// <param name="createDatabase">The command to create a database.</param>
		/// <param name="liveViewModel">The actual live view model.</param>
		/// <param name="initialize">The action run by <see cref="Initialize"/>.</param>
		public LiveDataSourceViewModel(LiveDataSourceViewModelOptions viewModelOptions, CurrentProjectService.DataSourceSide uiAutomationSide, System.Windows.Input.ICommand createDatabase, ILiveViewModel liveViewModel, Func<Task> initialize)
		{
			m_ViewModelOptions = viewModelOptions;
			UiAutomationSide = uiAutomationSide;
			CreateDatabase = createDatabase;

			LiveViewModel = liveViewModel;
			m_Initialize = initialize;

			((INotifyPropertyChanged) LiveViewModel).PropertyChanged += (o, e) =>
			{
				// Forwarded through the override so a change named Server or Database also updates
				// the summary lines.
				OnPropertyChanged(e.PropertyName);
			};
		}

		public ILiveViewModel LiveViewModel { get; }

		public CurrentProjectService.DataSourceSide UiAutomationSide { get; }

		/// <summary>
		/// The view model for the other side of the comparison, or null. The controller uses it to
		/// decide whether to pass a second connection string.
		/// </summary>
		public LiveDataSourceViewModel Other { get; set; }

		public ICommand CreateDatabase { get; }

		/// <summary>
		///     Whether or not the create database link is visible and the command is enabled.
		/// </summary>
		public bool CanOfferToCreateDatabase => m_ViewModelOptions.CanCreateDatabase;

		/// <summary>
		/// Runs the supplied delegate again on every call; nothing is cached.
		/// </summary>
		public Task Initialize() => m_Initialize();

		public override bool IsValid() => LiveViewModel.Model.IsValid();
		public override T Accept<T>(IDataSourceViewModelVisitor<T> dataSourceViewModelVisitor) => dataSourceViewModelVisitor.Visit(this);

		// Some properties have to be broken out because we do not (yet) have an ILiveModel interface which exposes all of the useful properties of a LiveModel

		public string Server => LiveViewModel.Model.ServerName;

		public AuthenticationType AuthenticationType => LiveViewModel.Model.AuthType;

		public string UserName => LiveViewModel.Model.UserName;

		/// <summary>
		/// Null when the model has no password; otherwise the plain text is returned.
		/// </summary>
		public string Password
		{
			[DoNotCaptureVariables]
			get => LiveViewModel.Model.Password?.UnredactedString();
		}

		public bool SavePassword => LiveViewModel.Model.SavePassword;

		public string Database => LiveViewModel.Model.DatabaseName;

		[DoNotCaptureVariables]
		public void SetConnectionDetails(string serverName, string databaseName, AuthenticationType authenticationType, string username, string password, bool savePassword)
		{
			// Replaces the whole model rather than changing the current one, and wraps the
			// plain-text password straight away.
			var newModel = new LiveModel(true, authenticationType, serverName, databaseName, username, new RedactedString(password), savePassword);
			LiveViewModel.Model = newModel;
		}

		public void SetDatabase(string newDatabaseName)
		{
			var model = LiveViewModel.Model;
			// Only the database name is given; the other connection details come from the current
			// model.
			LiveViewModel.Model = model.WithDatabaseName(newDatabaseName);
		}

		/// <summary>
		/// Server and Database changes update the summary lines before the original name is raised,
		/// so listeners see the summary changes first. Other names only pass through.
		/// </summary>
		protected internal override void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			switch (propertyName)
			{
				case nameof(Server):
					SummaryLineOne = LiveViewModel.Model.ServerName;
					break;
				case nameof(Database):
					SummaryLineTwo = LiveViewModel.Model.DatabaseName;
					break;
			}

			base.OnPropertyChanged(propertyName);
		}
	}
}
