/*
 * Registers commands in bulk, and checks, unregisters or executes single commands by name;
 * ICommand here is the metadata command type.
 */
using System.Collections.Generic;

using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Plugins.Services {
    public interface ICommandRegistrar {
        bool IsRegisteredCommand(string commandName);
        void RegisterCommands(IEnumerable<ICommand> command);
        void UnregisterCommand(string commandName);

        void ExecuteCommand(string commandName);
    }
}
