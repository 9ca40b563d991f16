/*
 * Gates a wrapped command on the result UserUtils.IsZalrilio() gave when the decorator was
 * constructed.
 */
using ZalriLio.SqlPrompt.Core.Utils;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Decorators
{
    /// <summary>
    /// Hides the command and makes it do nothing unless UserUtils.IsZalrilio() holds.
    /// </summary>
    public sealed class IsZalrilioCommandDecorator : AbstractCommandDecorator
    {
        private readonly bool _environmentCheck;

        public IsZalrilioCommandDecorator(ICommand decorated) : base(decorated)
        {
            // Evaluated once here, so a later change in the result is not seen by Status or
            // Execute.
            _environmentCheck = UserUtils.IsZalrilio();
        }

        protected override string DecoratorName => "ZalrilioEnvironment";

        /// <summary>
        /// Only the Supported flag is cleared; the other flags of the inner status pass through.
        /// </summary>
        public override CommandStatus Status =>
            _environmentCheck ? base.Status : (base.Status & ~CommandStatus.Supported);

        public override void Execute()
        {
            if (_environmentCheck)
            {
                base.Execute();
            }
        }
    }
}
