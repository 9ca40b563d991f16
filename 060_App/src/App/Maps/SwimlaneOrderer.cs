/*
 * Orders swimlanes so that lanes linked by edges or by shared groups end up close together. A lane
 * graph gets one node per distinct swimlane data object and one weighted edge per linked pair of
 * lanes. Depending on the mode, each input edge adds 1 and each group holding nodes of both lanes
 * adds 10. Several rounds start from a random order, with rearrangeable lanes shuffled among fixed
 * lanes that keep their sorted order. Each round improves its order by swapping neighbors while
 * the sum of weight times squared position distance drops, and the best positions are written back
 * into each SwimlaneData.
 */
using System;

namespace App.Maps {
    
    
    internal class SwimlaneOrderer {
        
        /// <summary>
        /// Added to a lane pair for each group whose non-group descendants include nodes of both
        /// lanes.
        /// </summary>
        private const int GroupEdgeWeight = 10;
        
        /// <summary>
        /// Added to a lane pair for each input edge between them.
        /// </summary>
        private const int EdgeWeight = 1;
        
        public SwimlaneOrderer() {
        }
        
        public static void OptimizeOrdering(GraphAlgorithms.Graph2 graph, GraphAlgorithms.ITypedAccessor swimlaneData) {
            // Runs five rounds with Alignment.Last as the weighting mode.
            SwimlaneOrderer.OptimizeSwimlanes(graph, swimlaneData, 5, Alignment.Last);
        }
        
        public static void OptimizeSwimlanes(GraphAlgorithms.Graph2 graph, GraphAlgorithms.ITypedAccessor swimlaneData, int iterations, Alignment mode) {
            // A null graph or accessor leaves everything unchanged. Every non-null value from
            // swimlaneData must be a SwimlaneData, since lanes are cast to it below.
            if (((graph != null) 
                        && (swimlaneData != null))) {
                GraphAlgorithms.Graph2 laneGraph = new GraphAlgorithms.Graph2();
                GraphAlgorithms.IMutablePropertyStore edgeWeights = laneGraph.CreateEdgeMap();
                GraphAlgorithms.IMutableStore laneInfo = laneGraph.CreateNodeMap();
                SwimlaneOrderer.BuildLaneGraph(laneGraph, edgeWeights, graph, swimlaneData, laneInfo, ((sbyte)(mode)));
                int[] positions = new int[laneGraph.NodeCount];
                int[] bestPositions = new int[laneGraph.NodeCount];
                double bestCost = Double.MaxValue;
                Algorithms.RandomSampler random = new Algorithms.RandomSampler(7);
                GraphAlgorithms.IMutableStore isFixed = Algorithms.MapFactory.NodeMapFromBools(new bool[laneGraph.NodeCount]);
                GraphAlgorithms.NodeList movableLanes = new GraphAlgorithms.NodeList();
                GraphAlgorithms.NodeList fixedLanes = new GraphAlgorithms.NodeList();
                for (GraphAlgorithms.INodeCursor nodeCursor = laneGraph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance()) {
                    GraphAlgorithms.Vertex lane = nodeCursor.Node;
                    SwimlaneOrderer.SwimlaneData data = ((SwimlaneOrderer.SwimlaneData)(laneInfo.GetValue(lane)));
                    if (data.AllowRearrangement) {
                        movableLanes.Add(lane);
                        isFixed.SetBool(lane, false);
                    }
                    else {
                        fixedLanes.Add(lane);
                        isFixed.SetBool(lane, true);
                    }
                }
                GraphAlgorithms.Vertex[] movable = movableLanes.ToArray2();
                GraphAlgorithms.Vertex[] fixedNodes = fixedLanes.ToArray2();
                GraphAlgorithms.IMutableStore comparerData = laneInfo;
                System.Collections.IComparer comparer = new SwimlaneOrderer.SwimlanePosComparer(comparerData);
                // Fixed lanes are sorted by their current SwimlanePos, and MergeOrder keeps that
                // order. The swap loop never swaps two fixed lanes, so fixed lanes keep their
                // relative order in every result, though their absolute positions may change.
                GraphLayout.ArraySorter.Sort(fixedNodes, comparer);
                GraphAlgorithms.Vertex[] order = SwimlaneOrderer.MergeOrder(movable, fixedNodes, random);
                // Each round rebuilds positions from the current order, descends by neighbor swaps
                // and keeps the positions if the cost is lower than the best so far; a tie keeps
                // the earlier result.
                for (int iteration = 0; (iteration < iterations); iteration++) {
                    for (int i = 0; (i < order.Length); i++) {
                        positions[order[i].Index] = i;
                    }
                    double cost = SwimlaneOrderer.ComputeCost(laneGraph, edgeWeights, positions);
                    bool swapped;
                    // A swap is made only when it strictly lowers the cost, so the loop ends once
                    // a full pass finds no improving neighbor pair. cost is adjusted by each delta
                    // rather than recomputed.
                    do {
                        swapped = false;
                        for (int j = 1; (j < order.Length); j++) {
                            if (((isFixed.GetBoolValue(order[(j - 1)]) == false) || (isFixed.GetBoolValue(order[j]) == false))) {
                                double delta = SwimlaneOrderer.ComputeSwapDelta(order[(j - 1)], order[j], positions, edgeWeights);
                                if ((delta < 0)) {
                                    // The left lane moves one slot right and the right lane one
                                    // slot left, keeping positions in step with order.
                                    positions[order[(j - 1)].Index] = (positions[order[(j - 1)].Index] + 1);
                                    positions[order[j].Index] = (positions[order[j].Index] - 1);
                                    GraphAlgorithms.Vertex swap = order[(j - 1)];
                                    order[(j - 1)] = order[j];
                                    order[j] = swap;
                                    cost = (cost + delta);
                                    swapped = true;
                                }
                            }
                        }
                    } while (swapped);
                    if ((bestCost > cost)) {
                        for (int k = 0; (k < positions.Length); k++) {
                            bestPositions[k] = positions[k];
                        }
                        bestCost = cost;
                    }
                    // A fresh random order for the next round; after the last round it goes
                    // unused.
                    order = SwimlaneOrderer.MergeOrder(movable, fixedNodes, random);
                }
                for (GraphAlgorithms.INodeCursor resultCursor = laneGraph.GetNodeCursor(); resultCursor.IsValid; 
                    resultCursor.Advance()) {
                    GraphAlgorithms.Vertex lane = resultCursor.Node;
                    SwimlaneOrderer.SwimlaneData laneData = ((SwimlaneOrderer.SwimlaneData)(laneInfo.GetValue(lane)));
                    // Every lane, fixed or not, gets its position from the best round.
                    laneData.SwimlanePos = bestPositions[lane.Index];
                }
                laneGraph.RegisterNodeMap(laneInfo);
                laneGraph.RegisterEdgeMap(edgeWeights);
                laneGraph.Clear();
            }
        }
        
