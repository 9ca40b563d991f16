/*
 * Flips the static Platform.Enabled flag on each run and shows Checked while it is set. Unlike the
 * option toggles, it saves nothing and reports no usage.
 */
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Platform.Client;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Menu
{
    internal sealed class TogglePlatformAvailableCommand : DefaultCommandImpl
    {
        public TogglePlatformAvailableCommand(string name) : base(name, "Enable/Disable Platform")
        {
        }

        public override CommandStatus Status => base.Status |
                                                (Platform.Enabled ? CommandStatus.Checked : CommandStatus.None);

        protected override void DoAction()
        {
            Platform.Enabled = !Platform.Enabled;
        }
    }
}
