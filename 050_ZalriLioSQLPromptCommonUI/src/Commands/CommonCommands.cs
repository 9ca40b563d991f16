using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SQLPrompt.CommonUI.CheckForUpdates;
using ZalriLio.SQLPrompt.CommonUI.Commands.Menu;

namespace ZalriLio.SQLPrompt.CommonUI
{
    /// <summary>
    /// The add-in's menu commands that are the same in every host, registered through
    /// ICommandSource (CommonUIModule).
    /// </summary>
    public sealed class CommonCommands : ICommandSource
    {
        private readonly ICommand[] _commands;

        public CommonCommands(VersionChecker versionChecker)
        {
            _commands = new ICommand[]
            {
                new CheckForUpdatesCommand(CommonCommandNames.ShowCheckForUpdates.Name(), versionChecker),
                new VerboseLoggingCommand(CommonCommandNames.VerboseLogging.Name())
            };
        }

        public IEnumerable<ICommand> Commands => _commands;
    }
}
