/*
 * One handler per formatting style slot: it mirrors the flags and caption of the command at its
 * index in the formatting context menu's list, and forwards clicks to that command.
 */
using System;
using System.Linq;
using ZalriLio.SQLPrompt.CommonUI.Commands.FormattingMenu;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonPackageCommands.ContextMenuCommands
{
	public class OleCommandSetActiveStyle : PromptOleMenuCommand
	{
		public const int c_NumSetStyleCommands = 20;
		private const int c_FirstCommandId = 101;
		private readonly FormattingContextMenuCommands _formattingContextMenu;
		private readonly int _styleIndex;

		/// <summary>
		/// The command ID is 101 plus the index, so index 3 answers to ID 104.
		/// </summary>
		public OleCommandSetActiveStyle(Guid menuGuid, int styleIndex, FormattingContextMenuCommands formattingContextMenu)
			:base(new (menuGuid, c_FirstCommandId + styleIndex))
		{
			_styleIndex = styleIndex;
			_formattingContextMenu = formattingContextMenu;
		}

		protected override void UpdateStatus()
		{
			var commandToWrap = TryGetCommandToWrap();
			if (commandToWrap != null)
			{
				var commandStatus = commandToWrap.Status;
				Enabled = commandStatus.HasFlag(CommandStatus.Enabled);
				Visible = commandStatus.HasFlag(CommandStatus.Visible);
				Checked = commandStatus.HasFlag(CommandStatus.Checked);
				Text = commandToWrap.Caption;
			}
			else
			{
				Visible = false;
				Enabled = false;
			}
		}

		protected override void Execute()
		{
			TryGetCommandToWrap()?.Execute();
		}

		private ICommand TryGetCommandToWrap()
		{
			// The list is rebuilt on every status query and every click; an index at or past its
			// count yields null, which hides and disables the slot and leaves Checked and Text
			// unchanged.
			var commands = _formattingContextMenu.RecreateCommands().ToList();
			return _styleIndex >= commands.Count ? null : commands[_styleIndex];
		}
	}
}
