/*
 * Menu command that makes one formatting style active and marks itself Chosen while that style is
 * the tracker's active one.
 */
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using Format.Engine.Styles;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.FormattingMenu
{
    internal class SetActiveStyleCommand : DefaultCommandImpl
    {
        private readonly IActiveStyleTracker _activeStyleTracker;
        private readonly FormattingStyle _style;

        public SetActiveStyleCommand(IActiveStyleTracker activeStyleTracker, FormattingStyle style)
            : base($"SetActiveStyle_{style.Id.ToString()}", style.Name, MenuIcons.NoImage)
        {
            _activeStyleTracker = activeStyleTracker;
            _style = style;
        }

        protected override void DoAction()
        {
            _activeStyleTracker.SetActiveStyle(_style);
        }

        /// <summary>
        /// Compares the tracker's current style with the one captured at construction using ==;
        /// when they differ, the base status is returned.
        /// </summary>
        public override CommandStatus Status => _activeStyleTracker.GetActiveStyle() == _style
            ? CommandStatus.SupportedAndEnabled | CommandStatus.Chosen
            : base.Status;
    }
}