        /// <summary>
        /// Shuffles the movable array in place, then fills the order slot by slot. The next movable
        /// lane is taken with a chance equal to the share of movable lanes still left, otherwise
        /// the next fixed lane. Example: with 2 movable and 1 fixed lane left, a movable lane is
        /// taken when NextInt(3) is below 2.
        /// </summary>
        private static GraphAlgorithms.Vertex[] MergeOrder(
                    GraphAlgorithms.Vertex[] movable, 
                    GraphAlgorithms.Vertex[] fixedNodes, 
                    Algorithms.RandomSampler random) {
            random.Shuffle(movable);
            GraphAlgorithms.Vertex[] order = new GraphAlgorithms.Vertex[(movable.Length + fixedNodes.Length)];
            int movableIndex = 0;
            int fixedIndex = 0;
            for (int i = 0; (i < order.Length); i++) {
                int remaining = ((movable.Length - movableIndex) 
                            + (fixedNodes.Length - fixedIndex));
                if ((random.NextInt(remaining) 
                            < (movable.Length - movableIndex))) {
                    order[i] = movable[movableIndex++];
                }
                else {
                    order[i] = fixedNodes[fixedIndex++];
                }
            }
            return order;
        }
        
        private static void BuildLaneGraph(
                    GraphAlgorithms.Graph2 laneGraph, 
                    GraphAlgorithms.IMutablePropertyStore edgeWeights, 
                    GraphAlgorithms.Graph2 graph, 
                    GraphAlgorithms.ITypedAccessor swimlaneData, 
                    GraphAlgorithms.IMutableStore laneInfo, 
                    int mode) {
            // One lane node per distinct non-null data object, as the HashMap compares keys; input
            // nodes without data take no part.
            zaldaNia.yFiles.Util.IMap laneNodes = new GraphLayout.HashMap();
            for (GraphAlgorithms.INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance()) {
                GraphAlgorithms.Vertex node = nodeCursor.Node;
                object data = swimlaneData.GetValue(node);
                if (((data != null) 
                            && (laneNodes.ContainsKey(data) == false))) {
                    GraphAlgorithms.Vertex lane = laneGraph.CreateNode();
                    laneNodes.Put(data, lane);
                    laneInfo.SetObject(lane, data);
                }
            }
            // Lane edges are stored under [lower index][higher index], so each lane pair gets at
            // most one edge. That edge is shared by both weight passes and accumulates their
            // weights.
            GraphAlgorithms.Edge[][] laneEdges = ((GraphAlgorithms.Edge[][])(GraphLayout.UtilityHelpers.CreateJaggedArray(typeof(GraphAlgorithms.Edge), laneGraph.NodeCount, laneGraph.NodeCount)));
            // The numeric mode selects the weights: 0 input edges only, 1 groups only, 2 both;
            // other values add no weights.
            if (((mode == 1) 
                        || (mode == 2))) {
                SwimlaneOrderer.AddGroupWeights(graph, laneGraph, swimlaneData, laneNodes, edgeWeights, laneEdges);
            }
            if (((mode == 0) 
                        || (mode == 2))) {
                SwimlaneOrderer.AddEdgeWeights(graph, laneGraph, swimlaneData, laneNodes, edgeWeights, laneEdges);
            }
        }
        
