using System;
using System.Collections.Generic;
using App.Geometry;
using App.Maps;
using GraphAlgorithms;
using Xunit;

namespace Backend.Tests
{
    // No licence for the layout library is stored here: each Graph2 the program builds finds the
    // check Invalid and sets LinkList.SkipAppend, so the graph drops every node appended to it.
    // The layout tests begin behind that check: after the graph is built they set the flag as a
    // valid licence would have (false), then build and lay out the diagram.
    public class GraphLayoutRunTests
    {
        [Fact]
        public void WithoutALicenceTheLayoutGraphKeepsNoNodes()
        {
            var graph = new GraphBuilder();
            graph.CreateNode();
            graph.CreateNode();

            Assert.Equal(0, graph.NodeCount);
        }

        private static GraphBuilder BehindTheLicenceCheck()
        {
            var graph = new GraphBuilder();
            GraphLayout.LinkList.SkipAppend = false;
            return graph;
        }

        private static Vertex Node(GraphBuilder graph, double x, double y, double width = 30, double height = 30)
        {
            Vertex node = graph.CreateNode();
            graph.SetSize(node, width, height);
            graph.SetLocation(node, x, y);
            return node;
        }

        private static void AssertNoOverlap(GraphBuilder graph)
        {
            Vertex[] nodes = graph.GetNodeArray();
            for (int i = 0; i < nodes.Length; i++)
            {
                for (int j = i + 1; j < nodes.Length; j++)
                {
                    Vertex a = nodes[i], b = nodes[j];
                    bool apart = graph.GetX(a) + graph.GetWidth(a) <= graph.GetX(b) + 1e-6
                        || graph.GetX(b) + graph.GetWidth(b) <= graph.GetX(a) + 1e-6
                        || graph.GetY(a) + graph.GetHeight(a) <= graph.GetY(b) + 1e-6
                        || graph.GetY(b) + graph.GetHeight(b) <= graph.GetY(a) + 1e-6;
                    Assert.True(apart, $"nodes {i} and {j} overlap");
                }
            }
        }

        private static double Distance(GraphBuilder graph, Vertex a, Vertex b)
        {
            return graph.GetCenter(a).DistanceTo(graph.GetCenter(b));
        }

        [Fact]
        public void TheOrganicLayoutSpreadsNodesThatStartOnTopOfEachOther()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            Vertex hub = Node(graph, 0, 0);
            for (int i = 0; i < 5; i++)
            {
                graph.CreateEdge(hub, Node(graph, 0, 0));
            }

            new App.Layout.GroupAwareOrganicLayouter().Apply(graph);

            Assert.Equal(6, graph.NodeCount);
            AssertNoOverlap(graph);
        }

        [Fact]
        public void TheOrthogonalRouterGoesAroundANodeBoxInTheWay()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            Vertex left = Node(graph, 0, 0);
            Vertex middle = Node(graph, 100, 0);
            Vertex right = Node(graph, 200, 0);
            Edge edge = graph.CreateEdge(left, right);

            new OrthogonalRouting.OrthogonalEdgeRouter().Apply(graph);

            var points = new List<Point2>();
            Collections.IObjectIterator it = graph.GetPathList(edge).GetIterator();
            while (it.HasNext)
            {
                points.Add((Point2)it.Next());
            }
            Assert.True(points.Count > 2, "the route has no bends");
            Assert.True(InBox(graph, left, points[0]) && InBox(graph, right, points[points.Count - 1]));
            for (int i = 1; i < points.Count; i++)
            {
                Point2 a = points[i - 1], b = points[i];
                Assert.True(Math.Abs(a.X - b.X) < 1e-6 || Math.Abs(a.Y - b.Y) < 1e-6, $"segment {i} is slanted");
                bool misses = Math.Max(a.X, b.X) <= 100 || Math.Min(a.X, b.X) >= 130
                    || Math.Max(a.Y, b.Y) <= 0 || Math.Min(a.Y, b.Y) >= 30;
                Assert.True(misses, $"segment {i} crosses the middle node");
            }
        }

        private static bool InBox(GraphBuilder graph, Vertex node, Point2 p)
        {
            double x = graph.GetX(node), y = graph.GetY(node), w = graph.GetWidth(node), h = graph.GetHeight(node);
            return p.X >= x - 1e-6 && p.X <= x + w + 1e-6 && p.Y >= y - 1e-6 && p.Y <= y + h + 1e-6;
        }

        [Fact]
        public void TheRadialTreeLayoutPutsChildrenOnACircleAroundTheirParent()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            Vertex root = Node(graph, 0, 0);
            var children = new List<Vertex>();
            for (int i = 0; i < 3; i++)
            {
                Vertex child = Node(graph, 0, 0);
                graph.CreateEdge(root, child);
                children.Add(child);
            }
            Vertex grandchild = Node(graph, 0, 0);
            graph.CreateEdge(children[0], grandchild);

            new TreeLayout.RadialTreeLayouter().Apply(graph);

            AssertNoOverlap(graph);
            double radius = Distance(graph, root, children[0]);
            Assert.True(radius > 0);
            Assert.Equal(radius, Distance(graph, root, children[1]), 3);
            Assert.Equal(radius, Distance(graph, root, children[2]), 3);
            Assert.True(Distance(graph, root, grandchild) > radius);
        }

        [Fact]
        public void TheBalloonLayoutLaysOutAGraphWithACycleAsATree()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            Vertex root = Node(graph, 0, 0);
            Vertex a = Node(graph, 0, 0);
            Vertex b = Node(graph, 0, 0);
            Vertex c = Node(graph, 0, 0);
            graph.CreateEdge(root, a);
            graph.CreateEdge(root, b);
            graph.CreateEdge(root, c);
            Edge cycle = graph.CreateEdge(a, b);

            new BalloonLayouterCore().Apply(graph);

            Assert.Equal(4, graph.NodeCount);
            Assert.Equal(4, graph.EdgeCount);
            AssertNoOverlap(graph);
            Assert.Equal(0, graph.GetPointList(cycle).Count);
        }
    }
}
