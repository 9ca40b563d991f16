/*
 * Prepares an orthogonal representation for compaction, runs a compaction stage over it, then
 * writes grid positions back to the graph. Enter first gives every edge a minimum length (rank) of
 * one. When node sizes are provided, it also pads marked faces and sized nodes with extra bend
 * vertices, bridging edges and length constraints, so that the compactor keeps room for their
 * width and height. It then chooses one of three main layouters by compactorKind, runs a
 * LabelLayoutStage, multiplies each resulting coordinate by GridScale and copies the stage's phase
 * times into the statistics object. SetState, SetIndex and SetOwner must be called before Enter,
 * because Enter dereferences the graph and statistics and divides by GridScale.
 */
using System;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Algorithms;

namespace GraphLayout
{
    /// <summary>
    /// Implements IStateMachine. Enter performs the whole phase, while the setters only store
    /// values that Enter reads later.
    /// </summary>
    internal class OrthogonalCompactor : IStateMachine
    {
        /// <summary>
        /// These three values match the case labels in Enter's switch. Any other kind reaches the
        /// default branch, which only logs an error and assigns no layouters.
        /// </summary>
        public const short CompactorKindZero = 0;
        public const short CompactorKindOne = 1;
        public const short CompactorKindTwo = 2;
        /// <summary>
        /// Set by SetState. Enter edits its angles, shapes, ranks and weights in place and then
        /// hands it to the stage as the graph to compact.
        /// </summary>
        OrthogonalRepresentation representation;
        LayoutGraph graph;
        /// <summary>
        /// Assigned at the start of Enter from representation.BaseGraph. It performs edge
        /// splitting, face splitting and twin lookup, so DualEdge and every helper that calls it
        /// rely on Enter having run.
        /// </summary>
        internal EdgeRecoverer dual;
        short compactorKind;
        /// <summary>
        /// Grid unit: sizes are divided by it to get lengths in grid units, and final coordinates
        /// are multiplied by it.
        /// </summary>
        public int GridScale;
        bool preserveOuterFace;
        /// <summary>
        /// Receives the preprocessing time, the main time and the four stage phase times at the end
        /// of Enter, so it must be set through SetOwner first.
        /// </summary>
        LayoutStatistics statistics;
        /// <summary>
        /// Passed unchanged to the stage as its Mode. It stays 3 unless SetIterations changes it.
        /// </summary>
        int iterations = 3;

        public OrthogonalCompactor()
        {
        }

        /// <summary>
        /// Stores the representation and caches its graph as a LayoutGraph. The explicit cast
        /// throws if that graph is some other type.
        /// </summary>
        public virtual void SetState(OrthogonalRepresentation newRepresentation)
        {
            representation = newRepresentation;
            graph = (LayoutGraph)representation.Graph();
        }

        /// <summary>
        /// Sets GridScale, the unit that Enter divides sizes by and multiplies final coordinates
        /// by.
        /// </summary>
        public virtual void SetIndex(int value)
        {
            GridScale = value;
        }

        /// <summary>
        /// Stores the statistics object that Enter fills with timings.
        /// </summary>
        public virtual void SetOwner(LayoutStatistics newStatistics)
        {
            statistics = newStatistics;
        }

        /// <summary>
        /// Chooses the main layouter in Enter: 0, 1 and 2 are the only values handled.
        /// </summary>
        public virtual void SetCompactorKind(short kind)
        {
            compactorKind = kind;
        }

        public virtual int GetIterations()
        {
            return iterations;
        }

        public virtual void SetIterations(int value)
        {
            iterations = value;
        }

        public virtual bool GetPreserveOuterFace()
        {
            return preserveOuterFace;
        }

        /// <summary>
        /// When true, Enter turns it into stage.Enabled before running the layout.
        /// </summary>
        public virtual void SetPreserveOuterFace(bool value)
        {
            preserveOuterFace = value;
        }

