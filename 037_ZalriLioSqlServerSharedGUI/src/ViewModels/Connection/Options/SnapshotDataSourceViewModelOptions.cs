/*
 * Immutable options for the snapshot connection view model. The private constructor limits them to
 * Default, which shows the create link, and NoCreateLink.
 */
namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Options
{
	public class SnapshotDataSourceViewModelOptions
	{
		private SnapshotDataSourceViewModelOptions(bool showCreateLink)
		{
			ShowCreateLink = showCreateLink;
		}

		public bool ShowCreateLink { get; }


		public static SnapshotDataSourceViewModelOptions Default => new SnapshotDataSourceViewModelOptions(true);

		public static SnapshotDataSourceViewModelOptions NoCreateLink
			=> new SnapshotDataSourceViewModelOptions(false);
	}
}
