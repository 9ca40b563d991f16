/*
 * Menu command with no default bindings that switches the global log level between Debug and Info;
 * its check mark shows whether the level is currently Debug.
 */
using System;
using log4net.Core;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Menu
{
    class VerboseLoggingCommand : DefaultCommandImpl
    {
        public VerboseLoggingCommand(string name) :
            base(name, string.Empty, MenuIcons.None, Array.Empty<string>())
        {
        }

        public override string Caption => "Enable &Verbose Logging";

        public override CommandStatus Status => base.Status | (LogService.LogLevel == Level.Debug ? CommandStatus.Checked : CommandStatus.NotChecked);

        protected override void DoAction()
        {
            // Debug becomes Info, and any other level, such as Warn, becomes Debug.
            LogService.LogLevel = LogService.LogLevel == Level.Debug ? Level.Info : Level.Debug;
        }
    }
}