        /// <summary>
        /// Runs three steps in order: timed preprocessing, the compaction stage, then scaling of
        /// positions. The size-driven padding runs only when the graph has a node-size provider.
        /// Without one, Enter only splits shapes, resets ranks and sets weights before compacting.
        /// </summary>
        public virtual void Enter()
        {
            Logger.TraceLine(this, "------->>> Entering Compaction Phase");
            PausableTimer timer = new PausableTimer();
            // SplitShape runs on each edge that IsInserted reports as false, before any angle,
            // rank or direction is read below.
            foreach (Edge graphEdge in graph.Edges)
            {
                if (!(representation.IsInserted(graphEdge)))
                {
                    representation.SplitShape(graphEdge);
                }
            }
            // Face marks come from the node-faces provider. Only faces for which it returns true
            // receive the corner splits, size connections and shortcuts below.
            ITypedAccessor faceProvider = graph.GetDataProvider(NodeSplitterKeys.NodeFacesKey);
            dual = (EdgeRecoverer)representation.BaseGraph();
            // Every edge starts with rank 1. The later steps raise ranks only on edges they create
            // or split.
            IEdgeCursor rankCursor = representation.Graph().GetEdgeCursor();
            while (rankCursor.IsValid)
            {
                representation.SetRank(rankCursor.Edge, 1);
                rankCursor.Advance();
            }
            ITypedAccessor sizeProvider = graph.GetDataProvider(RingLayouter.NodeSizeKey);
            // All padding below depends on sizes. With no size provider, the representation keeps
            // only the unit ranks set above.
            if (sizeProvider != null)
            {
                GraphAlgorithms.ICursor faceCursor = representation.Faces();
                while (faceCursor.IsValid)
                {
                    Face face = (Face)faceCursor.Current;
                    if (faceProvider.GetBoolValue(face))
                    {
                        IEdgeCursor edgeCursor = face.GetCursor();
                        while (edgeCursor.IsValid)
                        {
                            Edge edge = edgeCursor.Edge;
                            // A corner is split when the edge has angle 1 and its source has more
                            // than two out edges.
                            if (representation.GetAngle(edge) == 1 && edge.Source.OutDegree > 2)
                            {
                                Edge nextEdge = NextOutEdgeCyclic(edge);
                                Direction nextDirection = representation.GetDirectionOf(nextEdge);
                                Direction edgeDirection = representation.GetDirectionOf(edge);
                                Edge splitTarget = edge;
                                // If the edge and the next out edge around its source differ in
                                // orientation (for example one vertical, one horizontal), the twin
                                // of the previous out edge becomes the split target instead of the
                                // edge itself.
                                if (representation.GetDirectionOf(edge).IsVertical() != nextDirection.IsVertical())
                                {
                                    splitTarget = DualEdge(PrevOutEdgeCyclic(edge));
                                }
                                // The target is marked as original and then split. firstHalf runs
                                // from its source to the new vertex, and secondHalf from the new
                                // vertex to its target.
                                dual.MarkOriginalEdge(splitTarget);
                                Vertex splitNode = dual.SplitEdge(splitTarget);
                                Edge firstHalf = splitNode.FindInEdgeFrom(splitTarget.Source);
                                Edge secondHalf = splitNode.FindOutEdgeTo(splitTarget.Target);
                                Direction splitDirection = representation.GetDirectionOf(splitTarget);
                                int splitAngle = representation.GetAngle(splitTarget);
                                int splitTwinAngle = representation.GetAngle(DualEdge(splitTarget));
                                // When the edge itself was split, firstHalf turns clockwise from
                                // the old direction and secondHalf keeps it. firstHalf gets angle
                                // 2, its twin 3, secondHalf 1, the twin of secondHalf keeps the
                                // old twin angle, and nextEdge is set to 1.
                                if (splitTarget == edge)
                                {
                                    representation.SetShapeDirection(firstHalf, splitDirection.Clockwise());
                                    representation.SetShapeDirection(secondHalf, splitDirection);
                                    representation.MirrorShapeToOpposite(firstHalf);
                                    representation.MirrorShapeToOpposite(secondHalf);
                                    representation.SetAngle(secondHalf, 1);
                                    representation.SetAngle(firstHalf, 2);
                                    representation.SetAngle(DualEdge(firstHalf), 3);
                                    representation.SetAngle(DualEdge(secondHalf), splitTwinAngle);
                                    representation.SetAngle(nextEdge, 1);
                                }
                                else
                                {
                                    // When the previous edge's twin was split, firstHalf keeps the
                                    // old direction and secondHalf turns counterclockwise.
                                    // firstHalf keeps the old angle, its twin gets 3, both
                                    // secondHalf and its twin get 1, and the original edge becomes
                                    // 2.
                                    representation.SetShapeDirection(firstHalf, splitDirection);
                                    representation.SetShapeDirection(secondHalf, splitDirection.CounterClockwise());
                                    representation.MirrorShapeToOpposite(firstHalf);
                                    representation.MirrorShapeToOpposite(secondHalf);
                                    representation.SetAngle(secondHalf, 1);
                                    representation.SetAngle(firstHalf, splitAngle);
                                    representation.SetAngle(DualEdge(firstHalf), 3);
                                    representation.SetAngle(DualEdge(secondHalf), 1);
                                    representation.SetAngle(edge, 2);
                                }
                                // All four new half-edges get the unit minimum length.
                                representation.SetRank(firstHalf, 1);
                                representation.SetRank(secondHalf, 1);
                                representation.SetRank(DualEdge(firstHalf), 1);
                                representation.SetRank(DualEdge(secondHalf), 1);
                            }
                            edgeCursor.Advance();
                        }
                        // corners is indexed by Direction.Value(), so it holds one slot per
                        // direction. Each angle-1 edge stores its source under its own direction,
                        // and a later edge with the same direction overwrites an earlier one.
                        // Slots with no matching edge stay null.
                        Vertex[] corners = new Vertex[4];
                        IEdgeCursor cornerCursor = face.GetCursor();
                        while (cornerCursor.IsValid)
                        {
                            Edge cornerEdge = cornerCursor.Edge;
                            if (representation.GetAngle(cornerEdge) == 1)
                            {
                                corners[representation.GetDirectionOf(cornerEdge).Value()] = cornerEdge.Source;
                            }
                            cornerCursor.Advance();
                        }
                        // The face's size is looked up in the same node-size provider, keyed by
                        // the face. Faces without a size get no connections.
                        Extent faceSize = (Extent)sizeProvider.GetValue(face);
                        if (faceSize != null)
                        {
                            // Lengths in grid units round down and add one: width 45 with
                            // GridScale 10 gives floor(4.5)+1 = 5. The float casts keep the
                            // fraction so that Floor has something to round.
                            int horizontalLength = (int)System.Math.Floor((float)faceSize.Width / (float)GridScale) + 1;
                            int verticalLength = (int)System.Math.Floor((float)faceSize.Height / (float)GridScale) + 1;
                            // Two extra components are added: a rightward connection from
                            // corners[1] to corners[0] carrying the width length, and a downward
                            // one from corners[2] to corners[1] carrying the height length.
                            Connection horizontal = new Connection(corners[1], corners[0], horizontalLength, 1, Direction.Right);
                            representation.AddComponent(horizontal);
                            Connection vertical = new Connection(corners[2], corners[1], verticalLength, 1, Direction.Down);
                            representation.AddComponent(vertical);
                        }
                    }
                    faceCursor.Advance();
                }
                // Second pass over marked faces, after all corner splits. It adds shortcut edges
                // where the neighboring edges at a boundary edge run in opposite directions.
                GraphAlgorithms.ICursor rectangleCursor = representation.Faces();
                while (rectangleCursor.IsValid)
                {
                    Face rectangle = (Face)rectangleCursor.Current;
                    if (faceProvider.GetBoolValue(rectangle))
                    {
                        IEdgeCursor boundary = rectangle.GetCursor();
                        // size is read before the walk. The walk starts at the first angle-1 edge,
                        // takes that many steps and wraps with MoveForwardWrap, so shortcuts added
                        // meanwhile do not lengthen it.
                        int size = boundary.Size;
                        while (boundary.IsValid)
                        {
                            if (representation.GetAngle(boundary.Edge) == 1)
                            {
                                break;
                            }
                            boundary.Advance();
                        }
                        // lastInserted chains consecutive shortcuts. After one is added, the next
                        // is allowed when its after edge equals the twin of the previous before
                        // edge, and any direction mismatch resets the chain to null.
                        Edge lastInserted = null;
                        for (int i = 0; i < size; i++)
                        {
                            Edge boundaryEdge = boundary.Edge;
                            Edge boundaryTwin = dual.GetTwin(boundaryEdge);
                            Edge before = DualEdge(PrevOutEdgeCyclic(boundaryTwin));
                            Edge after = NextOutEdgeCyclic(boundaryEdge);
                            // before is the twin of the edge preceding boundaryTwin around its
                            // source, and after is the edge following boundaryEdge around its
                            // source. The test holds when before's opposite direction equals
                            // after's direction.
                            if (representation.GetDirectionOf(before).Opposite().IsSameAs(representation.GetDirectionOf(after)))
                            {
                                Face outsideFace = dual.GetFace(before);
                                // before.Source must have degree 2. after.Target must also have
                                // degree 2 to start a chain, but a continuing chain skips that
                                // test.
                                if (((lastInserted == null && after.Target.Degree == 2) || lastInserted == after) && before.Source.Degree == 2)
                                {
                                    lastInserted = DualEdge(before);
                                    // The shortcut joins after.Target to before.Source inside the
                                    // face on before's side. It takes boundaryEdge's directions,
                                    // angle 1 on one side and 3 on the other. before becomes 1,
                                    // and the edge after the shortcut loses one unit of angle.
                                    Edge shortcut = graph.CreateEdge(after.Target, before.Source);
                                    dual.MarkOriginalEdge(shortcut);
                                    dual.SplitFace(outsideFace, shortcut);
                                    representation.SetAngle(shortcut, 1);
                                    representation.SetAngle(DualEdge(shortcut), 3);
                                    representation.SetAngle(before, 1);
                                    representation.SetAngle(NextOutEdgeCyclic(shortcut), representation.GetAngle(NextOutEdgeCyclic(shortcut)) - 1);
                                    representation.SetShapeDirection(shortcut, representation.GetDirectionOf(boundaryEdge));
                                    representation.SetShapeDirection(DualEdge(shortcut), representation.GetDirectionOf(DualEdge(boundaryEdge)));
                                    representation.SetRank(shortcut, 1);
                                    representation.SetRank(DualEdge(shortcut), 1);
                                    // The face angle sums, planarity and consistency are checked
                                    // after every insertion.
                                    representation.CheckFaceAngleSums();
                                    representation.CheckPlanar();
                                    representation.CheckConsistency();
                                }
                            }
                            else
                            {
                                lastInserted = null;
                            }
                            boundary.MoveForwardWrap();
                        }
                    }
                    rectangleCursor.Advance();
                }
                // Node pass: every node with a size gets a bend vertex on each edge, a stub when
                // it has a single out edge, and a ring of bridging edges whose lengths come from
                // its width and height.
                INodeCursor nodeCursor = graph.GetNodeCursor();
                while (nodeCursor.IsValid)
                {
                    Vertex node = nodeCursor.Node;
                    // The provider is fetched again for each node. Nodes whose size is null are
                    // skipped entirely.
                    sizeProvider = graph.GetDataProvider(RingLayouter.NodeSizeKey);
                    App.Geometry.Extent nodeSize = (App.Geometry.Extent)sizeProvider.GetValue(node);
                    if (nodeSize != null)
                    {
                        // The loop runs over an EdgeList2 built from the node's edge enumeration
                        // before the splits in the loop body begin.
                        EdgeList2 nodeEdges = new EdgeList2(node.EnumerateInEdgeList());
                        IEdgeCursor nodeEdgeCursor = nodeEdges.GetCursor2();
                        while (nodeEdgeCursor.IsValid)
                        {
                            Edge nodeEdge = nodeEdgeCursor.Edge;
                            Direction nodeEdgeDirection = representation.GetDirectionOf(nodeEdge);
                            int nodeEdgeAngle = representation.GetAngle(nodeEdge);
                            int nodeEdgeTwinAngle = representation.GetAngle(DualEdge(nodeEdge));
                            string nodeEdgeShape = representation.GetShape(nodeEdge);
                            // A marked edge is split through its twin. head is the piece meeting
                            // nodeEdge.Source and tail the rest. head takes the old direction as a
                            // straight shape, tail keeps the old shape, and the new vertex gets
                            // angle 2 on both sides.
                            Vertex bendNode = dual.SplitEdge(dual.IsEdgeMarked(nodeEdge) ? dual.GetTwin(nodeEdge) : nodeEdge);
                            Edge head = bendNode.FindInEdgeFrom(nodeEdge.Source);
                            Edge tail = bendNode.FindOutEdgeTo(nodeEdge.Target);
                            representation.SetShape(head, nodeEdgeDirection.ToString());
                            representation.MirrorShapeToOpposite(head);
                            representation.SetShape(tail, nodeEdgeShape);
                            representation.MirrorShapeToOpposite(tail);
                            representation.SetAngle(dual.GetTwin(tail), nodeEdgeTwinAngle);
                            representation.SetAngle(head, nodeEdgeAngle);
                            representation.SetAngle(tail, 2);
                            representation.SetAngle(dual.GetTwin(head), 2);
                            representation.SetWeight(head, 1.0);
                            representation.SetWeight(dual.GetTwin(head), 1.0);
                            representation.SetWeight(tail, 1.0);
                            representation.SetWeight(dual.GetTwin(tail), 1.0);
                            // head's rank is half the node's extent along the edge, in grid units,
                            // plus one. A horizontal edge on a node 30 wide with GridScale 10
                            // gives floor(1.5)+1 = 2. PrintEdge labels rank as minDist. tail keeps
                            // rank 1.
                            double minDistance = 1.0;
                            if (nodeEdgeDirection.IsHorizontal())
                            {
                                minDistance = System.Math.Floor(0.5 * (double)nodeSize.widthValue / (double)GridScale) + 1.0;
                            }
                            else
                            {
                                minDistance = System.Math.Floor(0.5 * (double)nodeSize.heightValue / (double)GridScale) + 1.0;
                            }
                            representation.SetRank(head, (int)minDistance);
                            representation.SetRank(dual.GetTwin(head), (int)minDistance);
                            representation.SetRank(tail, 1);
                            representation.SetRank(dual.GetTwin(tail), 1);
                            nodeEdgeCursor.Advance();
                        }
                        // A node with exactly one out edge gets a stub edge to a new node,
                        // pointing opposite to that edge and attached in that edge's face. The
                        // stub's twin gets angle 4, and both the stub and the single edge get 2.
                        if (node.OutDegree == 1)
                        {
                            Edge onlyEdge = node.FirstOutEdge;
                            Face onlyFace = dual.GetFace(onlyEdge);
                            Direction onlyDirection = representation.GetDirectionOf(onlyEdge);
                            Vertex stub = graph.CreateNode();
                            Edge stubEdge = graph.CreateEdge(node, stub);
                            dual.MarkOriginalEdge(stubEdge);
                            dual.AttachEdgeToFace(stubEdge, stub, onlyFace);
                            representation.SetAngle(stubEdge, 2);
                            representation.SetAngle(DualEdge(stubEdge), 4);
                            representation.SetAngle(onlyEdge, 2);
                            representation.SetShapeDirection(stubEdge, onlyDirection.Opposite());
                            representation.MirrorShapeToOpposite(stubEdge);
                            // The stub's rank is half the node's height when the single edge is
                            // vertical, and half its width otherwise, each in grid units plus one.
                            int halfWidth = (int)System.Math.Floor(0.5 * (double)nodeSize.widthValue / (double)GridScale) + 1;
                            int halfHeight = (int)System.Math.Floor(0.5 * (double)nodeSize.heightValue / (double)GridScale) + 1;
                            if (onlyDirection.IsVertical())
                            {
                                representation.SetRank(stubEdge, halfHeight);
                                representation.SetRank(DualEdge(stubEdge), halfHeight);
                            }
                            else
                            {
                                representation.SetRank(stubEdge, halfWidth);
                                representation.SetRank(DualEdge(stubEdge), halfWidth);
                            }
                        }
                        // Ring pass: previous starts as the node's last out edge. Each consecutive
                        // pair (previous, ringEdge) is joined by a bridge between their targets
                        // that splits ringEdge's face, and the wrap-around pair is handled first.
                        Edge previous = node.LastOutEdge;
                        IEdgeCursor ringCursor = new EdgeList2(node.EnumerateInEdgeList()).GetCursor2();
                        while (ringCursor.IsValid)
                        {
                            Edge ringEdge = ringCursor.Edge;
                            Direction ringDirection = representation.GetDirectionOf(ringEdge);
                            int ringAngle = representation.GetAngle(ringEdge);
                            string ringShape = representation.GetShape(ringEdge);
                            Vertex ringTarget = ringEdge.Target;
                            Vertex previousTarget = previous.Target;
                            Face ringFace = dual.GetFace(ringEdge);
                            Edge previousTwin = dual.GetTwin(previous);
                            // insertAfter and insertBefore fix where the bridge enters the
                            // rotations at its two ends. The angles of following and
                            // previousReverse are read before SplitFace runs.
                            Edge insertAfter = DualEdge(PrevOutEdgeCyclic(DualEdge(previous)));
                            Edge insertBefore = ringEdge;
                            Edge following = NextOutEdgeCyclic(DualEdge(ringEdge));
                            int followingAngle = representation.GetAngle(following);
                            Edge previousReverse = DualEdge(previous);
                            int previousReverseAngle = representation.GetAngle(previousReverse);
                            Edge bridge = graph.CreateEdge(previousTarget, ringTarget);
                            dual.MarkOriginalEdge(bridge);
                            dual.SplitFace(ringFace, bridge, insertAfter, insertBefore);
                            // ringAngle sets the number of bends on the bridge: 1 gives one bend
                            // (two pieces), 2 gives two (three pieces), 3 gives three (four
                            // pieces). Any other value leaves the bridge as one piece with no
                            // angle, shape or rank set here.
                            if (ringAngle == 1)
                            {
                                Vertex bridgeNode = dual.SplitEdge(bridge);
                                Edge bridgeHead = bridgeNode.FindInEdgeFrom(bridge.Source);
                                Edge bridgeTail = bridgeNode.FindOutEdgeTo(bridge.Target);
                                representation.SetShape(bridgeHead, ringDirection.ToString());
                                representation.MirrorShapeToOpposite(bridgeHead);
                                representation.SetShape(bridgeTail, ringDirection.Clockwise().ToString());
                                representation.MirrorShapeToOpposite(bridgeTail);
                                representation.SetAngle(following, 1);
                                representation.SetAngle(bridgeHead, 1);
                                representation.SetAngle(DualEdge(bridgeHead), 1);
                                representation.SetAngle(bridgeTail, 3);
                                representation.SetAngle(DualEdge(bridgeTail), 1);
                                representation.SetAngle(DualEdge(previous), 1);
                                // With one bend, the head piece copies previous's rank and the
                                // tail piece copies ringEdge's rank, and each twin copies its
                                // partner.
                                representation.SetRank(bridgeHead, representation.GetRank(previous));
                                representation.SetRank(dual.GetTwin(bridgeHead), representation.GetRank(bridgeHead));
                                representation.SetRank(bridgeTail, representation.GetRank(ringEdge));
                                representation.SetRank(dual.GetTwin(bridgeTail), representation.GetRank(bridgeTail));
                            }
                            else
                            {
                                EdgeList2 pieces;
                                Edge first;
                                Edge second;
                                Edge third;
                                if (ringAngle == 2)
                                {
                                    EdgeList2 twoBendPieces = dual.SplitEdgeInto(bridge, 2);
                                    first = (GraphAlgorithms.Edge)twoBendPieces.PopFirst();
                                    second = (GraphAlgorithms.Edge)twoBendPieces.PopFirst();
                                    third = (GraphAlgorithms.Edge)twoBendPieces.PopFirst();
                                    // The three pieces run counterclockwise, straight and
                                    // clockwise relative to ringDirection. following and first
                                    // each lose one unit from their earlier angles.
                                    representation.SetShape(first, ringDirection.CounterClockwise().ToString());
                                    representation.MirrorShapeToOpposite(first);
                                    representation.SetShape(second, ringDirection.ToString());
                                    representation.MirrorShapeToOpposite(second);
                                    representation.SetShape(third, ringDirection.Clockwise().ToString());
                                    representation.MirrorShapeToOpposite(third);
                                    representation.SetAngle(following, followingAngle - 1);
                                    representation.SetAngle(first, previousReverseAngle - 1);
                                    representation.SetAngle(dual.GetTwin(first), 1);
                                    representation.SetAngle(second, 3);
                                    representation.SetAngle(dual.GetTwin(second), 1);
                                    representation.SetAngle(third, 3);
                                    representation.SetAngle(dual.GetTwin(third), 1);
                                    representation.SetAngle(dual.GetTwin(previous), 1);
                                    // across and along are the node's width and height in grid
                                    // units plus one, swapped when ringDirection is horizontal.
                                    // Example: width 40, height 20, GridScale 10 and a vertical
                                    // ring direction give across 5 and along 3. first and third
                                    // then get 5/2+1 = 3, and second gets 3.
                                    int across = (int)System.Math.Floor((double)nodeSize.widthValue / (double)GridScale) + 1;
                                    int along = (int)System.Math.Floor((double)nodeSize.heightValue / (double)GridScale) + 1;
                                    if (ringDirection.IsHorizontal())
                                    {
                                        int swap = across;
                                        across = along;
                                        along = swap;
                                    }
                                    representation.SetRank(first, across / 2 + 1);
                                    representation.SetRank(dual.GetTwin(first), representation.GetRank(first));
                                    representation.SetRank(second, along);
                                    representation.SetRank(dual.GetTwin(second), representation.GetRank(second));
                                    representation.SetRank(third, across / 2 + 1);
                                    representation.SetRank(dual.GetTwin(third), representation.GetRank(third));
                                }
                                else if (ringAngle == 3)
                                {
                                    pieces = dual.SplitEdgeInto(bridge, 3);
                                    first = (GraphAlgorithms.Edge)pieces.PopFirst();
                                    second = (GraphAlgorithms.Edge)pieces.PopFirst();
                                    third = (GraphAlgorithms.Edge)pieces.PopFirst();
                                    Edge fourth = (GraphAlgorithms.Edge)pieces.PopFirst();
                                    // The four pieces run opposite, counterclockwise, straight and
                                    // clockwise relative to ringDirection, with 3 on each piece
                                    // and 1 on each twin after the first.
                                    representation.SetShape(first, ringDirection.Opposite().ToString());
                                    representation.MirrorShapeToOpposite(first);
                                    representation.SetShape(second, ringDirection.CounterClockwise().ToString());
                                    representation.MirrorShapeToOpposite(second);
                                    representation.SetShape(third, ringDirection.ToString());
                                    representation.MirrorShapeToOpposite(third);
                                    representation.SetShapeDirection(fourth, ringDirection.Clockwise());
                                    representation.MirrorShapeToOpposite(fourth);
                                    representation.SetAngle(following, 1);
                                    representation.SetAngle(first, 1);
                                    representation.SetAngle(dual.GetTwin(first), 1);
                                    representation.SetAngle(second, 3);
                                    representation.SetAngle(dual.GetTwin(second), 1);
                                    representation.SetAngle(third, 3);
                                    representation.SetAngle(dual.GetTwin(third), 1);
                                    representation.SetAngle(fourth, 3);
                                    representation.SetAngle(dual.GetTwin(fourth), 1);
                                    representation.SetAngle(dual.GetTwin(previous), 1);
                                    int across = (int)System.Math.Floor((double)nodeSize.widthValue / (double)GridScale) + 1;
                                    int along = (int)System.Math.Floor((double)nodeSize.heightValue / (double)GridScale) + 1;
                                    if (ringDirection.IsHorizontal())
                                    {
                                        int swap = across;
                                        across = along;
                                        along = swap;
                                    }
                                    // Ranks: first along/2+1, second across+1, third along+1,
                                    // fourth across/2+1. With across 5 and along 3, that is 2, 6,
                                    // 4 and 3.
                                    representation.SetRank(first, along / 2 + 1);
                                    representation.SetRank(dual.GetTwin(first), representation.GetRank(first));
                                    representation.SetRank(second, across + 1);
                                    representation.SetRank(dual.GetTwin(second), representation.GetRank(second));
                                    representation.SetRank(third, along + 1);
                                    representation.SetRank(dual.GetTwin(third), representation.GetRank(third));
                                    representation.SetRank(fourth, across / 2 + 1);
                                    representation.SetRank(dual.GetTwin(fourth), representation.GetRank(fourth));
                                }
                            }
                            // previous advances so that the next bridge starts at the target this
                            // bridge ended on.
                            previous = ringEdge;
                            ringCursor.Advance();
                        }
                    }
                    nodeCursor.Advance();
                }
            }
            // Every edge of the representation's graph, including those created above, gets weight
            // 1 before compaction.
            IEdgeCursor weightCursor = representation.Graph().GetEdgeCursor();
            while (weightCursor.IsValid)
            {
                representation.SetWeight(weightCursor.Edge, 1.0);
                weightCursor.Advance();
            }
            // The preprocessing time is stored and the timer reset, so MainTime below covers only
            // the stage.
            statistics.PreprocessingTime = (int)timer.Elapsed();
            timer.Reset();
            LabelLayoutStage stage = new LabelLayoutStage();
            stage.Mode = iterations;
            // Each known kind pairs its own main layouter with a RectangleDecomposer pre-layouter.
            // The default branch logs and sets neither.
            switch (compactorKind)
            {
            default:
                Logger.ErrorLine("Unknown Compactor !");
                break;
            case 0:
                stage.MainLayouter = new SspCompactor();
                stage.PreLayouter = new RectangleDecomposer();
                break;
            case 1:
                stage.MainLayouter = new FlowCompactor();
                stage.PreLayouter = new RectangleDecomposer();
                break;
            case 2:
                stage.MainLayouter = new SimplexCompactor();
                stage.PreLayouter = new RectangleDecomposer();
                break;
            }
            // The stage fills this node map with grid coordinates.
            IMutableStore layout = graph.CreateNodeMap();
            stage.Graph = representation;
            stage.Enabled = preserveOuterFace;
            stage.ApplyLayout(layout);
            statistics.MainTime = (int)timer.Elapsed();
            timer.Reset();
            // Grid coordinates are scaled by GridScale on both axes: (3, 4) with GridScale 10
            // becomes (30, 40), which is written to both the map and the node center.
            int scaleX = GridScale;
            int scaleY = GridScale;
            INodeCursor placeCursor = graph.GetNodeCursor();
            while (placeCursor.IsValid)
            {
                Vertex placed = placeCursor.Node;
                Point2 position = (Point2)layout.GetValue(placed);
                position = new Point2(position.X * scaleX, position.Y * scaleY);
                layout.SetObject(placed, position);
                graph.SetCenter(placed, position.X, position.Y);
                placeCursor.Advance();
            }
            // The scaled map is registered with the graph, and the stage's four phase times are
            // copied into statistics.
            graph.RegisterNodeMap(layout);
            statistics.InitTime = stage.Phase1Time;
            statistics.HeuristicTime = stage.Phase2Time;
            statistics.MainLoopTime = stage.Phase3Time;
            statistics.PostStepTime = stage.Phase4Time;
        }

