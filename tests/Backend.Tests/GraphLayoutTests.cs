using System.Linq;
using Collections;
using GraphLayout;
using Xunit;

namespace Backend.Tests
{
    // The flow test builds a graph, so it begins behind the licence check as GraphLayoutRunTests does.
    [Collection("LayoutGraph")]
    public class GraphLayoutTests
    {
        // The layouts keep their data in the library's own HashMap.
        [Fact]
        public void AKeyIteratorFailsOnceItsMapChanged()
        {
            var map = new HashMap();
            map.Put("a", 1);
            map.Put("b", 2);
            IObjectIterator keys = map.GetKeys().GetIterator();
            keys.Next();

            map.Put("c", 3);

            Assert.Equal(3, map.Get("c"));
            Assert.Throws<ModificationConflictException>(() => keys.Next());
        }

        // The licence check reads a signature digit by digit and raises it to the public
        // exponent modulo the key; exact geometry splits doubles into powers of two.
        [Fact]
        public void BigNumbersStayExactPastTheRangeOfALong()
        {
            BigNumber sixteen = new BigNumber("16");
            BigNumber read = BigNumber.class955_2;
            foreach (char digit in "1ff")
            {
                read = read.vmethod_31(sixteen).vmethod_3(BigNumber.smethod_0(int.Parse(digit.ToString(), System.Globalization.NumberStyles.HexNumber)));
            }

            Assert.Equal(new BigNumber("511"), read);
            Assert.Equal(new BigNumber("445"), BigNumber.smethod_0(4).vmethod_37(new BigNumber("13"), new BigNumber("497")));
            Assert.Equal("18446744073709551616", BigNumber.smethod_0(2).Pow(64).ToString());
            Assert.Equal(-1, BigNumber.smethod_0(long.MinValue).Subtract(BigNumber.smethod_0(1)).GetSign());
        }

        // An exact point is kept reduced: its three coordinates are divided by their common divisor.
        [Fact]
        public void AnExactPointIsReducedByItsCommonDivisor()
        {
            var point = (HomogeneousPoint)ExpansionPredicates.Instance().Create(12.5, -3.25);

            Assert.Equal(50.0, point.X().ToDouble());
            Assert.Equal(-13.0, point.Y().ToDouble());
            Assert.Equal(4.0, point.W().ToDouble());
        }

        // The layouts split a graph's edges into tree edges and the others with the lists'
        // RemoveAll and RetainAll.
        [Fact]
        public void AListsRemoveAllDropsTheGivenElementsAndRetainAllKeepsThem()
        {
            var removed = new GraphAlgorithms.ObjectLinkedList(new object[] { "a", "b", "c" });
            var retained = new GraphAlgorithms.ObjectLinkedList(new object[] { "a", "b", "c" });
            var given = new GraphAlgorithms.ObjectLinkedList(new object[] { "b" });

            removed.RemoveAll(given);
            retained.RetainAll(given);

            Assert.Equal(new object[] { "a", "c" }, removed.ToArray());
            Assert.Equal(new object[] { "b" }, retained.ToArray());
        }

        // A list copied into a typed array too short for it hands back a new array of that type.
        [Fact]
        public void AListCopiedIntoAShortTypedArrayFillsANewOne()
        {
            var list = new GraphAlgorithms.ObjectLinkedList(new object[] { "a", "b" });

            System.Array copy = list.CopyToTypedArray(new string[0]);

            Assert.Equal(new[] { "a", "b" }, (string[])copy);
        }

        // Equal points scaled differently are one key: the planarizer keys its maps by point.
        [Fact]
        public void AMapFindsAPointUnderAnyScaling()
        {
            var map = new HashMap();
            map.Put(new HomogeneousPoint(new IntegerNumber(1), new IntegerNumber(2), new IntegerNumber(1)), "p");

            Assert.True(map.ContainsKey(new HomogeneousPoint(new IntegerNumber(2), new IntegerNumber(4), new IntegerNumber(2))));
        }

