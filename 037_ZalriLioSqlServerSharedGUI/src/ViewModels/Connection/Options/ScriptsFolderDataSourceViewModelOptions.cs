/*
 * Immutable options for the scripts folder connection view model. The private constructor limits
 * them to Default, which shows the create link, and NoCreateLink, which hides it.
 */
namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Options
{
	public class ScriptsFolderDataSourceViewModelOptions
	{
		private ScriptsFolderDataSourceViewModelOptions(bool showCreateLink)
		{
			ShowCreateLink = showCreateLink;
		}

		public bool ShowCreateLink { get; }


		public static ScriptsFolderDataSourceViewModelOptions Default => new ScriptsFolderDataSourceViewModelOptions(true);

		public static ScriptsFolderDataSourceViewModelOptions NoCreateLink
			=> new ScriptsFolderDataSourceViewModelOptions(false);
	}
}
