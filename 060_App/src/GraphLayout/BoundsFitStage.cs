/*
 * Runs the wrapped core layouter, if there is one, and then fits the resulting graph into the
 * stored bounds through GraphRotator.FitGraphToBounds.
 */
namespace GraphLayout
{
    using App.Maps;
    using Graph.Anchoring;
    using Geometry;

    internal class BoundsFitStage : LayoutStageBase
    {
        private GraphBounds bounds;

        public BoundsFitStage(GraphBounds bounds)
        {
            this.bounds = bounds;
        }

        public BoundsFitStage(ILayoutStep coreLayouter, GraphBounds bounds) : base(coreLayouter)
        {
            this.bounds = bounds;
        }

        /// <summary>
        /// An empty graph is reported as not applicable, so no fit is attempted.
        /// </summary>
        public override bool TryApply(LayoutGraph graph) => 
            (graph.NodeCount != 0);

        public override void Apply(LayoutGraph graph)
        {
            if (this.CoreLayouter != null)
            {
                this.LayoutCore(graph);
            }
            GraphRotator.FitGraphToBounds(graph, this.bounds);
        }
    }
}
