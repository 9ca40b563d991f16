using Algorithms;
using App.Grid.Layout;
using App.Maps;
using GraphAlgorithms;
using Xunit;

namespace Backend.Tests
{
    // Runs of the layout library's grid layout and port code; they begin behind its licence check as
    // GraphLayoutRunTests does, so this class joins the same collection.
    [Collection("LayoutGraph")]
    public class GraphGridLayoutTests
    {
        [Fact]
        public void AGridLayoutWithoutGroupsLaysOutNodesThatHaveNoCell()
        {
            GraphBuilder graph = GraphLayoutRunTests.BehindTheLicenceCheck();
            Vertex top = GraphLayoutRunTests.Node(graph, 0, 0), bottom = GraphLayoutRunTests.Node(graph, 0, 0);
            graph.CreateEdge(top, bottom);
            var grid = new PartitionGrid(1, 2);
            graph.SetDataProvider(PartitionGrid.partitionKey, ProviderFactory.Constant(grid));
            graph.SetDataProvider(PartitionGrid.partitionCellKey, ProviderFactory.VertexObjects(new object[graph.NodeCount]));

            new Hierarchic.Layering.IncrementalLayouter().Apply(graph);

            Assert.True(graph.GetY(bottom) >= graph.GetY(top) + graph.GetHeight(top), "the edge does not point down to a lower layer");
        }

        [Fact]
        public void ABottomUpPortTakesTheSameYOffsetWhenComparedAsWhenPlacedUnderTheDefaultMirroring()
        {
            PortCandidate port = PortCandidate.AtOffset(3, 5, PortFlags.Sublayouter);
            GroupFlags mirrorMask = new PortAssigner().MirrorMask;

            Assert.Equal(port.GetYOffsetAt(Direction.FlowBottomUp),
                port.GetYOffsetFlagged(Direction.FlowBottomUp, mirrorMask));
        }
    }
}