        /// <summary>
        /// Returns the out edge after this one in its source's list, wrapping to the first out edge
        /// when this is the last, so repeated calls cycle around the source.
        /// </summary>
        internal virtual Edge NextOutEdgeCyclic(Edge edge)
        {
            Edge result;
            if ((result = edge.NextOutEdge) == null)
            {
                result = edge.Source.FirstOutEdge;
            }
            return result;
        }

        /// <summary>
        /// Returns the out edge before this one in its source's list, wrapping to the last out edge
        /// when this is the first.
        /// </summary>
        internal virtual Edge PrevOutEdgeCyclic(Edge edge)
        {
            Edge result;
            if ((result = edge.PrevOutEdge) == null)
            {
                result = edge.Source.LastOutEdge;
            }
            return result;
        }

        /// <summary>
        /// Returns the twin of the edge in dual, so it works only after Enter has set dual.
        /// </summary>
        internal virtual Edge DualEdge(Edge edge)
        {
            return dual.GetTwin(edge);
        }

        /// <summary>
        /// Writes the label, then the edge with its angle, shape and rank, to the error log.
        /// </summary>
        internal virtual void LogEdge(Edge edge, string label)
        {
            Logger.Error(label + " ");
            PrintEdge(edge);
        }

        internal virtual void PrintEdge(Edge edge)
        {
            Logger.ErrorLine(string.Concat(new object[]
            {
                edge,
                " angle=",
                representation.GetAngle(edge),
                " shape=",
                representation.GetShape(edge),
                " minDist=",
                representation.GetRank(edge)
            }));
        }

