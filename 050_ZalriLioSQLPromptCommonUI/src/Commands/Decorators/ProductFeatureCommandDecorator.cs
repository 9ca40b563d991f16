/*
 * Makes a command depend on a product feature flag. ProductFeatureConfig.HasFeature is queried on
 * every Status read and every Execute call, so a flag that changes at runtime takes effect on the
 * next query.
 */
using ZalriLio.SqlPrompt.Core.Features;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Decorators
{
    public class ProductFeatureCommandDecorator : AbstractCommandDecorator
    {
        private readonly ProductFeature _productFeature;

        public ProductFeatureCommandDecorator(ICommand decorated, ProductFeature productFeature)
            : base(decorated)
        {
            _productFeature = productFeature;
        }

        protected override string DecoratorName => "ProductFeatureEnvironment";

        /// <summary>
        /// Only Enabled is cleared when the feature is missing, so the remaining flags from the
        /// wrapped command are kept.
        /// </summary>
        public override CommandStatus Status => ProductFeatureConfig.HasFeature(_productFeature) ? base.Status : base.Status & ~CommandStatus.Enabled;

        public override void Execute()
        {
            if (ProductFeatureConfig.HasFeature(_productFeature))
            {
                base.Execute();
            }
        }
    }
}
