/*
 * Wraps a metadata ICommand as a shell IMenuCommand. The caption becomes the text, and Visible,
 * Enabled and Checked each test one flag of the command's current Status on every read, so nothing
 * is cached.
 */
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands
{
    public sealed class CommandToMenuCommandAdapter: IMenuCommand
    {
        private readonly ICommand _command;

        public CommandToMenuCommandAdapter(ICommand command)
        {
            _command = command;
        }

        public string Text => _command.Caption;

        public bool Visible => _command.Status.HasFlag(CommandStatus.Visible);

        public bool Enabled => _command.Status.HasFlag(CommandStatus.Enabled);

        public bool Checked => _command.Status.HasFlag(CommandStatus.Checked);

        public void Execute()
        {
            _command.Execute();
        }
    }
}
