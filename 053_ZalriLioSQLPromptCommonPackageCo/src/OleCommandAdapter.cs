/*
 * Bridges a generic ICommand into the package's menu handling: each status query copies the
 * command's Enabled, Visible and Checked flags and caption onto the menu item, and clicks forward
 * to the command.
 */
using System;
using System.ComponentModel.Design;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonPackageCommands
{
	/// <summary>
	/// Wraps an ICommand as an OleMenuCommand interface
	/// for instantiation from VS menu calls.
	/// </summary>
	public class OleCommandAdapter : PromptOleMenuCommand
	{
		private readonly ICommand _command;

		public OleCommandAdapter(ICommand command, Guid menuGroup, int commandId) : base(new CommandID(menuGroup, commandId))
		{
			_command = command;
		}

		protected override void UpdateStatus()
		{
			var status = _command.Status;
			Enabled = status.HasFlag(CommandStatus.Enabled);
			Visible = status.HasFlag(CommandStatus.Visible);
			Checked = status.HasFlag(CommandStatus.Checked);
			// The caption is re-read on each query.
			Text = _command.Caption;
		}

		protected override void Execute()
		{
			_command.Execute();
		}
	}
}