        private static void AddEdgeWeights(
                    GraphAlgorithms.Graph2 graph, 
                    GraphAlgorithms.Graph2 laneGraph, 
                    GraphAlgorithms.ITypedAccessor swimlaneData, 
                    zaldaNia.yFiles.Util.IMap laneNodes, 
                    GraphAlgorithms.IMutablePropertyStore edgeWeights, 
                    GraphAlgorithms.Edge[][] laneEdges) {
            GraphAlgorithms.Vertex[] lanes = laneGraph.GetNodeArray();
            for (GraphAlgorithms.IEdgeCursor edgeCursor = graph.GetEdgeCursor(); edgeCursor.IsValid; edgeCursor.Advance()) {
                GraphAlgorithms.Edge edge = edgeCursor.Edge;
                object sourceData = swimlaneData.GetValue(edge.Source);
                object targetData = swimlaneData.GetValue(edge.Target);
                if (((sourceData != null) 
                            && (targetData != null))) {
                    GraphAlgorithms.Vertex sourceLane = ((GraphAlgorithms.Vertex)(laneNodes.Get(sourceData)));
                    GraphAlgorithms.Vertex targetLane = ((GraphAlgorithms.Vertex)(laneNodes.Get(targetData)));
                    // Edges within one lane do not affect the ordering and are skipped. Example:
                    // three input edges between lanes A and B give their lane edge weight 3.
                    if ((sourceLane != targetLane)) {
                        int low = Math.Min(sourceLane.Index, targetLane.Index);
                        int high = Math.Max(sourceLane.Index, targetLane.Index);
                        if ((laneEdges[low][high] == null)) {
                            GraphAlgorithms.Edge laneEdge = laneGraph.CreateEdge(lanes[low], lanes[high]);
                            laneEdges[low][high] = laneEdge;
                            edgeWeights.SetInt(laneEdge, SwimlaneOrderer.EdgeWeight);
                        }
                        else {
                            GraphAlgorithms.Edge existingEdge = laneEdges[low][high];
                            int weight = edgeWeights.GetIntValue(existingEdge);
                            edgeWeights.SetInt(existingEdge, (weight + SwimlaneOrderer.EdgeWeight));
                        }
                    }
                }
            }
        }
        
