/*
 * Gates a wrapped command on IPlatformAvailabilityChecker.IsAvailable(), which is queried again on
 * each Status read and each Execute call.
 */
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Platform.Client;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Decorators
{
    internal sealed class ZalrilioPlatformFeatureDecorator : AbstractCommandDecorator
    {
        private readonly IPlatformAvailabilityChecker _platformAvailabilityChecker;

        protected override string DecoratorName => "Platform Feature";

        public ZalrilioPlatformFeatureDecorator(ICommand decorated, IPlatformAvailabilityChecker platformAvailabilityChecker) : base(decorated)
        {
            _platformAvailabilityChecker = platformAvailabilityChecker;
        }

        /// <summary>
        /// When the platform is unavailable, only Supported is cleared from the inner status, and
        /// Execute returns without calling the wrapped command.
        /// </summary>
        public override CommandStatus Status => _platformAvailabilityChecker.IsAvailable()
            ? base.Status
            : base.Status & ~CommandStatus.Supported;

        public override void Execute()
        {
            if (_platformAvailabilityChecker.IsAvailable())
            {
                base.Execute();
            }
        }
    }
}
