using App.Maps;
using GraphAlgorithms;
using TreeLayout;
using Xunit;

namespace Backend.Tests
{
    // Layout graphs drop appended nodes until the licence flag is set as a valid licence would
    // (see GraphLayoutRunTests), so these tests join the same collection.
    [Collection("LayoutGraph")]
    public class GraphTreeLayoutTests
    {
        // The layouter turns edges that point to the root toward the leaves while it works.
        [Fact]
        public void TheHVTreeLayoutGivesBackEdgesThatPointToTheRootAsTheyWere()
        {
            GraphBuilder graph = GraphLayoutRunTests.BehindTheLicenceCheck();
            Vertex root = GraphLayoutRunTests.Node(graph, 0, 0);
            Vertex first = GraphLayoutRunTests.Node(graph, 0, 0);
            Vertex second = GraphLayoutRunTests.Node(graph, 0, 0);
            Edge up = graph.CreateEdge(first, root);
            graph.CreateEdge(second, root);

            new HVTreeLayouter().ApplyLayout(graph);

            Assert.Same(first, up.Source);
            Assert.Same(root, up.Target);
            Assert.Equal(graph.GetY(root) + 40, graph.GetY(first), 6);
        }
    }
}
