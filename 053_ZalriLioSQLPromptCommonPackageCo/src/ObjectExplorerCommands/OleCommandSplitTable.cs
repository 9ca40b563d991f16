/*
 * Object Explorer handler that starts the split-table wizard for one selected table. Enabled
 * follows the license alone, while Visible also needs exactly one selected node of type
 * TableInstance. A click reads that node's table name, schema name and connection and runs a new
 * SplitTableCommandAction.
 */
using System.Linq;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.ObjectExplorer;
using ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonPackageCommands.ObjectExplorerCommands
{
	public class OleCommandSplitTable : PromptOleMenuCommand
	{
		private readonly IObjectExplorer _objectExplorer;
		private readonly ISqlPromptOptions _options;
		private readonly IQueryWindowFactory _queryWindowFactory;

		public OleCommandSplitTable(ISqlPromptOptions options, IObjectExplorer objectExplorer, IQueryWindowFactory queryWindowFactory, IPackageGuids packageGuids)
			: base(new(packageGuids.SQLPromptEnvironmentSpecificCommandsGuid, 3))
		{
			_options = options;
			_objectExplorer = objectExplorer;
			_queryWindowFactory = queryWindowFactory;
		}

		protected override void UpdateStatus()
		{
			Enabled = _options.IUIOptions.Licensed;

			var selectedNodes = _objectExplorer.GetSelectedNodes().ToList();
			// Two selected tables, or a licensed session with none selected, both leave the item
			// hidden.
			if (selectedNodes.Count == 1 && _options.IUIOptions.Licensed)
			{
				Visible = selectedNodes[0].NodeType == "TableInstance";
			}
			else
			{
				Visible = false;
			}
		}

		protected override void Execute()
		{
			var node = _objectExplorer.GetSelectedNodes().First();
			// NameIdentifiers holds the table name first and the schema second, the reverse of the
			// schema-then-table order in the wizard call.
			var tableName = node.NameIdentifiers[0];
			var schemaName = node.NameIdentifiers[1];
			var connectionProps = node.GetConnectionProperties();
			var splitTableCommand = new SplitTableCommandAction(_options.IEngineOptions, _queryWindowFactory);
			splitTableCommand.RunSplitTableWizard(connectionProps, schemaName, tableName);
		}
	}
}
