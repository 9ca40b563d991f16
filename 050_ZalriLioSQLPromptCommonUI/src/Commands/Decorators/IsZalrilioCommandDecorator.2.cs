/*
 * Gates a command on an environment check made once, in the constructor; when the check fails,
 * Status loses Enabled and Execute does nothing.
 */
using ZalriLio.SqlPrompt.Core.Utils;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Decorators
{
    public class IsZalrilioCommandDecorator : AbstractCommandDecorator
    {
        private bool _environmentCheck;

        public IsZalrilioCommandDecorator(ICommand decorated, bool promptTeamOnly)
            : base(decorated)
        {
            // promptTeamOnly selects IsPromptTeam, otherwise IsZalrilio; the result is cached and
            // never re-evaluated.
            _environmentCheck = promptTeamOnly ? UserUtils.IsPromptTeam() : UserUtils.IsZalrilio();
        }

        protected override string DecoratorName => "ZalrilioEnvironment";

        /// <summary>
        /// Only the Enabled bit is cleared, so the other flags, such as Visible, are kept.
        /// </summary>
        public override CommandStatus Status => _environmentCheck ? base.Status : base.Status & ~CommandStatus.Enabled;

        public override void Execute()
        {
            if (_environmentCheck)
            {
                base.Execute();
            }
        }
    }
}
