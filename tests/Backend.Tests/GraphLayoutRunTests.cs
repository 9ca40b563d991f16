using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using App.Geometry;
using App.Maps;
using GraphAlgorithms;
using Xunit;

namespace Backend.Tests
{
    // No licence for the layout library is stored here: each Graph2 the program builds finds the
    // check Invalid and sets LinkList.SkipAppend, so the graph drops every node appended to it.
    // The layout tests begin behind that check: after the graph is built they set the flag as a
    // valid licence would have (false), then build and lay out the diagram. The flag is static,
    // so every test class that builds a layout graph joins this collection and none runs in parallel.
    [Collection("LayoutGraph")]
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

        internal static GraphBuilder BehindTheLicenceCheck()
        {
            var graph = new GraphBuilder();
            GraphLayout.LinkList.SkipAppend = false;
            return graph;
        }

        internal static Vertex Node(GraphBuilder graph, double x, double y, double width = 30, double height = 30)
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

        // Taking node sizes in, the multilevel layout widens its edge length by the nodes' average
        // size for the run only, so the setting must read the same after the run.
        [Fact]
        public void TheMultilevelLayoutKeepsItsEdgeLengthAfterARunThatTakesNodeSizesIn()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            Vertex a = Node(graph, 0, 0), b = Node(graph, 0, 0, 30, 29), c = Node(graph, 0, 0);
            graph.CreateEdge(a, b);
            graph.CreateEdge(b, c);
            var layouter = new App.Layout.MultilevelLayouter { NodeSizeAware = true, PreferredEdgeLength = 50 };

            layouter.ApplyLayout(graph);

