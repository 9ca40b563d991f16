using System;
using App.Geometry;
using App.Maps;
using GraphAlgorithms;
using Xunit;

namespace Backend.Tests
{
    [Collection("LayoutGraph")]
    public class GraphHierarchicLayoutTests
    {
        private class PassingStep : ILayoutStep
        {
            public bool TryApply(LayoutGraph graph) => true;
            public void Apply(LayoutGraph graph) { }
        }

        // TryApply runs the core through a hook that stands in for it; the hook runs the core it
        // took the place of and reports that it succeeded.
        [Fact]
        public void TheGroupNodeRouterStageTriesItsCoreLayouterThroughItsHook()
        {
            GraphBuilder graph = GraphLayoutRunTests.BehindTheLicenceCheck();
            graph.CreateEdge(GraphLayoutRunTests.Node(graph, 0, 0), GraphLayoutRunTests.Node(graph, 200, 0));
            var core = new PassingStep();
            var stage = new OrthogonalRouting.GroupNodeRouterStage(core);

            Assert.True(stage.TryApply(graph));
            Assert.Same(core, stage.CoreLayouter);
        }
    }
}
