using App.Maps;
using GraphLayout;
using Xunit;

namespace Backend.Tests
{
    [Collection("LayoutGraph")]
    public class GraphLayoutSearchTests
    {
        [Fact]
        public void TheRadialLayouterLaysOutAGraphWithNoNodes()
        {
            GraphBuilder graph = GraphLayoutRunTests.BehindTheLicenceCheck();
            var radial = new RadialLayouter();

            radial.Apply(graph);

            Assert.Equal(0, radial.ResultNodes().Count);
        }
    }
}
