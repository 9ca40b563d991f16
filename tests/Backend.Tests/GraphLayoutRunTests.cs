using App.Maps;
using GraphAlgorithms;
using Xunit;

namespace Backend.Tests
{
    public class GraphLayoutRunTests
    {
        // No licence for the layout library is stored here, so every graph it builds drops the
        // nodes appended to it (LinkList.SkipAppend); the organic layout's whole stage chain
        // still runs over what is left without failing.
        [Fact]
        public void WithoutALicenceTheLayoutGraphKeepsNoNodesAndTheOrganicLayoutStillRuns()
        {
            var graph = new GraphBuilder();
            Vertex first = graph.CreateNode();
            Vertex second = graph.CreateNode();
            graph.SetSize(first, 30, 30);
            graph.SetSize(second, 30, 30);
            graph.CreateEdge(first, second);

            new App.Layout.GroupAwareOrganicLayouter().Apply(graph);

            Assert.Equal(0, graph.NodeCount);
            Assert.Equal(0.0, graph.GetX(first));
        }
    }
}
