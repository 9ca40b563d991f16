/*
 * Turns on fixed-group handling in an IterativeLayouter. It requires GroupedNodeAnimator, adds a
 * LayoutSettings stage, and shares one FixedGroupPlacer between the initial hook, which builds the
 * forces, and the final hook, which calls Cleanup on that same instance.
 */
namespace GraphLayout
{
    internal class FixedGroupStage : GroupNodeAnimatorBase
    {
        /// <summary>
        /// FixedGroupPlacer reads this key for per-group booleans; a group node that returns false
        /// is not fixed.
        /// </summary>
        public static readonly object FixedGroupKey = "y.layout.organic.generic.FixedGroupingFeature.FIXED_GROUP_NODE_DP_KEY";

        public FixedGroupStage()
        {
        }

        public override void Initialize(IterativeLayouter layouter)
        {
            base.Initialize(layouter);
            RequireFeature(layouter, typeof(GroupedNodeAnimator));
            layouter.AddStage(new LayoutSettings());
            FixedGroupPlacer placer = new FixedGroupPlacer(layouter);
            layouter.AddInitialHook(placer);
            layouter.AddFinalHook(new FixedGroupHandler(placer));
        }

        private sealed class FixedGroupHandler : IWorkItem
        {
            private readonly FixedGroupPlacer placer;

            public FixedGroupHandler(FixedGroupPlacer placer)
            {
                this.placer = placer;
            }

            public void Process(SimulationContext context, EnergyModel model)
            {
                placer.Cleanup(model);
            }
        }
    }
}