        private static void AddGroupWeights(
                    GraphAlgorithms.Graph2 graph, 
                    GraphAlgorithms.Graph2 laneGraph, 
                    GraphAlgorithms.ITypedAccessor swimlaneData, 
                    zaldaNia.yFiles.Util.IMap laneNodes, 
                    GraphAlgorithms.IMutablePropertyStore edgeWeights, 
                    GraphAlgorithms.Edge[][] laneEdges) {
            // Without grouping there are no groups to weigh.
            if ((Ranking.GroupTree.IsGrouped(graph) == false)) {
                return;
            }
            Ranking.GroupTree groupTree = new Ranking.GroupTree(graph);
            // Marks lanes already collected for the current group, so each lane enters groupLanes
            // at most once per group.
            GraphAlgorithms.IMutableStore marked = laneGraph.CreateNodeMap();
            for (GraphAlgorithms.INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance()) {
                GraphAlgorithms.Vertex node = nodeCursor.Node;
                if (groupTree.IsGroupNode(node)) {
                    GraphAlgorithms.NodeList groupLanes = new GraphAlgorithms.NodeList();
                    for (GraphAlgorithms.INodeCursor childCursor = groupTree.GetDescendants(node).GetNodeCursor(); childCursor.IsValid; childCursor.Advance()) {
                        GraphAlgorithms.Vertex child = childCursor.Node;
                        // Group nodes among the descendants contribute no lane themselves; only
                        // ordinary nodes with data do.
                        if ((groupTree.IsGroupNode(child) == false)) {
                            object data = swimlaneData.GetValue(child);
                            if ((data != null)) {
                                GraphAlgorithms.Vertex lane = ((GraphAlgorithms.Vertex)(laneNodes.Get(data)));
                                if ((marked.GetBoolValue(lane) == false)) {
                                    groupLanes.Add(lane);
                                    marked.SetBool(lane, true);
                                }
                            }
                        }
                    }
                    GraphAlgorithms.Vertex[] lanes = groupLanes.ToArray2();
                    // Every unordered pair of the group's lanes gets GroupEdgeWeight added, so a
                    // pair shared by two group nodes ends with at least 20.
                    for (int i = 0; (i < (lanes.Length - 1)); i++) {
                        GraphAlgorithms.Vertex first = lanes[i];
                        for (int j = (i + 1); (j < lanes.Length); j++) {
                            GraphAlgorithms.Vertex second = lanes[j];
                            GraphAlgorithms.Vertex low = ((first.Index < second.Index) ? first : second);
                            GraphAlgorithms.Vertex high = ((first.Index < second.Index) ? second : first);
                            if ((laneEdges[low.Index][high.Index] == null)) {
                                GraphAlgorithms.Edge laneEdge = laneGraph.CreateEdge(low, high);
                                laneEdges[low.Index][high.Index] = laneEdge;
                                edgeWeights.SetInt(laneEdge, SwimlaneOrderer.GroupEdgeWeight);
                            }
                            else {
                                GraphAlgorithms.Edge existingEdge = laneEdges[low.Index][high.Index];
                                int weight = edgeWeights.GetIntValue(existingEdge);
                                edgeWeights.SetInt(existingEdge, (weight + SwimlaneOrderer.GroupEdgeWeight));
                            }
                        }
                    }
                    // Clears the marks so the next group starts from an unmarked state.
                    for (GraphAlgorithms.INodeCursor resetCursor = groupLanes.GetNodeCursor(); resetCursor.IsValid; resetCursor.Advance()) {
                        marked.SetBool(resetCursor.Node, false);
                    }
                }
            }
            laneGraph.RegisterNodeMap(marked);
        }
        
