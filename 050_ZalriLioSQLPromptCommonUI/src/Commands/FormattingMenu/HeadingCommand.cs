/*
 * Menu entry used as a heading: its name is prefixed with SetActiveStyleHeading_ and its status is
 * always Disabled.
 */
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.FormattingMenu
{
	public sealed class HeadingCommand : DefaultCommandImpl
    {
        public HeadingCommand(string name) : base($"SetActiveStyleHeading_{name}", name, MenuIcons.NoImage)
        {
        }

        public override CommandStatus Status => CommandStatus.Disabled;
    }
}
