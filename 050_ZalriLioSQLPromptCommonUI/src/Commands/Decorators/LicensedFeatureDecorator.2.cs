/*
 * Gates a command on licensing status, which is read again on every property access. When
 * IsEnabled is false, Status loses Visible and Execute does nothing; Tooltip chooses an expiry or
 * login message from Edition regardless of IsEnabled.
 */
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Decorators
{
    public class LicensedFeatureDecorator : AbstractCommandDecorator
    {
        private readonly ILicensingStatus _licensingStatus;

        public LicensedFeatureDecorator(ICommand decorated, ILicensingStatus licensingStatus)
            : base(decorated)
        {
            _licensingStatus = licensingStatus;
        }

        protected override string DecoratorName => "LicensedFeature";

        /// <summary>
        /// Edition.Standard counts as an expired trial.
        /// </summary>
        protected bool TrialExpired => _licensingStatus.Edition == Edition.Standard;

        protected bool SubscriptionExpired => _licensingStatus.Edition == Edition.SubscriptionExpired;

        protected bool LoginRequired => _licensingStatus.Edition == Edition.LoginRequired;

        public override string Tooltip
        {
            get
            {
                // The checks run in order and the first match wins; any other edition falls
                // through to the wrapped tooltip.
                if (TrialExpired) return UiStrings.MenuTooltipStandardExpired;
                if (SubscriptionExpired) return UiStrings.MenuTooltipSubscriptionExpired;
                if (LoginRequired) return UiStrings.MenuTooltipLoginRequired;

                return base.Tooltip;
            }
        }

        /// <summary>
        /// This decorator hides the command by clearing Visible, whereas the others disable it by
        /// clearing Enabled.
        /// </summary>
        public override CommandStatus Status => _licensingStatus.IsEnabled ? base.Status : base.Status & ~CommandStatus.Visible;

        public override void Execute()
        {
            if (_licensingStatus.IsEnabled)
            {
                base.Execute();
            }
        }
    }
}
