/*
 * Object Explorer handler that opens the find-invalid-objects view. It is shown and enabled purely
 * on license, and a click passes the connection of the first selected node to the provider, or a
 * default-constructed connection object when nothing is selected.
 */
using System.Linq;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects;
using ZalriLio.SQLPrompt.CommonUI.ObjectExplorer;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonPackageCommands.ObjectExplorerCommands
{
	public class OleCommandFindInvalidObjects : PromptOleMenuCommand
	{
		private readonly IFindInvalidObjectsProvider _findInvalidObjectsProvider;
		private readonly IObjectExplorer _objectExplorer;
		private readonly ISqlPromptOptions _options;

		public OleCommandFindInvalidObjects(ISqlPromptOptions options, IObjectExplorer objectExplorer, IPackageGuids packageGuids,
			IFindInvalidObjectsProvider findInvalidObjectsProvider)
			: base(new (packageGuids.SQLPromptEnvironmentSpecificCommandsGuid, 1))
		{
			_options = options;
			_objectExplorer = objectExplorer;
			_findInvalidObjectsProvider = findInvalidObjectsProvider;
		}

		protected override void UpdateStatus()
		{
			Visible = _options.IUIOptions.Licensed;
			Enabled = _options.IUIOptions.Licensed;
		}

		protected override void Execute()
		{
			// Only the first node's connection is used; with several nodes selected, the rest are
			// ignored.
			var objectExplorerSelection = _objectExplorer.GetSelectedNodes().ToList();
			if (objectExplorerSelection.Any())
			{
				var connectionProperties = objectExplorerSelection.First().GetConnectionProperties();
				_findInvalidObjectsProvider.Show(connectionProperties);
			}
			else
			{
				// No selection still opens the view, with blank connection properties.
				_findInvalidObjectsProvider.Show(new());
			}
		}
	}
}
