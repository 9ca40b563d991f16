using App.Geometry;
using App.Maps;
using GraphAlgorithms;
using GraphLayout;
using Xunit;

namespace Backend.Tests
{
    // The label test builds a layout graph, so it begins behind the licence check as
    // GraphLayoutRunTests does.
    [Collection("LayoutGraph")]
    public class GraphLayoutPrimitivesTests
    {
        // The layout steps time themselves with this timer.
        [Fact]
        public void ATimerRunsOnceStartedAndStopsWhenStopped()
        {
            var timer = new PausableTimer();

            Assert.True(timer.IsRunning());
            Assert.False(timer.IsStopped());

            timer.Stop();

            Assert.False(timer.IsRunning());
            Assert.True(timer.IsStopped());
        }

        // A label that prefers to sit at its edge's source scores less the farther its candidate
        // lies from the source node, down to 0 at the range (here 100), so the placer can tell a
        // near candidate from a far one.
        [Fact]
        public void ALabelCandidateFartherFromItsPreferredPlaceScoresLess()
        {
            GraphBuilder graph = GraphLayoutRunTests.BehindTheLicenceCheck();
            Edge edge = graph.CreateEdge(GraphLayoutRunTests.Node(graph, 0, 0), GraphLayoutRunTests.Node(graph, 300, 0));
            var holder = new EdgeLabelSlot { Box = new Rectangle2(0, 0, 20, 10), PreferredPlacement = LabelPlacement2.Node };
            graph.SetEdgeBends(edge, new IEdgeLabelHolder[] { holder });
            var near = new PlacedLabel(new Point2(40, 10), new Extent(20, 10), null, holder);
            var far = new PlacedLabel(new Point2(110, 10), new Extent(20, 10), null, holder);
            var group = new LabelGroup(0, holder);
            group.AssignItems(new ObjectLinkedList(new object[] { near, far }));
            var calculator = new LabelCostCalculator(new RouteGroup[] { group }, graph)
            {
                InnerWeight = 0, NodeOverlapWeight = 0, EdgeOverlapWeight = 0, CrowdingWeight = 0, AreaWeight = 0, NodeDistanceWeight = 0, EdgeDistanceWeight = 1
            };

            Assert.Equal(0.9, calculator.GetCost(near), 6);
            Assert.Equal(0.2, calculator.GetCost(far), 6);
        }
    }
}