        /// <summary>
        /// Computes the cost change if left (position p) and right (position p+1) trade places.
        /// Left's edges are measured from p+1 instead of p, and right's from p instead of p+1. The
        /// edge between the two is skipped because their distance stays 1. Example: left at 2 with
        /// weight 1 to a lane at 5 gives 4 − 9 = −5. Right at 3 with weight 10 to a lane at 0 gives
        /// 10 × (4 − 9) = −50. The total −55 makes the swap worthwhile.
        /// </summary>
        private static double ComputeSwapDelta(GraphAlgorithms.Vertex left, GraphAlgorithms.Vertex right, int[] positions, GraphAlgorithms.ITypedAccessor edgeWeights) {
            int delta = 0;
            int leftPos = positions[left.Index];
            int rightPos = positions[right.Index];
            for (GraphAlgorithms.IEdgeCursor leftEdges = left.EnumerateIncidentEdges(); leftEdges.IsValid; leftEdges.Advance()) {
                GraphAlgorithms.Edge edge = leftEdges.Edge;
                int otherPos = positions[edge.GetOpposite(left).Index];
                if ((otherPos != rightPos)) {
                    delta = (int)(delta + (edgeWeights.GetIntValue(edge) * (SwimlaneOrderer.SquaredDistance((leftPos + 1), otherPos) - SwimlaneOrderer.SquaredDistance(leftPos, otherPos))));
                }
            }
            for (GraphAlgorithms.IEdgeCursor rightEdges = right.EnumerateIncidentEdges(); rightEdges.IsValid; rightEdges.Advance()) {
                GraphAlgorithms.Edge edge = rightEdges.Edge;
                int otherPos = positions[edge.GetOpposite(right).Index];
                if ((otherPos != leftPos)) {
                    delta = (int)(delta + (edgeWeights.GetIntValue(edge) * (SwimlaneOrderer.SquaredDistance((rightPos - 1), otherPos) - SwimlaneOrderer.SquaredDistance(rightPos, otherPos))));
                }
            }
            return delta;
        }
        
        /// <summary>
        /// Sums weight times squared position distance over each edge in every lane's in-edge list.
        /// The result seeds the running cost that swap deltas adjust and that rounds are compared
        /// by.
        /// </summary>
        private static double ComputeCost(GraphAlgorithms.Graph2 laneGraph, GraphAlgorithms.ITypedAccessor edgeWeights, int[] positions) {
            double cost = 0;
            for (GraphAlgorithms.INodeCursor nodeCursor = laneGraph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance()) {
                GraphAlgorithms.Vertex lane = nodeCursor.Node;
                int lanePos = positions[lane.Index];
                for (GraphAlgorithms.IEdgeCursor edgeCursor = lane.EnumerateInEdgeList(); edgeCursor.IsValid; edgeCursor.Advance()) {
                    GraphAlgorithms.Edge edge = edgeCursor.Edge;
                    int targetPos = positions[edge.Target.Index];
                    cost = (cost + (edgeWeights.GetIntValue(edge) * SwimlaneOrderer.SquaredDistance(lanePos, targetPos)));
                }
            }
            return cost;
        }
        
        /// <summary>
        /// Example: positions 1 and 4 give 9.
        /// </summary>
        private static double SquaredDistance(int first, int second) => Math.Pow(((double)(Math.Abs((first - second)))), 2);
        
        /// <summary>
        /// Per-lane input and output: SwimlanePos is read to sort fixed lanes and is then
        /// overwritten with the chosen position. AllowRearrangement decides whether the lane is
        /// shuffled or stays in the fixed order.
        /// </summary>
        public class SwimlaneData {
            
            private int swimlanePos;
            
            private bool allowRearrangement;
            
            public SwimlaneData(int swimlanePos, bool allowRearrangement) {
                this.swimlanePos = swimlanePos;
                this.allowRearrangement = allowRearrangement;
            }
            
            public virtual int SwimlanePos {
                get {
                    return this.swimlanePos;
                }
                set {
                    this.swimlanePos = value;
                }
            }
            
            public virtual bool AllowRearrangement {
                get {
                    return this.allowRearrangement;
                }
                set {
                    this.allowRearrangement = value;
                }
            }
        }
        
        /// <summary>
        /// Sorts lanes ascending by SwimlanePos; equal positions compare as 0.
        /// </summary>
        private sealed class SwimlanePosComparer : System.Collections.IComparer {
            
            private readonly GraphAlgorithms.IMutableStore laneInfo;
            
            public SwimlanePosComparer(GraphAlgorithms.IMutableStore laneInfo) {
                this.laneInfo = laneInfo;
            }
            
            int System.Collections.IComparer.Compare(object x, object y) {
                SwimlaneOrderer.SwimlaneData first = ((SwimlaneOrderer.SwimlaneData)(this.laneInfo.GetValue(x)));
                SwimlaneOrderer.SwimlaneData second = ((SwimlaneOrderer.SwimlaneData)(this.laneInfo.GetValue(y)));
                if ((first.SwimlanePos > second.SwimlanePos)) {
                    return 1;
                }
                if ((first.SwimlanePos < second.SwimlanePos)) {
                    return -1;
                }
                return 0;
            }
        }
    }
}