        // The planarizer asks whether a point lies inside a node's polygon; (2, 2) is inside this
        // triangle although it lies right of the top vertex.
        [Fact]
        public void APointInsideATriangleIsClassifiedInterior()
        {
            var geometry = EuclideanGeometry.GetInstance();
            var triangle = new PolygonRegion(new object[] { new App.Geometry.Point2(0, 0), new App.Geometry.Point2(10, 0), new App.Geometry.Point2(0, 10) }, true, geometry);

            Assert.Equal(PolygonRegion.InteriorRegion, triangle.ClassifyPoint(new App.Geometry.Point2(2, 2)));
            Assert.Equal(PolygonRegion.ExteriorRegion, triangle.ClassifyPoint(new App.Geometry.Point2(8, 8)));
        }

        // The tree layouts space two subtrees by the smallest gap between their step contours;
        // here both contours step up at 2, from a gap of 3 to a gap of 1.
        [Fact]
        public void TheSmallestGapBetweenTwoContoursThatStepAtTheSamePlaceIsFound()
        {
            var left = new App.Geometry.PiecewiseFunction(0, 4, 2);
            left.AssignRange(2, 4, 6);
            var right = new App.Geometry.PiecewiseFunction(0, 4, 5);
            right.AssignRange(2, 4, 7);

            Assert.Equal(1.0, left.MinimumDifference(right));
        }

        // The k shortest paths come from a heap built from an unordered array; it pops the least first.
        [Fact]
        public void AHeapBuiltFromAnArrayPopsItsItemsInOrder()
        {
            var heap = new SidetrackHeapBuilder.BinaryHeap(new object[] { 19, 16, 3 }, System.Collections.Comparer.Default);

            Assert.Equal(new object[] { 3, 16, 19 }, new[] { heap.Pop(), heap.Pop(), heap.Pop() });
        }

        // The flow runs s-x-y-t, so x is reached from y back over the arc x-y that carries it:
        // the marked side is s, x, y and only the arc y-t leaves it, as much as the flow.
        [Fact]
        public void TheSourceSideOfAMinimumCutTakesNodesReachedBackOverArcsWithFlow()
        {
            var graph = GraphLayoutRunTests.BehindTheLicenceCheck();
            GraphAlgorithms.Vertex s = graph.CreateNode(), x = graph.CreateNode(), y = graph.CreateNode(), t = graph.CreateNode();
            GraphAlgorithms.IMutablePropertyStore capacities = graph.CreateEdgeMap(), flows = graph.CreateEdgeMap();
            foreach (GraphAlgorithms.Edge arc in new[] { graph.CreateEdge(s, x), graph.CreateEdge(x, y), graph.CreateEdge(y, t), graph.CreateEdge(s, y) })
            {
                capacities.SetInt(arc, 1);
            }
            GraphAlgorithms.IMutableStore sourceSide = graph.CreateNodeMap();

            Assert.Equal(1, GraphAlgorithms.FlowSearch.ComputeMinCutPartition(graph, s, t, capacities, flows, sourceSide));
            Assert.Equal(new[] { true, true, true, false }, new[] { s, x, y, t }.Select(sourceSide.GetBoolValue).ToArray());
        }

        // The degree-bounded layouts keep their nodes in a bucket queue: Min only looks, Remove
        // and Clear leave the queue with nothing in it.
        [Fact]
        public void ABucketQueuesMinLeavesTheNodeQueued()
        {
            var graph = GraphLayoutRunTests.BehindTheLicenceCheck();
            GraphAlgorithms.Vertex a = graph.CreateNode(), b = graph.CreateNode();
            var queue = new Algorithms.NodeBucketQueue(graph);
            queue.Add(a, 1);
            queue.Add(b, 2);

            Assert.Same(a, queue.Min);
            Assert.Same(a, queue.DequeueMin());
        }

        [Fact]
        public void ABucketQueueIsEmptyOnceItsLastNodeIsRemovedOrItIsCleared()
        {
            var graph = GraphLayoutRunTests.BehindTheLicenceCheck();
            GraphAlgorithms.Vertex a = graph.CreateNode(), b = graph.CreateNode();
            var queue = new Algorithms.NodeBucketQueue(graph);
            queue.Add(a, 1);
            queue.Remove(a);
            Assert.True(queue.Empty);

            queue.Add(b, 3);
            queue.Clear();
            Assert.False(queue.Contains(b));
        }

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
    }
}
