/*
 * Describes one command for display (caption, tooltip, image id and default key bindings),
 * together with its Status and the Execute action that runs it.
 */
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata.Commands
{
    public interface ICommand
    {
        string Name { get; }
        CommandStatus Status { get; }
        void Execute();
        string Caption { get; }
        string Tooltip { get; }
        int ImageId { get; }
        string[] DefaultBindings { get; }
    }
}
