/*
 * Immutable option sets for the live database connection view model, built only through two
 * presets. Default allows saving the password and creating a database, while the other preset
 * allows neither.
 */
namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Options
{
	public class LiveDataSourceViewModelOptions
	{
		private LiveDataSourceViewModelOptions(bool canSavePassword, bool canCreateDatabase)
		{
			CanSavePassword = canSavePassword;
			CanCreateDatabase = canCreateDatabase;
		}

		public bool CanSavePassword { get; }
		public bool CanCreateDatabase { get; }

		public static LiveDataSourceViewModelOptions Default => new LiveDataSourceViewModelOptions(true, true);

		public static LiveDataSourceViewModelOptions CannotSavePasswordOrCreateDatabase
			=> new LiveDataSourceViewModelOptions(false, false);
	}
}
