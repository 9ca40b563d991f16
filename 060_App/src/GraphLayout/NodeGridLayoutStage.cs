/*
 * Configures the cool-down stage with a grid-accelerated NodeRepulsionForce2 as secondary model on
 * the decay time model, and requires NodeGridFeature on the layouter.
 */
namespace GraphLayout
{
    internal class NodeGridLayoutStage : CoolDownOptions
    {
        public NodeGridLayoutStage()
        {
            this.secondaryParam = new WeightedCalculator(new GridAcceleratedForce(new NodeRepulsionForce2()), WeightedCalculator.DefaultTimeModel, 0.0, 50.0);
            this.secondaryParam.TimeModel = WeightedCalculator.DecayTimeModel;
            this.primaryParam.TimeModel = WeightedCalculator.DefaultTimeModel;
        }

        /// <summary>
        /// Casts the base model to NodeRepulsionForce2, so the base must produce that type or the
        /// cast throws.
        /// </summary>
        internal override IFunctionEvaluator CreateSecondaryModel() => 
            new GridAcceleratedForce((NodeRepulsionForce2) base.CreateSecondaryModel());

        public override void Initialize(IterativeLayouter layouter)
        {
            base.Initialize(layouter);
            this.RequireFeature(layouter, typeof(NodeGridFeature));
        }
    }
}
