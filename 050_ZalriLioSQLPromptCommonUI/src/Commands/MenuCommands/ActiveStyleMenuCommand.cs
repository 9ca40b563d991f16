/*
 * Stands for one slot in a style menu by position. Every query rebuilds the formatting context
 * menu's command list and forwards the caption, flags or execution of the command at _styleIndex.
 * A slot past the end of the list is hidden, disabled, has a null caption and does nothing when
 * run.
 */
using System.Linq;
using ZalriLio.SqlPrompt.Shell.Api;
using Metadata = ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands
{
    public sealed class ActiveStyleMenuCommand : IMenuCommand
    {
        public const int MaximumNumberOfStylesInMenu = 20;
        private readonly FormattingMenu.FormattingContextMenuCommands _formattingContextMenu;
        private readonly int _styleIndex;

        public ActiveStyleMenuCommand(FormattingMenu.FormattingContextMenuCommands formattingContextMenu, int styleIndex)
        {
            _formattingContextMenu = formattingContextMenu;
            _styleIndex = styleIndex;
        }

        public string Text => GetStatus().Caption;

        public bool Visible => GetStatus().Visible;

        public bool Enabled => GetStatus().Enabled;

        public bool Checked => GetStatus().Checked;

        public void Execute()
        {
            TryGetCommandToWrap()?.Execute();
        }

        private Metadata.Commands.ICommand TryGetCommandToWrap()
        {
            // The list is rebuilt on every property read and on Execute, so reading Text, Visible,
            // Enabled and Checked builds it four times. With a _styleIndex of 3 and two styles,
            // this returns null.
            var commands = _formattingContextMenu.RecreateCommands().ToList();
            if (_styleIndex >= commands.Count)
                return null;

            var command = commands[_styleIndex];
            return command;
        }

        private (string Caption, bool Visible, bool Enabled, bool Checked) GetStatus()
        {
            var command = TryGetCommandToWrap();
            if (command != null)
            {
                // Each flag is tested separately, so a command can be visible but disabled, and
                // its tick carries over as is.
                var status = command.Status;
                var visible = status.HasFlag(Metadata.Commands.CommandStatus.Visible);
                var enabled = status.HasFlag(Metadata.Commands.CommandStatus.Enabled);
                var checked_ = status.HasFlag(Metadata.Commands.CommandStatus.Checked);
                return (command.Caption, visible, enabled, checked_); 
            }
            return (null, false, false, false);
        }
    }
}
