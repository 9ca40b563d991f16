/*
 * Object Explorer menu item that opens the Find Invalid Objects view for the connection of the
 * selected node, offered only when licensed and the node carries connection properties with a
 * server set.
 */
using ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Shell;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
	internal class FindInvalidObjectsExplorerMenuItem : ObjectExplorerMenuItemBase
	{
		private readonly IFindInvalidObjectsProvider _findInvalidObjectsProvider;

		public FindInvalidObjectsExplorerMenuItem(IDteAddinServices services, IObjectExplorer objectExplorer, IFindInvalidObjectsProvider findInvalidObjectsProvider, ILicence licence)
			: base(services, objectExplorer, licence, "FindInvalidObjects")
		{
			_findInvalidObjectsProvider = findInvalidObjectsProvider;
		}

		public override bool AppliesTo(IObjectExplorerNode oeNode)
		{
			if (!Licence.Enabled) return false;

			if (!(oeNode is IObjectExplorerNodeWithAssociatedConnection connectionNode)) return false;

			// Being a connection node is not enough; its Server must also be non-null.
			return connectionNode.ConnectionProperties.Server != null;
		}

		public override string ItemText => "Find Invalid Objects";

		protected override void OnUIThreadAction(IObjectExplorerNode node)
		{
			if (node is IObjectExplorerNodeWithAssociatedConnection connectionNode)
			{
				_findInvalidObjectsProvider.Show(connectionNode.ConnectionProperties);
			}
			else
			{
				// Reached when the item runs without AppliesTo having passed, for example from an
				// always-enabled ExplorerCommand, so the view then opens with empty connection
				// properties.
				_findInvalidObjectsProvider.Show(ConnectionProperties.Empty);
			}
		}
	}
}
