/*
 * Adapts one or more Object Explorer menu items into a shell command. Status enables it only when
 * a tool window is selected and some item applies to the current Object Explorer selection, and
 * DoAction runs the first item that applies. An always-enabled command skips both selection
 * checks, so its first item runs whatever is selected, and only that item's own licence check
 * remains.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Shell;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
	public class ExplorerCommand : DefaultCommandImpl
	{
		private readonly IQueryWindowManager _queryWindowManager;
		private readonly IObjectExplorer _objectExplorer;
		private readonly List<ObjectExplorerMenuItemBase> _contextCommands;
		/// <summary>
		/// Set only by the second constructor; the first constructor leaves it false.
		/// </summary>
		private readonly bool _alwaysEnabled;

		public ExplorerCommand(IQueryWindowManager queryWindowManager, IObjectExplorer objectExplorer,
			string commandName, string caption, params ObjectExplorerMenuItemBase[] items)
			: base(commandName, caption)
		{
			_queryWindowManager = queryWindowManager;
			_objectExplorer = objectExplorer;
			_contextCommands = new List<ObjectExplorerMenuItemBase>(items);
		}

		public ExplorerCommand(IQueryWindowManager queryWindowManager, IObjectExplorer objectExplorer,
			string commandName, string caption, bool alwaysEnabled, ObjectExplorerMenuItemBase explorerCommand)
			: this(queryWindowManager, objectExplorer, commandName, caption, explorerCommand)
		{
			_alwaysEnabled = alwaysEnabled;
		}

		protected override void DoAction()
		{
			var selection = _objectExplorer.ObjectExplorerSelection;

			// Item order matters: when several items apply only the first one runs, and when none
			// applies nothing happens.
			var firstMatch = _contextCommands.FirstOrDefault(item => _alwaysEnabled || item.AppliesTo(selection));
			firstMatch?.InvokeActionIfLicensed(selection);
		}

		public override CommandStatus Status
		{
			get
			{
				if (_alwaysEnabled)
				{
					return base.Status;
				}
			
				if (_queryWindowManager.ToolWindowSelected())
				{
					var selection = _objectExplorer.ObjectExplorerSelection;
					if (_contextCommands.Any(item => item.AppliesTo(selection)))
					{
						return base.Status;
					}
				}
				return CommandStatus.DisabledAndUnchecked;
			}
		}
	}
}
