using App.Maps;
using Graph.Anchoring;
using GraphAlgorithms;
using Xunit;

namespace Backend.Tests
{
    // Layout graphs drop appended nodes until the licence flag is set as a valid licence would
    // (see GraphLayoutRunTests), so these tests join the same collection.
    [Collection("LayoutGraph")]
    public class GraphForceLayoutTests
    {
        private static Vertex NodeAt(GraphBuilder graph, double centerX, double centerY)
        {
            Vertex node = graph.CreateNode();
            graph.SetSize(node, 10, 10);
            graph.SetCenter(node, centerX, centerY);
            return node;
        }

        [Fact]
        public void TheDirectionalLensMovesANodeInLineWithItsCentreAlongYLikeItsNeighbours()
        {
            GraphBuilder graph = GraphLayoutRunTests.BehindTheLicenceCheck();
            Vertex above = NodeAt(graph, 0, 5);
            Vertex beside = NodeAt(graph, 5, 5);

            DistortionLayouter.ApplyDirectionalEffect(graph, 0, 0, 10, 20, 1, 3);

            Assert.Equal(15, graph.GetCenterX(beside), 6);
            Assert.Equal(15, graph.GetCenterY(beside), 6);
            Assert.Equal(0, graph.GetCenterX(above), 6);
            Assert.Equal(15, graph.GetCenterY(above), 6);
        }
    }
}
