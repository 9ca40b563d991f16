/*
 * Assigns an orthogonal shape string to every edge of a layout graph's orthogonal representation,
 * made of direction characters '^', '>', '_', '<' and '+'. Exit drives the work: it presets shapes
 * and a "selected" flag at each node from edge side labels (1 = left, 2 = right) and the primary,
 * secondary and tertiary marks. It then prices each edge, collects routes and runs
 * KandinskyBendAssigner on those maps. Finally it picks a start edge and lets the representation
 * compute the final shapes. All the setters must be called before Exit. Throughout, each edge's
 * shape is kept equal to the reverse of its opposite edge's shape.
 */
namespace GraphLayout
{
    using System;
    using System.Text;
    using App.Maps;
    using GraphAlgorithms;

    /// <summary>
    /// Holds the inputs supplied through the setters and applies them in one pass when Exit runs.
    /// </summary>
    internal class OrthogonalRouter3 : IStateReader
    {
        /// <summary>
        /// Named cost levels. AssignEdgeCosts writes the matching literal values: 700 for
        /// primary-marked edges, 500 for sided edges, 1 for unblocked edges and 5 for blocked ones.
        /// </summary>
        public const int UnitCost = 1;
        public const int StraightCost = 700;
        public const int BendCost = 500;
        public const int TurnCost = 5;
        public const int ShiftCost = 500;
        public const int ExcludedCost = 5000;
        public const int ZeroCost = 0;
        public const int MinimumCost = 1;
        /// <summary>
        /// Set by SetState from the representation's graph, which must be a LayoutGraph or the cast
        /// throws.
        /// </summary>
        protected LayoutGraph Graph;
        protected OrthogonalRepresentation Embedding;
        /// <summary>
        /// Read for both an edge and its opposite in AssignEdgeCosts; either one being true raises
        /// that edge's cost.
        /// </summary>
        protected ITypedAccessor blockers;
        /// <summary>
        /// Passed to the bend assigner as its bends-disabled flag.
        /// </summary>
        protected bool ShouldCompact;
        /// <summary>
        /// Supplies each edge's side label (0 none, 1 left, 2 right) and each node's first outgoing
        /// and first incoming edge.
        /// </summary>
        private EdgeOrientation edgeDirections;
        /// <summary>
        /// True on an edge or its opposite forces a cost of 700 and anchors the middle edge at a
        /// node.
        /// </summary>
        private IMutablePropertyStore primaryMarks;
        private IMutablePropertyStore secondaryMarks;
        private IMutablePropertyStore tertiaryMarks;
        /// <summary>
        /// Per-node flag: when true, non-middle edges get the two-character shapes such as "&lt;^"
        /// instead of the three-character ones.
        /// </summary>
        private IMutableStore nodeOrientations;
        /// <summary>
        /// Defaults to Up and is forwarded to ComputeShapes with the start edge.
        /// </summary>
        private Direction side;
        /// <summary>
        /// Copied from the bend assigner at the end of Exit; stays 0 until Exit has run.
        /// </summary>
        private int index;
        internal IMutablePropertyStore auxiliaryMarks;
        /// <summary>
        /// Handed to the bend assigner as its Solver; a MinCostFlowSolver unless replaced through
        /// SetOptions.
        /// </summary>
        protected IPathCost pathCost;
        public OrthogonalRouter3()
        {
            this.side = Direction.Up;
            this.auxiliaryMarks = null;
            this.pathCost = new global::MinCostFlowSolver();
            return;
        }
        public virtual void SetSides(Direction direction)
        {
            this.side = direction;
            return;
        }
        /// <summary>
        /// Must run before Exit, because Exit reads Graph and Embedding from the values stored
        /// here.
        /// </summary>
        public virtual void SetState(OrthogonalRepresentation representation)
        {
            this.Embedding = representation;
            this.Graph = (LayoutGraph)representation.Graph();
            return;
        }
        public virtual void SetEdgeDirections(EdgeOrientation orientation)
        {
            this.edgeDirections = orientation;
            return;
        }
        public virtual void SetPrimaryMarks(IMutablePropertyStore marks)
        {
            this.primaryMarks = marks;
            return;
        }
        public virtual void SetNodeOrientations(IMutableStore orientations)
        {
            this.nodeOrientations = orientations;
            return;
        }
        public virtual int GetIndex()
        {
            return this.index;
        }
        public virtual void SetBlockers(ITypedAccessor accessor)
        {
            this.blockers = accessor;
            return;
        }
        public virtual void SetSecondaryMarks(IMutablePropertyStore marks)
        {
            this.secondaryMarks = marks;
            return;
        }
        public virtual void SetTertiaryMarks(IMutablePropertyStore marks)
        {
            this.tertiaryMarks = marks;
            return;
        }
        public virtual void SetShouldCompact(bool compact)
        {
            this.ShouldCompact = compact;
            return;
        }
        public virtual IPathCost GetOptions()
        {
            return this.pathCost;
        }
        public virtual void SetOptions(IPathCost options)
        {
            this.pathCost = options;
            return;
        }
        /// <summary>
        /// Runs the full pipeline in a fixed order: preset shapes, then costs, then route
        /// collection, then bend assignment, then final shape computation. The conflict listener
        /// stays attached across all of these steps.
        /// </summary>
        public virtual void Exit()
        {
            // Scratch edge maps: which edges may bend and the cost of each edge, both filled
            // before the bend assigner reads them.
            IMutablePropertyStore selected =  this.Graph.CreateEdgeMap();
            IMutablePropertyStore costs =  this.Graph.CreateEdgeMap();
            // The representation's base graph must be an EdgeRecoverer, or the cast throws.
            EdgeRecoverer recoverer = (EdgeRecoverer)this.Embedding.BaseGraph();
            IArrayMutator conflictRule =     new ConflictRuleOne(recoverer, this.primaryMarks, this.secondaryMarks, selected, costs);
            // Attached before any shape or cost is written so the rule is notified of changes made
            // during the run; it is detached near the end.
            recoverer.AddListener(conflictRule);
            // AssignInitialShapes fills selected and writes preset shapes into the representation,
            // which the later steps read.
            this.AssignInitialShapes(selected);
            this.AssignEdgeCosts(costs);
            RouteCollector collector =   new RouteCollector();
            collector.RoutingData(this.Embedding);
            collector.SideMap(this.edgeDirections);
            // The route collector fills this node map from the representation and the side labels;
            // the bend assigner then consumes it.
            IMutableStore nodeData =   this.Graph.CreateNodeMap();
            collector.CollectRoutes(nodeData);
            KandinskyBendAssigner bendAssigner =   new KandinskyBendAssigner();
            bendAssigner.SetState(this.Embedding);
            bendAssigner.SetCostProvider(costs);
            bendAssigner.SetNodeData(nodeData);
            bendAssigner.SetSelectedEdges(selected);
            bendAssigner.SetBendsDisabled(this.ShouldCompact);
            bendAssigner.Solver = this.pathCost;
            // The bend assigner fills this map, and ComputeShapes reads it afterwards.
            IMutablePropertyStore weights =   this.Graph.CreateEdgeMap();
            bendAssigner.SetWeights(weights);
            bendAssigner.Exit();
            // Falls back to the graph's first edge unless the loop finds an edge with no secondary
            // mark, a non-zero side label and a shape of exactly "^".
            Edge startEdge =   this.Graph.FirstEdge;
            IEdgeCursor edgeCursor =   this.Graph.GetEdgeCursor();
            while (edgeCursor.IsValid)
            {
                Edge edge =   edgeCursor.Edge;
                string shape =  this.Embedding.GetShape(edge);
                if (this.IsSidedUnmarkedEdge(edge) && shape != null && shape.Equals("^"))
                {
                    startEdge = edge;
                    break;
                }
                edgeCursor.Advance();
            }
            // Final shapes are computed from the assigner's weights, starting at the chosen edge
            // and side.
            this.Embedding.ComputeShapes(weights, startEdge, this.side);
            this.Embedding.RemoveReversedBends();
            this.index =  bendAssigner.GetIndex();
            this.Embedding.CheckConsistency();
            // Detaches the listener, then passes every scratch map back to the graph through its
            // register methods once nothing reads them.
            recoverer.RemoveListener(conflictRule);
            this.Graph.RegisterEdgeMap(weights);
            this.Graph.RegisterEdgeMap(costs);
            this.Graph.RegisterEdgeMap(selected);
            this.Graph.RegisterNodeMap(nodeData);
            return;
        }
        /// <summary>
        /// True only for an edge with no secondary mark whose side label is 1 or 2.
        /// </summary>
        private bool IsSidedUnmarkedEdge(Edge edge)
        {
            if (!this.secondaryMarks.GetBoolValue(edge))
            {
                return (this.edgeDirections.GetEdgeLabel(edge) !=    0);
            }
            return false;
        }
        private bool IsLeftSide(Edge edge)
        {
            return (this.edgeDirections.GetEdgeLabel(edge) ==    1);
        }
        private bool IsRightSide(Edge edge)
        {
            return (this.edgeDirections.GetEdgeLabel(edge) ==    2);
        }
        /// <summary>
        /// Same as IsLeftSide or IsRightSide: label 1 returns true directly, otherwise the result
        /// is whether the label is 2.
        /// </summary>
        private bool HasSide(Edge edge)
        {
            if (this.edgeDirections.GetEdgeLabel(edge) !=    1)
            {
                return (this.edgeDirections.GetEdgeLabel(edge) ==    2);
            }
            return true;
        }
        /// <summary>
        /// A mark on either direction of an edge counts, so an edge and its opposite always give
        /// the same answer.
        /// </summary>
        private bool IsPrimaryMarked(Edge edge)
        {
            Edge opposite =   this.Embedding.OppositeEdge(edge);
            if (!this.primaryMarks.GetBoolValue(edge))
            {
                return this.primaryMarks.GetBoolValue(opposite);
            }
            return true;
        }
        private bool IsTertiaryMarked(Edge edge)
        {
            Edge opposite =   this.Embedding.OppositeEdge(edge);
            if (!this.tertiaryMarks.GetBoolValue(edge))
            {
                return this.tertiaryMarks.GetBoolValue(opposite);
            }
            return true;
        }
        /// <summary>
        /// Each edge gets exactly one cost, checked in priority order. Primary mark gives 700, then
        /// side label 1 or 2 gives 500, then no blocker on either direction gives 1. Anything left
        /// gets 5.
        /// </summary>
        private void AssignEdgeCosts(IMutablePropertyStore costs)
        {
            IEdgeCursor edgeCursor =   this.Graph.GetEdgeCursor();
            while (edgeCursor.IsValid)
            {
                Edge edge =   edgeCursor.Edge;
                if (this.IsPrimaryMarked(edge))
                {
                    costs.SetInt(edge, 700);
                }
                else if (this.HasSide(edge))
                {
                    costs.SetInt(edge, 500);
                }
                else if (!this.blockers.GetBoolValue(edge) &&    !this.blockers.GetBoolValue(this.Embedding.OppositeEdge(edge)))
                {
                    costs.SetInt(edge, 1);
                }
                else
                {
                    costs.SetInt(edge, 5);
                }
                edgeCursor.Advance();
            }
            return;
        }
        /// <summary>
        /// Builds preset shapes in stages, and each stage reads the results of the one before. The
        /// stages are: per-node fans at non-convex nodes, then fixed patterns at convex nodes, then
        /// a join of each edge's two halves, then a consistency check. After that come collapsing
        /// repeated characters, stripping a shared first turn at convex nodes, and trimming
        /// redundant patterns.
        /// </summary>
        private void AssignInitialShapes(IMutablePropertyStore selected)
        {
            // Indexed by edge.Index. shapes holds the part assigned at an edge's own node;
            // reverseShapes holds the reversed part written through the opposite edge.
            string[] shapes =   new string[this.Graph.EdgeCount];
            string[] reverseShapes =   new string[this.Graph.EdgeCount];
            INodeCursor nodeCursor =   this.Graph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                Vertex node =   nodeCursor.Node;
                // Non-convex nodes get a fan of edges on the left of the first outgoing edge and
                // on the right of the first incoming edge.
                if (!this.Embedding.IsConvex(node))
                {
                    Edge firstOut =   this.edgeDirections.GetFirstOutgoing(node);
                    if (firstOut != null)
                    {
                        int middle =    -1;
                        ObjectList tertiaryPositions =     new ObjectList();
                        int count =    0;
                        IEdgeCursor edges =   node.EnumerateInEdgeListFrom(firstOut);
                        // Scans the whole cyclic edge list from firstOut. count ends at the last
                        // left-side position, middle at the last primary-marked left edge, and
                        // tertiary-marked left positions are collected in order.
                        for (int position =    0; position < edges.Size; position++)
                        {
                            Edge edge =   edges.Edge;
                            if (this.IsLeftSide(edge))
                            {
                                count = position;
                                if (this.IsPrimaryMarked(edge))
                                {
                                    middle = position;
                                }
                                if (this.IsTertiaryMarked(edge))
                                {
                                    tertiaryPositions.Add(position);
                                }
                            }
                            edges.MoveForwardWrap();
                        }
                        // count becomes the number of edges from firstOut through the last
                        // left-side edge. With no left-side edge it is 1, so firstOut alone still
                        // gets a shape.
                        count++;
                        // With no primary edge, middle is the lower-median tertiary position, or
                        // else count / 2. For example, 4 edges give middle 2 and 5 edges give
                        // middle 2.
                        if (middle < 0)
                        {
                            if (tertiaryPositions.Count > 0)
                            {
                                int center =    (tertiaryPositions.Count - 1) /    2;
                                middle =    UtilityHelpers.ConvertToInt32((IConvertible)tertiaryPositions.GetAt(center));
                            }
                            else
                            {
                                middle = count /   2;
                            }
                        }
                        // Restarts at firstOut and shapes only the first count edges. Edges before
                        // middle turn one way, edges after it turn the other, and all of them are
                        // marked selected.
                        edges = node.EnumerateInEdgeListFrom(firstOut);
                        for (int position =    0; position < count; position++)
                        {
                            Edge edge =   edges.Edge;
                            string shape =    null;
                            if (position < middle)
                            {
                                if (!this.nodeOrientations.GetBoolValue(node))
                                {
                                    if (this.IsLeftSide(edge))
                                    {
                                        shape = "^<^";
                                    }
                                    else
                                    {
                                        shape = "^<+";
                                    }
                                }
                                else
                                {
                                    shape = "<^";
                                }
                                selected.SetBool(edge, true);
                            }
                            // An oriented node with an even count bends its middle edge too.
                            // Otherwise the middle edge goes straight ("^" or "^+") and is the
                            // only one not selected.
                            if (position == middle)
                            {
                                if (this.nodeOrientations.GetBoolValue(node) && (count % 2) !=    1)
                                {
                                    shape = "<^";
                                    selected.SetBool(edge, true);
                                }
                                else
                                {
                                    if (this.IsLeftSide(edge))
                                    {
                                        shape = "^";
                                    }
                                    else
                                    {
                                        shape = "^+";
                                    }
                                    selected.SetBool(edge, false);
                                }
                            }
                            if (position > middle)
                            {
                                if (!this.nodeOrientations.GetBoolValue(node))
                                {
                                    if (this.IsLeftSide(edge))
                                    {
                                        shape = "^>^";
                                    }
                                    else
                                    {
                                        shape = "^>+";
                                    }
                                }
                                else
                                {
                                    shape = ">^";
                                }
                                selected.SetBool(edge, true);
                            }
                            shapes[edge.Index] = shape;
                            // The opposite edge receives the reversed string, so the two
                            // directions of an edge describe the same path.
                            reverseShapes[this.Embedding.OppositeEdge(edge).Index] =    OrthogonalRepresentation.ReverseShape(shape);
                            edges.MoveForwardWrap();
                        }
                    }
                    // Mirrors the outgoing case for right-side edges around the first incoming
                    // edge, using '_' in place of '^'.
                    Edge firstIn =   this.edgeDirections.GetFirstIncoming(node);
                    if (firstIn != null)
                    {
                        int middle =    -1;
                        ObjectList tertiaryPositions =     new ObjectList();
                        int count =    0;
                        bool severalPrimary =    false;
                        IEdgeCursor edges =   node.EnumerateInEdgeListFrom(firstIn);
                        for (int position =    0; position < edges.Size; position++)
                        {
                            Edge edge =   edges.Edge;
                            if (this.IsRightSide(edge))
                            {
                                count = position;
                                if (this.IsPrimaryMarked(edge))
                                {
                                    // A second primary-marked right edge sets severalPrimary,
                                    // which discards the primary position as the middle.
                                    if (middle != -1)
                                    {
                                        severalPrimary = true;
                                    }
                                    middle = position;
                                }
                                if (this.IsTertiaryMarked(edge))
                                {
                                    tertiaryPositions.Add(position);
                                }
                            }
                            edges.MoveForwardWrap();
                        }
                        count++;
                        // Unlike the outgoing side, the fallback is the lower median (count - 1) /
                        // 2. For example, 4 edges give middle 1 here but 2 on the outgoing side. A
                        // tertiary median still takes precedence.
                        if (middle < 0)
                        {
                            middle = (count -   1) /    2;
                            if (tertiaryPositions.Count > 0)
                            {
                                int center =    (tertiaryPositions.Count - 1) /    2;
                                middle =    UtilityHelpers.ConvertToInt32((IConvertible)tertiaryPositions.GetAt(center));
                            }
                        }
                        else if (severalPrimary)
                        {
                            middle = (count -   1) /    2;
                        }
                        edges = node.EnumerateInEdgeListFrom(firstIn);
                        for (int position =    0; position < count; position++)
                        {
                            Edge edge =   edges.Edge;
                            string shape =    null;
                            if (position < middle)
                            {
                                if (!this.nodeOrientations.GetBoolValue(node))
                                {
                                    if (this.IsRightSide(edge))
                                    {
                                        shape = "_>_";
                                    }
                                    else
                                    {
                                        shape = "_>+";
                                    }
                                }
                                else
                                {
                                    shape = ">_";
                                }
                                selected.SetBool(edge, true);
                            }
                            else if (position == middle)
                            {
                                if (this.nodeOrientations.GetBoolValue(node) && (count % 2) !=    1)
                                {
                                    shape = ">_";
                                    selected.SetBool(edge, true);
                                }
                                else
                                {
                                    if (this.IsRightSide(edge))
                                    {
                                        shape = "_";
                                    }
                                    else
                                    {
                                        shape = "_+";
                                    }
                                    selected.SetBool(edge, false);
                                }
                            }
                            else if (position > middle)
                            {
                                if (!this.nodeOrientations.GetBoolValue(node))
                                {
                                    if (this.IsRightSide(edge))
                                    {
                                        shape = "_<_";
                                    }
                                    else
                                    {
                                        shape = "_<+";
                                    }
                                }
                                else
                                {
                                    shape = "<_";
                                }
                                selected.SetBool(edge, true);
                            }
                            shapes[edge.Index] = shape;
                            reverseShapes[this.Embedding.OppositeEdge(edge).Index] =    OrthogonalRepresentation.ReverseShape(shape);
                            edges.MoveForwardWrap();
                        }
                    }
                }
                nodeCursor.Advance();
            }
            // Convex nodes with a first outgoing edge must have exactly four edges. All four are
            // cleared from selected and get fixed shapes starting from firstOut.
            INodeCursor crossingCursor =   this.Graph.GetNodeCursor();
            while (crossingCursor.IsValid)
            {
                Vertex node =   crossingCursor.Node;
                Edge firstOut =   this.edgeDirections.GetFirstOutgoing(node);
                if (this.Embedding.IsConvex(node) &&   (firstOut != null))
                {
                    IEdgeCursor edges =   node.EnumerateInEdgeListFrom(firstOut);
                    if (edges.Size != 4)
                    {
                        throw new Exception("Node " + node + " is not a crossing!!");
                    }
                    Edge first =   edges.Edge;
                    selected.SetBool(first, false);
                    edges.MoveForwardWrap();
                    Edge second =   edges.Edge;
                    selected.SetBool(second, false);
                    edges.MoveForwardWrap();
                    Edge third =   edges.Edge;
                    selected.SetBool(third, false);
                    edges.MoveForwardWrap();
                    Edge fourth =   edges.Edge;
                    selected.SetBool(fourth, false);
                    // A left-side second edge makes two edges turn. The primary mark on it picks
                    // which pair turns: first and third, or second and fourth.
                    if (this.IsLeftSide(second))
                    {
                        if (this.IsPrimaryMarked(second))
                        {
                            shapes[first.Index] = "<^";
                            shapes[second.Index] = "^";
                            shapes[third.Index] = ">_";
                            shapes[fourth.Index] = "_";
                        }
                        else
                        {
                            shapes[first.Index] = "^";
                            shapes[second.Index] = ">^";
                            shapes[third.Index] = "_";
                            shapes[fourth.Index] = "<_";
                        }
                        reverseShapes[this.Embedding.OppositeEdge(first).Index] =    OrthogonalRepresentation.ReverseShape(shapes[first.Index]);
                        reverseShapes[this.Embedding.OppositeEdge(second).Index] =    OrthogonalRepresentation.ReverseShape(shapes[second.Index]);
                        reverseShapes[this.Embedding.OppositeEdge(third).Index] =    OrthogonalRepresentation.ReverseShape(shapes[third.Index]);
                        reverseShapes[this.Embedding.OppositeEdge(fourth).Index] =    OrthogonalRepresentation.ReverseShape(shapes[fourth.Index]);
                    }
                    else
                    {
                        shapes[first.Index] = "^";
                        shapes[third.Index] = "_";
                        reverseShapes[this.Embedding.OppositeEdge(first).Index] =    OrthogonalRepresentation.ReverseShape(shapes[first.Index]);
                        reverseShapes[this.Embedding.OppositeEdge(third).Index] =    OrthogonalRepresentation.ReverseShape(shapes[third.Index]);
                    }
                }
                crossingCursor.Advance();
            }
            // Joins the two halves: own part then the reversed opposite part. For example, "^>^"
            // and "_" give "^>^_". An edge with neither part keeps its existing shape.
            IEdgeCursor combineCursor =   this.Graph.GetEdgeCursor();
            while (combineCursor.IsValid)
            {
                Edge edge =   combineCursor.Edge;
                int edgeIndex =    edge.Index;
                if (shapes[edgeIndex] != null && reverseShapes[edgeIndex] != null)
                {
                    this.Embedding.SetShape(edge, shapes[edgeIndex] + reverseShapes[edgeIndex]);
                }
                else if (shapes[edgeIndex] != null)
                {
                    this.Embedding.SetShape(edge, shapes[edgeIndex]);
                }
                else if (reverseShapes[edgeIndex] != null)
                {
                    this.Embedding.SetShape(edge, reverseShapes[edgeIndex]);
                }
                combineCursor.Advance();
            }
            // Verifies that every shaped edge has a shaped opposite equal to its reverse, and
            // throws on the first mismatch.
            IEdgeCursor checkCursor =   this.Graph.GetEdgeCursor();
            while (checkCursor.IsValid)
            {
                Edge edge =   checkCursor.Edge;
                if (this.Embedding.GetShape(edge) != null)
                {
                    if (this.Embedding.GetShape(this.Embedding.OppositeEdge(edge)) == null)
                    {
                        throw new Exception("Reverse shape of " + edge + " is null !");
                    }
                    if (!this.Embedding.GetShape(edge).Equals(
OrthogonalRepresentation.ReverseShape(this.Embedding.GetShape(this.Embedding.OppositeEdge(edge)))))
                    {
                        throw new Exception("Reverse shape of " + edge + " shape: " +
   this.Embedding.GetShape(edge) + " = " + this.Embedding.GetShape(
this.Embedding.OppositeEdge(edge)));
                    }
                }
                checkCursor.Advance();
            }
            // Merges repeated characters from the join, for example "^>^^" becomes "^>^". The
            // opposite edge is then resynchronised.
            IEdgeCursor collapseCursor =   this.Graph.GetEdgeCursor();
            while (collapseCursor.IsValid)
            {
                Edge edge =   collapseCursor.Edge;
                string shape =   this.Embedding.GetShape(edge);
                if (shape != null)
                {
                    shape = this.CollapseRepeats(shape);
                    this.Embedding.SetShape(edge, shape);
                    this.Embedding.MirrorShapeToOpposite(edge);
                }
                collapseCursor.Advance();
            }
            // At every convex node, if all four shapes start with a turn in the same rotational
            // sense, that first character is dropped from each and the edges are deselected.
            INodeCursor straightenCursor =   this.Graph.GetNodeCursor();
            while (straightenCursor.IsValid)
            {
                Vertex node =   straightenCursor.Node;
                if (this.Embedding.IsConvex(node))
                {
                    IEdgeCursor edges =   node.EnumerateInEdgeList();
                    Edge first =   edges.Edge;
                    string firstShape =   this.Embedding.GetShape(first);
                    edges.MoveForwardWrap();
                    Edge second =   edges.Edge;
                    string secondShape =   this.Embedding.GetShape(second);
                    edges.MoveForwardWrap();
                    Edge third =   edges.Edge;
                    string thirdShape =   this.Embedding.GetShape(third);
                    edges.MoveForwardWrap();
                    Edge fourth =   edges.Edge;
                    string fourthShape =   this.Embedding.GetShape(fourth);
                    if (this.AllShapesMatch(1, firstShape, secondShape, thirdShape, fourthShape) ||
   this.AllShapesMatch(0, firstShape, secondShape, thirdShape, fourthShape))
                    {
                        this.Embedding.SetShape(first, UtilityHelpers.SubstringFrom(firstShape, 1));
                        this.Embedding.MirrorShapeToOpposite(first);
                        selected.SetBool(first, false);
                        this.Embedding.SetShape(second, UtilityHelpers.SubstringFrom(secondShape, 1));
                        this.Embedding.MirrorShapeToOpposite(second);
                        selected.SetBool(second, false);
                        this.Embedding.SetShape(third, UtilityHelpers.SubstringFrom(thirdShape, 1));
                        this.Embedding.MirrorShapeToOpposite(third);
                        selected.SetBool(third, false);
                        this.Embedding.SetShape(fourth, UtilityHelpers.SubstringFrom(fourthShape, 1));
                        this.Embedding.MirrorShapeToOpposite(fourth);
                        selected.SetBool(fourth, false);
                    }
                }
                straightenCursor.Advance();
            }
            // Replaces a shape only when it equals a pattern exactly. The patterns depend on which
            // endpoints are convex; for example, a shape of "<_<" between two convex nodes becomes
            // "<".
            IEdgeCursor trimCursor =   this.Graph.GetEdgeCursor();
            while (trimCursor.IsValid)
            {
                Edge edge =   trimCursor.Edge;
                string shape =   this.Embedding.GetShape(edge);
                if (shape != null)
                {
                    // Both calls compare against the shape read before either replacement. The two
                    // patterns differ, so at most one applies.
                    if (this.Embedding.IsConvex(edge.Source) &&    this.Embedding.IsConvex(edge.Target))
                    {
                        this.ReplaceShape(edge, shape, "<_<", "<");
                        this.ReplaceShape(edge, shape, ">_>", ">");
                    }
                    else if (this.Embedding.IsConvex(edge.Source))
                    {
                        this.ReplaceShape(edge, shape, "<_<_", "<_");
                        this.ReplaceShape(edge, shape, ">_>_", ">_");
                    }
                    else if (this.Embedding.IsConvex(edge.Target))
                    {
                        this.ReplaceShape(edge, shape, "_<_<", "_<");
                        this.ReplaceShape(edge, shape, "_>_>", "_>");
                    }
                    else
                    {
                        this.ReplaceShape(edge, shape, "_<_<_", "_<_");
                        this.ReplaceShape(edge, shape, "_>_>_", "_>_");
                    }
                }
                trimCursor.Advance();
            }
            return;
        }
        /// <summary>
        /// Prints each node's kind, its first incoming and outgoing edges, and the shape toward
        /// each neighbour to the console.
        /// </summary>
        private void DumpShapes(OrthogonalRepresentation representation)
        {
            INodeCursor nodeCursor =   representation.Graph().GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                Vertex node =   nodeCursor.Node;
                Console.Out.Write("node " + node);
                if (representation.IsConvex(node))
                {
                    Console.Out.Write("\t (is crossing)");
                }
                else if (representation.IsReflex(node))
                {
                    Console.Out.Write("\t (is bend)");
                }
                Console.Out.WriteLine();
                Console.Out.WriteLine("\t first in edge: " +
 this.edgeDirections.GetFirstIncoming(node));
                Console.Out.WriteLine("\t first out edge: " +
 this.edgeDirections.GetFirstOutgoing(node));
                IEdgeCursor edges =   node.EnumerateInEdgeList();
                while (edges.IsValid)
                {
                    Edge edge =   edges.Edge;
                    Console.Out.WriteLine("\t shape to " + edge.Target + " is " + 
representation.GetShape(edge));
                    edges.Advance();
                }
                nodeCursor.Advance();
            }
            return;
        }
        /// <summary>
        /// Whole-string equality only. On a match the opposite edge is mirrored, which keeps the
        /// reverse invariant.
        /// </summary>
        protected virtual void ReplaceShape(Edge edge, string shape, string pattern, string
 replacement)
        {
            if (shape.Equals(pattern))
            {
                this.Embedding.SetShape(edge, replacement);
                this.Embedding.MirrorShapeToOpposite(edge);
            }
            return;
        }
        /// <summary>
        /// True only when all four shapes pass ShapeMatches with the same mode; a null shape fails.
        /// </summary>
        private bool AllShapesMatch(int mode, string first, string second, string third, string
 fourth)
        {
            if (this.ShapeMatches(mode, first) && this.ShapeMatches(mode, second) && this.ShapeMatches(mode, third))
            {
                return this.ShapeMatches(mode, fourth);
            }
            return false;
        }
        /// <summary>
        /// Checks the first two characters of a shape: mode 1 accepts a second direction one step
        /// after the first in ^ &gt; _ &lt; order, and any other mode accepts three steps after.
        /// </summary>
        private bool ShapeMatches(int mode, string shape)
        {
            char first;
            char second;
            if (shape == null)
            {
                return false;
            }
            // A shape shorter than two characters throws on the index and is treated as not
            // matching.
            try
            {
                first = shape[0];
                second = shape[1];
            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }
            catch (ArgumentNullException)
            {
                return false;
            }
            // The four directions are listed twice so a forward search from the first character
            // never has to wrap around the cycle.
            string directions =    "^>_<^>_<";
            int firstIndex =    directions.IndexOf(first);
            if (firstIndex < 0)
            {
                return false;
            }
            // For example, "<^" gives 3 and 4, a difference of 1, so it matches mode 1. "^<" gives
            // 0 and 3, which matches mode 0. A character not in the list gives -1 and fails both
            // modes.
            int secondIndex =    directions.IndexOf(second, firstIndex);
            if (mode == 1)
            {
                return (secondIndex - firstIndex) ==    1;
            }
            return (secondIndex - firstIndex) ==    3;
        }
        /// <summary>
        /// Drops a character equal to the one just appended, except '&gt;' and '&lt;', which are
        /// always kept. For example, "^^&lt;&lt;__" becomes "^&lt;&lt;_".
        /// </summary>
        private string CollapseRepeats(string shape)
        {
            StringBuilder builder =   new StringBuilder();
            char previous =    ' ';
            for (int position =    0; position < shape.Length; position++)
            {
                char current =   shape[position];
                // previous is also updated for '<' and '>', so "^<^" keeps both '^' characters.
                if ((current != '>') && (current != '<'))
                {
                    if (current == previous)
                    {
                        continue;
                    }
                }
                builder.Append(current);
                previous = current;
            }
            return builder.ToString();
        }
    }
}
