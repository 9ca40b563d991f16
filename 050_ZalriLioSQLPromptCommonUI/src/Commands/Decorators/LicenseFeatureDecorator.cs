/*
 * Gates a wrapped command on one licence feature, re-checked through ILicence.IsFeatureEnabled on
 * every Status read and every Execute call, so a licence change takes effect without rebuilding
 * the command.
 */
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Decorators
{
    internal sealed class LicenseFeatureDecorator : AbstractCommandDecorator
    {
        private readonly ILicence _licence;
        private readonly LicenseFeature _feature;

        protected override string DecoratorName => "License Feature";

        public LicenseFeatureDecorator(ICommand decorated, ILicence licence, LicenseFeature feature) : base(decorated)
        {
            _licence = licence;
            _feature = feature;
        }

        /// <summary>
        /// Without the feature, the Supported flag is cleared and the remaining inner flags are
        /// kept.
        /// </summary>
        public override CommandStatus Status => HasFeature() ? base.Status : (base.Status & ~CommandStatus.Supported);

        public override void Execute()
        {
            if (HasFeature())
            {
                base.Execute();
            }
        }

        private bool HasFeature()
        {
            return _licence.IsFeatureEnabled(_feature);
        }
    }
}
