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
        private static Vertex Node(GraphBuilder graph) => GraphLayoutRunTests.Node(graph, 0, 0);

        // A layer m1, o, m2 where m1 and m2 share a group and the outsider o crosses one of m1's
        // edges beside m1 but two of m2's beside m2: compacting the group puts o beside m1.
        [Fact]
        public void CompactingAGroupMovesASingleOutsiderToTheSideWithFewerCrossings()
        {
            GraphBuilder graph = GraphLayoutRunTests.BehindTheLicenceCheck();
            Vertex[] upper = { Node(graph), Node(graph), Node(graph), Node(graph), Node(graph) };
            Vertex m1 = Node(graph), outsider = Node(graph), m2 = Node(graph);
            graph.CreateEdge(upper[0], m1);
            graph.CreateEdge(upper[3], m1);
            graph.CreateEdge(upper[2], outsider);
            graph.CreateEdge(upper[3], m2);
            graph.CreateEdge(upper[4], m2);
            IMutableStore layerIds = graph.CreateNodeMap();
            IMutableStore groups = graph.CreateNodeMap();
            foreach (Vertex node in new[] { m1, outsider, m2 })
            {
                layerIds.SetInt(node, 1);
            }
            groups.SetObject(m1, 7);
            groups.SetObject(m2, 7);
            graph.SetDataProvider(Hierarchic.Layering.LayerSequencer.GroupKey, groups);
            var sequencer = new Hierarchic.Layering.LayerSequencer { UseTransposition = false };
            sequencer.Initialize(graph, layerIds, 2);
            Vertex[][] rows = { upper, new[] { m1, outsider, m2 } };
            for (int i = 0; i < rows.Length; i++)
            {
                for (int j = 0; j < rows[i].Length; j++)
                {
                    sequencer.layers[i].Add(rows[i][j]);
                    sequencer.nodeOrder[rows[i][j].Index] = j;
                }
            }
            sequencer.ComputeGroupIndices();

            sequencer.SortLayerFromAbove(1);

            Assert.Equal(new[] { outsider, m1, m2 }, sequencer.layers[1].ToArray2());
        }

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

        // The placer builds its conflict graph itself; this one lets it keep its nodes as a valid
        // licence would.
        private class GreedyPlacerBehindTheLicenceCheck : LabelPlacement.GreedyPlacer
        {
            internal override void CreateConflictNodes(GraphLayout.RouteGroup[] items)
            {
                GraphLayout.LinkList.SkipAppend = false;
                base.CreateConflictNodes(items);
            }
        }

        // The placer sweeps the diagram's node boxes together with the label candidates to find
        // their overlaps; a graph with nodes must be labelled without a failure.
        [Fact]
        public void TheGreedyLabelPlacerLabelsTheEdgesOfAGraphWithNodes()
        {
            GraphBuilder graph = GraphLayoutRunTests.BehindTheLicenceCheck();
            for (int i = 0; i < 2; i++)
            {
                Edge edge = graph.CreateEdge(GraphLayoutRunTests.Node(graph, 0, 300 * i), GraphLayoutRunTests.Node(graph, 200, 300 * i));
                var label = new EdgeLabelSlot { Box = new Rectangle2(0, 0, 20, 10), ModelParameter = new RadialLabelModel.RadialParameter(40, 0.5) };
                label.EdgeLabelModel = new RadialLabelModel();
                graph.SetEdgeBends(edge, new IEdgeLabelHolder[] { label });
            }

            Exception failure = Record.Exception(() => new GreedyPlacerBehindTheLicenceCheck().Apply(graph));

            Assert.Null(failure);
        }
    }
}