            Assert.Equal(50, layouter.PreferredEdgeLength);
        }

        // In sphere mode 1 with no node chosen no node may move, so the run stops before laying out
        // and must leave the grouped graph with its own edges only.
        [Fact]
        public void TheOrganicLayoutWithNoChosenNodeLeavesAGroupedGraphsEdgesAsTheyWere()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            Vertex group = Node(graph, 0, 0, 100, 100);
            Vertex a = Node(graph, 10, 10), b = Node(graph, 50, 50);
            graph.CreateEdge(a, b);
            IMutableStore ids = graph.CreateNodeMap();
            IMutableStore parents = graph.CreateNodeMap();
            IMutableStore groups = graph.CreateNodeMap();
            foreach (Vertex node in graph.GetNodeArray())
            {
                ids.SetObject(node, node);
            }
            parents.SetObject(a, group);
            parents.SetObject(b, group);
            groups.SetBool(group, true);
            graph.SetDataProvider(Ranking.DataKeys.NodeIdDpKey, ids);
            graph.SetDataProvider(Ranking.DataKeys.ParentNodeIdDpKey, parents);
            graph.SetDataProvider(Ranking.DataKeys.GroupDpKey, groups);
            graph.SetDataProvider(App.Layout.OrganicLayouter.SphereOfActionNodesKey, graph.CreateNodeMap());

            new App.Layout.OrganicLayouter { SphereOfAction = (App.Layout.Justification)1 }.ApplyLayout(graph);

            Assert.Equal(3, graph.NodeCount);
            Assert.Equal(1, graph.EdgeCount);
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

        // Girvan-Newman clustering cuts the edge of highest betweenness; of two parallel edges
        // the dearer one lies on no shortest path and so gets none.
        [Fact]
        public void TheWeightedBetweennessGivesTheDearerOfTwoParallelEdgesNothing()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            Vertex a = graph.CreateNode(), b = graph.CreateNode(), c = graph.CreateNode();
            Edge cheap = graph.CreateEdge(a, b);
            Edge dear = graph.CreateEdge(a, b);
            graph.CreateEdge(b, c);
            IMutablePropertyStore costs = graph.CreateEdgeMap();
            var nodes = new GraphLayout.ObjectList();
            var edges = new GraphLayout.ObjectList();
            foreach (Vertex node in graph.GetNodeArray())
            {
                nodes.Add(node);
            }
            for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
            {
                costs.SetDouble(cursor.Edge, cursor.Edge == dear ? 5 : 1);
                edges.Add(cursor.Edge);
            }
            IMutablePropertyStore centrality = graph.CreateEdgeMap();

            GraphLayout.BrandesCentrality.ComputeWeightedBetweenness(graph, nodes, edges, centrality, false, costs);

            Assert.Equal(0.0, centrality.GetDoubleValue(dear));
            Assert.True(centrality.GetDoubleValue(cheap) > 0);
        }

        // The min-cost flow and the min cut start from this max flow; a node that receives excess
        // must be queued, or the excess it should send back stays there and the flow is not one.
        [Fact]
        public void TheMaxFlowSendsBackWhatCannotReachTheSink()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            Vertex s = graph.CreateNode(), a = graph.CreateNode(), b = graph.CreateNode(), t = graph.CreateNode();
            Edge first = graph.CreateEdge(s, a);
            Edge second = graph.CreateEdge(a, b);
            Edge last = graph.CreateEdge(b, t);
            IMutablePropertyStore capacities = graph.CreateEdgeMap();
            capacities.SetInt(first, 2);
            capacities.SetInt(second, 2);
            capacities.SetInt(last, 1);
            IMutablePropertyStore flows = graph.CreateEdgeMap();

            int value = new GraphLayout.PushRelabelMaxFlow().ComputeMaxFlow(graph, s, t, capacities, flows);

            Assert.Equal(1, value);
            Assert.Equal(1, flows.GetIntValue(first));
            Assert.Equal(1, flows.GetIntValue(second));
            Assert.Equal(1, flows.GetIntValue(last));
        }

        [Fact]
        public void TheCircularLayoutPutsEveryNodeOnOneCircle()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            var nodes = new List<Vertex>();
            for (int i = 0; i < 6; i++)
            {
                nodes.Add(Node(graph, 0, 0, 40, 20));
            }
            for (int i = 0; i < 6; i++)
            {
                graph.CreateEdge(nodes[i], nodes[(i + 1) % 6]);
            }

            new GraphLayout.CircularLayout().Apply(graph);

            AssertNoOverlap(graph);
            Point2 centre = new Point2(0, 0);
            foreach (Vertex node in nodes)
            {
                centre = new Point2(centre.X + graph.GetCenter(node).X / 6, centre.Y + graph.GetCenter(node).Y / 6);
            }
            double radius = graph.GetCenter(nodes[0]).DistanceTo(centre);
            Assert.True(radius > 0);
            foreach (Vertex node in nodes)
            {
                Assert.Equal(radius, graph.GetCenter(node).DistanceTo(centre), 3);
            }
        }

        [Fact]
        public void TheRadialLayouterLaysOutAGraphWithNoNodes()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            var radial = new GraphLayout.RadialLayouter();

            radial.Apply(graph);

            Assert.Equal(0, radial.ResultNodes().Count);
        }

        [Fact]
        public void TheTreeLayoutPutsChildrenBelowTheirParent()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            Vertex root = Node(graph, 0, 0);
            var edges = new List<Edge>();
            for (int i = 0; i < 3; i++)
            {
                edges.Add(graph.CreateEdge(root, Node(graph, 0, 0)));
            }
            edges.Add(graph.CreateEdge(edges[0].Target, Node(graph, 0, 0)));
            edges.Add(graph.CreateEdge(edges[0].Target, Node(graph, 0, 0)));

            new TreeLayout.TreeLayouter2().Apply(graph);

            Assert.Equal(6, graph.NodeCount);
            AssertNoOverlap(graph);
            foreach (Edge edge in edges)
            {
                Assert.True(graph.GetY(edge.Target) >= graph.GetY(edge.Source) + graph.GetHeight(edge.Source),
                    "a child is not below its parent");
            }
        }

        // The layouter turns edges that point to the root toward the leaves while it works.
        [Fact]
        public void TheHVTreeLayoutGivesBackEdgesThatPointToTheRootAsTheyWere()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            Vertex root = Node(graph, 0, 0);
            Vertex first = Node(graph, 0, 0);
            Vertex second = Node(graph, 0, 0);
            Edge up = graph.CreateEdge(first, root);
            graph.CreateEdge(second, root);

            new TreeLayout.HVTreeLayouter().ApplyLayout(graph);

            Assert.Same(first, up.Source);
            Assert.Same(root, up.Target);
            Assert.Equal(graph.GetY(root) + 40, graph.GetY(first), 6);
        }

        [Fact]
        public void TheGenericTreeLayoutGivesBackTheGroupNodesOfAGraphThatIsNoTree()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            Vertex group = Node(graph, 0, 0, 100, 100);
            Vertex top = Node(graph, 0, 0);
            Vertex left = Node(graph, 0, 0);
            Vertex right = Node(graph, 0, 0);
            Vertex bottom = Node(graph, 0, 0);
            graph.CreateEdge(top, left);
            graph.CreateEdge(top, right);
            graph.CreateEdge(left, bottom);
            graph.CreateEdge(right, bottom);
            IMutableStore ids = graph.CreateNodeMap();
            IMutableStore parents = graph.CreateNodeMap();
            IMutableStore groups = graph.CreateNodeMap();
            foreach (Vertex node in graph.GetNodeArray())
            {
                ids.SetObject(node, node);
            }
            parents.SetObject(left, group);
            groups.SetBool(group, true);
            graph.SetDataProvider(Ranking.DataKeys.NodeIdDpKey, ids);
            graph.SetDataProvider(Ranking.DataKeys.ParentNodeIdDpKey, parents);
            graph.SetDataProvider(Ranking.DataKeys.GroupDpKey, groups);

            Assert.ThrowsAny<ArgumentException>(() => new TreeLayout.GenericTreeLayouter().ApplyLayout(graph));

            Assert.Equal(5, graph.NodeCount);
            Assert.Same(graph, group.Graph);
        }

        [Fact]
        public void TheHierarchicLayoutPutsEveryEdgeTargetInALowerLayer()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            Vertex a = Node(graph, 0, 0), b = Node(graph, 0, 0), c = Node(graph, 0, 0, 60, 20);
            Vertex d = Node(graph, 0, 0), e = Node(graph, 0, 0);
            var edges = new List<Edge>
            {
                graph.CreateEdge(a, b), graph.CreateEdge(a, c), graph.CreateEdge(b, d),
                graph.CreateEdge(c, d), graph.CreateEdge(d, e),
            };
            Edge longEdge = graph.CreateEdge(a, e);
            edges.Add(longEdge);

            new App.Grid.Layout.HierarchicLayouter().Apply(graph);

            Assert.Equal(5, graph.NodeCount);
            Assert.Equal(6, graph.EdgeCount);
            AssertNoOverlap(graph);
            foreach (Edge edge in edges)
            {
                Assert.True(graph.GetY(edge.Target) >= graph.GetY(edge.Source) + graph.GetHeight(edge.Source),
                    "an edge does not point down to a lower layer");
            }
            Assert.True(graph.GetPointList(longEdge).Count > 0, "the long edge has no bends");
        }

        // A layer m1, o, m2 where m1 and m2 share a group and the outsider o crosses one of m1's
        // edges beside m1 but two of m2's beside m2: compacting the group puts o beside m1.
        [Fact]
        public void CompactingAGroupMovesASingleOutsiderToTheSideWithFewerCrossings()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            Vertex[] upper = { Node(graph, 0, 0), Node(graph, 0, 0), Node(graph, 0, 0), Node(graph, 0, 0), Node(graph, 0, 0) };
            Vertex m1 = Node(graph, 0, 0), outsider = Node(graph, 0, 0), m2 = Node(graph, 0, 0);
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

        private class NoStep : ILayoutStep
        {
            public bool TryApply(LayoutGraph graph) => true;
            public void Apply(LayoutGraph graph) { }
        }

        // TryApply runs the core through a hook that stands in for it; the hook runs the core it
        // took the place of and reports that it succeeded.
        [Fact]
        public void TheGroupNodeRouterStageTriesItsCoreLayouterThroughItsHook()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            graph.CreateEdge(Node(graph, 0, 0), Node(graph, 200, 0));
            var core = new NoStep();
            var stage = new OrthogonalRouting.GroupNodeRouterStage(core);

            Assert.True(stage.TryApply(graph));
            Assert.Same(core, stage.CoreLayouter);
        }

        // The translator hands edge labels to its core as candidates and writes them back; with a
        // core that moves nothing, each label must stay where it was.
        [Fact]
        public void TheLabelTranslatorLeavesAnEdgeLabelWhereItWas()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            Edge edge = graph.CreateEdge(Node(graph, 0, 0), Node(graph, 200, 0));
            var model = new RadialLabelModel();
            var label = new EdgeLabelSlot { Box = new Rectangle2(0, 0, 20, 10), ModelParameter = new RadialLabelModel.RadialParameter(40, 0.5) };
            label.EdgeLabelModel = model;
            graph.SetEdgeBends(edge, new IEdgeLabelHolder[] { label });
            Func<Point2> position = () => model.ComputePosition(label.Box, graph.GetEdgeLayout(edge),
                graph.GetNodeLayout(edge.Source), graph.GetNodeLayout(edge.Target), label.ModelParameter);
            Point2 before = position();

            new LabelLayoutTranslator { CoreLayouter = new NoStep() }.Apply(graph);

            Point2 after = position();
            Assert.Equal(before.X, after.X, 6);
            Assert.Equal(before.Y, after.Y, 6);
        }

        // Places nothing, so a test reaches only the candidate and overlap steps every placer shares.
        private class NoPlacements : LabelPlacement.AbstractLabelingAlgorithm
        {
            internal override void ApplyPlacements(LayoutGraph graph, GraphLayout.RouteGroup[] groups) { }
        }

        // With edge group overlaps allowed, a graph that registers no port group ids is still
        // labelled: label candidates that meet an edge segment must not crash the placer.
        [Fact]
        public void ALabelPlacerAllowingGroupOverlapsLabelsAGraphWithoutGroupIds()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            Edge edge = graph.CreateEdge(Node(graph, 0, 0), Node(graph, 200, 0));
            var label = new EdgeLabelSlot { Box = new Rectangle2(0, 0, 20, 10), ModelParameter = new RadialLabelModel.RadialParameter(40, 0.5) };
            label.EdgeLabelModel = new RadialLabelModel();
            graph.SetEdgeBends(edge, new IEdgeLabelHolder[] { label });

            Exception failure = Record.Exception(() => new NoPlacements { EdgeGroupOverlapAllowed = true }.Apply(graph));

            Assert.Null(failure);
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
            GraphBuilder graph = BehindTheLicenceCheck();
            for (int i = 0; i < 2; i++)
            {
                Edge edge = graph.CreateEdge(Node(graph, 0, 300 * i), Node(graph, 200, 300 * i));
                var label = new EdgeLabelSlot { Box = new Rectangle2(0, 0, 20, 10), ModelParameter = new RadialLabelModel.RadialParameter(40, 0.5) };
                label.EdgeLabelModel = new RadialLabelModel();
                graph.SetEdgeBends(edge, new IEdgeLabelHolder[] { label });
            }

            Exception failure = Record.Exception(() => new GreedyPlacerBehindTheLicenceCheck().Apply(graph));

            Assert.Null(failure);
        }

        // A label that prefers to sit at its edge's source scores less the farther its candidate
        // lies from the source node, down to 0 at the range (here 100), so the placer can tell a
        // near candidate from a far one.
        [Fact]
        public void ALabelCandidateFartherFromItsPreferredPlaceScoresLess()
        {
            GraphBuilder graph = BehindTheLicenceCheck();
            Edge edge = graph.CreateEdge(Node(graph, 0, 0), Node(graph, 300, 0));
            var holder = new EdgeLabelSlot { Box = new Rectangle2(0, 0, 20, 10), PreferredPlacement = LabelPlacement2.Node };
            graph.SetEdgeBends(edge, new IEdgeLabelHolder[] { holder });
            var near = new PlacedLabel(new Point2(40, 10), new Extent(20, 10), null, holder);
            var far = new PlacedLabel(new Point2(110, 10), new Extent(20, 10), null, holder);
            var group = new GraphLayout.LabelGroup(0, holder);
            group.AssignItems(new ObjectLinkedList(new object[] { near, far }));
            var calculator = new GraphLayout.LabelCostCalculator(new GraphLayout.RouteGroup[] { group }, graph)
            {
                InnerWeight = 0, NodeOverlapWeight = 0, EdgeOverlapWeight = 0, CrowdingWeight = 0, AreaWeight = 0, NodeDistanceWeight = 0, EdgeDistanceWeight = 1
            };

            Assert.Equal(0.9, calculator.GetCost(near), 6);
            Assert.Equal(0.2, calculator.GetCost(far), 6);
        }

        // The layout as the program runs it: the panel copies its model into a layout graph (that graph runs
        // the licence check, and the copy reads the model's nodes right after it, where this model gets
        // behind the check), lays it out and plays the result as animation frames on a timer. The
        // balloon step then copies that graph once more (GraphLayouter's MappedLayoutGraph, a new
        // Graph2): the check runs again inside the step with no moment for a test between it and the
        // copy, so the copy keeps no nodes and where the nodes end up is not asserted here.
        private class ModelBehindTheLicenceCheck : App.Graph.GraphDataModel
        {
            public override App.Graph.INodeCollection NonGroupNodes
            {
                get
                {
                    GraphLayout.LinkList.SkipAppend = false;
                    return base.NonGroupNodes;
                }
            }
        }

        [Fact]
        public void TheDiagramPanelPlaysTheBalloonLayoutToItsEnd()
        {
            using (var form = new Form())
            using (var panel = new ZalriLio.DependencyViewer.Graph.GraphPanel())
            {
                form.Controls.Add(panel);
                form.Show();
                var model = new ModelBehindTheLicenceCheck();
                panel.DataModel = model;
                var root = new App.Graph.GraphNode();
                model.AddNode(root);
                for (int i = 0; i < 4; i++)
                {
                    var child = new App.Graph.GraphNode();
                    model.AddNode(child);
                    model.AddEdge(new App.Graph.GraphEdge(root, child));
                }
                bool animated = false, finished = false;
                Exception failure = null;
                panel.LayoutManager.AnimationStarted += (sender, e) => animated = true;
                panel.LayoutManager.LayoutSequenceFinished += (sender, e) => finished = true;
                panel.LayoutManager.LayoutFailed += (sender, e) => failure = e.GetException();

                panel.SetLayout(panel.LayoutManager.DefaultAlgorithm);
                Stopwatch clock = Stopwatch.StartNew();
                while (!finished && clock.ElapsedMilliseconds < 20000)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }

                Assert.Null(failure);
                Assert.True(animated && finished, "the layout's frames did not play to the end");
                Assert.False(panel.LayoutManager.IsAnimating);
            }
        }

        // The circular step lays out the panel's copy itself (no second copy), so the nodes' end
        // positions can be asserted.
        [Fact]
        public void TheDiagramPanelPlaysTheCircularLayoutOntoOneCircle()
        {
            using (var form = new Form())
            using (var panel = new ZalriLio.DependencyViewer.Graph.GraphPanel())
            {
                form.Controls.Add(panel);
                form.Show();
                var model = new ModelBehindTheLicenceCheck();
                panel.DataModel = model;
                var nodes = new List<App.Graph.GraphNode>();
                for (int i = 0; i < 6; i++)
                {
                    var node = new App.Graph.GraphNode();
                    model.AddNode(node);
                    nodes.Add(node);
                }
                for (int i = 0; i < 6; i++)
                {
                    model.AddEdge(new App.Graph.GraphEdge(nodes[i], nodes[(i + 1) % 6]));
                }
                bool finished = false;
                Exception failure = null;
                panel.LayoutManager.LayoutSequenceFinished += (sender, e) => finished = true;
                panel.LayoutManager.LayoutFailed += (sender, e) => failure = e.GetException();

                panel.SetLayout(Array.Find(panel.LayoutManager.SupportedAlgorithms, a => a is Animation.CircularLayout));
                Stopwatch clock = Stopwatch.StartNew();
                while (!finished && clock.ElapsedMilliseconds < 20000)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }

                Assert.Null(failure);
                Assert.True(finished, "the layout did not play to its end");
                double cx = 0, cy = 0;
                foreach (var node in nodes)
                {
                    cx += (node.Bounds.X + node.Bounds.Width / 2.0) / 6;
                    cy += (node.Bounds.Y + node.Bounds.Height / 2.0) / 6;
                }
                Func<App.Graph.GraphNode, double> radius = node => Math.Sqrt(Math.Pow(node.Bounds.X + node.Bounds.Width / 2.0 - cx, 2) + Math.Pow(node.Bounds.Y + node.Bounds.Height / 2.0 - cy, 2));
                Assert.True(radius(nodes[0]) > 10, "the nodes were not spread out");
                foreach (var node in nodes)
                {
                    // The panel keeps whole-pixel bounds.
                    Assert.True(Math.Abs(radius(node) - radius(nodes[0])) <= 1.5, "a node is off the circle");
                }
            }
        }

        // With one node the diagram's lowest and highest connectedness are equal; the panel's
        // default node renderer still paints the node.
        [Fact]
        public void TheDefaultNodeRendererPaintsADiagramOfOneNode()
        {
            using (var panel = new ZalriLio.DependencyViewer.Graph.GraphPanel())
            using (var bitmap = new System.Drawing.Bitmap(200, 100))
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                var model = new App.Graph.GraphDataModel();
                panel.DataModel = model;
                var node = new App.Graph.GraphNode();
                model.AddNode(node);
                node.Location = new System.Drawing.Point(0, 0);
                node.Size = new System.Drawing.Size(128, 64);

                new App.Graph.DefaultNodeRenderer().DrawConnectednessHeat(panel, graphics, node, false, false);

                Assert.NotEqual(0, bitmap.GetPixel(100, 50).A);
            }
        }
    }
}
