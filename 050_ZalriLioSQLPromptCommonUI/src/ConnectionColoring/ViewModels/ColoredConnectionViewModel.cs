/*
 * Holds one grid row, pairing a server and database pattern with an environment and a shared flag.
 * Null server and database values are stored as empty strings. A row built with no arguments takes
 * the process-wide DefaultEnvironment, which the factory and page keep pointed at the first
 * environment.
 */
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels
{	
	class ColoredConnectionViewModel : ViewModelBase
	{
		/// <summary>
		/// Static, so every instance and every open options form sees the same value; it may be
		/// null when no environments exist.
		/// </summary>
		public static EnvironmentViewModel DefaultEnvironment { get; set; }

		string _server;
		public string Server
		{
			get { return _server; }
			set { SetField(ref _server, value ?? string.Empty, nameof(Server)); }
		}

		string _database;

		public string Database
		{
			get { return _database; }
			set { SetField(ref _database, value ?? string.Empty, nameof(Database)); }
		}

		private bool _isShared;
		public bool IsShared
		{
			get { return _isShared; }
			set { SetField(ref _isShared, value, nameof(IsShared)); }
		}

		public EnvironmentViewModel Environment { get; set; }

		public ColoredConnectionViewModel(string server, string database, EnvironmentViewModel environment, bool isShared = false)
		{
			Server = server;
			Database = database;
			IsShared = isShared;
			Environment = environment;
		}

		/// <summary>
		/// IsShared keeps its default of false here.
		/// </summary>
		public ColoredConnectionViewModel()
		{
			Server = string.Empty;
			Database = string.Empty;
			Environment = DefaultEnvironment;
		}
	}
}