        /// <summary>
        /// Prints the face's size, then every boundary edge through PrintEdge, between opening and
        /// closing markers.
        /// </summary>
        internal virtual void PrintFace(Face face)
        {
            Logger.ErrorLine(">>>face size=" + face.GetCursor().Size);
            IEdgeCursor edgeCursor = face.GetCursor();
            while (edgeCursor.IsValid)
            {
                PrintEdge(edgeCursor.Edge);
                edgeCursor.Advance();
            }
            Logger.ErrorLine("<<<face");
        }

        internal virtual void LogNode(Vertex node, string label)
        {
            Logger.Error(label + " ");
            PrintNode(node);
        }

        /// <summary>
        /// Prints the node's out degree, each edge from its edge enumeration, and the total of
        /// those edges' angles.
        /// </summary>
        internal virtual void PrintNode(Vertex node)
        {
            Logger.ErrorLine(string.Concat(new object[]
            {
                ">>>node ",
                node,
                " outDeg=",
                node.OutDegree
            }));
            int angleSum = 0;
            IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
            while (edgeCursor.IsValid)
            {
                angleSum += representation.GetAngle(edgeCursor.Edge);
                PrintEdge(edgeCursor.Edge);
                edgeCursor.Advance();
            }
            Logger.ErrorLine(string.Concat(new object[]
            {
                "<<<node ",
                node,
                " angleSum=",
                angleSum
            }));
        }
    }
}
