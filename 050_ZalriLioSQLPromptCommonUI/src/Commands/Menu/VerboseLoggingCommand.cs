/*
 * A menu toggle for verbose logging that keeps no state of its own. Both the Checked flag and the
 * action go to the static LogService, so the tick always reflects what that service reports at the
 * moment of the query.
 */
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Menu
{
    internal class VerboseLoggingCommand : DefaultCommandImpl
    {
        public VerboseLoggingCommand(string name) : base(name)
        {
        }

        public override string Caption => "Enable &Verbose Logging";

        public override CommandStatus Status => base.Status |
                                                (LogService.IsVerboseLoggingEnabled()
                                                    ? CommandStatus.Checked
                                                    : CommandStatus.None);

        protected override void DoAction()
        {
            LogService.ToggleVerboseLogging();
        }
    }
}
