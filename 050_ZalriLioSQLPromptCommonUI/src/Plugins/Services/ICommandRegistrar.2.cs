using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Plugins.Services
{
    /// <summary>
    /// Commands are looked up by name; UnregisterCommand returns the command it removed.
    /// </summary>
    public interface ICommandRegistrar
    {
        /// <summary>
        /// Determines whether the specified command is registered.
        /// </summary>
        bool IsRegisteredCommand(string commandName);

        /// <summary>
        /// Registers the specified commands
        /// </summary>
        void RegisterCommands(IEnumerable<ICommand> command);

        /// <summary>
        /// Unregisters the specified command name
        /// </summary>
        ICommand UnregisterCommand(string commandName);

        /// <summary>
        /// Executes the specified command
        /// </summary>
        bool ExecuteCommand(string commandName);
    }
}
