/*
 * Inserts edges into a planar embedding held by a PlanarOrdering, routing each one along a
 * shortest path from ShortestPathSolver. A non-loop edge is rebuilt as a chain of new segments.
 * StartRoute opens the first segment at the source, and each later path step ends the open segment
 * (routedEdge) at an anchor or at a newly created node and opens the next one. FinishRoute closes
 * the chain at the target and records the segment list as the edge's owner list. When Enabled, the
 * solver persists across edges and each finished segment splits or rebuilds a face; otherwise the
 * solver is restored and dropped after every edge.
 */
using System;
using GraphAlgorithms;

namespace GraphLayout;

internal class EdgeRouter2
{
	/// <summary>
	/// Every routing step changes the embedding through context and reads partitions from its side
	/// table.
	/// </summary>
	public EdgeRouter2(PlanarOrdering ordering)
	{
		context = ordering;
		graph = context.OwningGraph();
		partitions = context.SideTable();
	}

	public virtual void Flush()
	{
		// solver is null before any routing and after a non-enabled route has already restored it,
		// so in those cases this does nothing.
		if (solver != null)
		{
			solver.Restore();
		}
	}

	public virtual bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	public static void RouteSingleEdge(PlanarOrdering ordering, Edge edge)
	{
		// With enabled off, no faces are updated and RouteEdges itself restores and drops the
		// solver after the edge.
		var router = new EdgeRouter2(ordering)
		{
			enabled = false
		};
		router.RouteEdges(new EdgeList2(edge));
		router.Flush();
	}

	public static bool CanRoute(PlanarOrdering ordering, Edge edge)
	{
		var path = new EdgeList2();
		var ownerList = ordering.GetOwnerList(edge);
		var router = new EdgeRouter2(ordering);
		router.solver = new ShortestPathSolver(ordering);
		router.enabled = false;
		// The edge counts as routable when the computed path cost does not exceed the number of
		// entries in its current owner list; Flush then calls the solver's Restore.
		double cost = router.solver.ComputeEdgeCost(edge, path);
		router.Flush();
		return cost <= ownerList.Count;
	}

	public virtual void RouteEdges(EdgeList2 edges)
	{
		var cursor = edges.GetCursor2();
		while (cursor.IsValid)
		{
			// The solver is created lazily, and when not enabled it is recreated for every edge.
			if (solver == null)
			{
				solver = new ShortestPathSolver(context);
			}
			currentEdge = cursor.Edge;
			if (currentEdge.SelfLoop)
			{
				// Self-loops skip the path search.
				RouteSelfLoop(currentEdge);
			}
			else
			{
				var path = solver.FindShortestPath(currentEdge.Source, currentEdge.Target);
				FollowPath(path);
			}
			if (!enabled)
			{
				solver.Restore();
				solver = null;
			}
			cursor.Advance();
		}
	}

	private void RouteSelfLoop(Edge edge)
	{
		var source = edge.Source;
		// The loop and its twin from CreateEdge are both put at the front of the source's outer
		// edges, with the twin ahead of the loop.
		var twin = context.CreateEdge(edge);
		var outerEdges = context.GetOuterEdges(source);
		outerEdges.AddFirst(edge);
		outerEdges.AddFirst(twin);
		if (enabled)
		{
			// The face used for the update is the one belonging to the last edge in that list.
			var lastEdge = outerEdges.LastEdge();
			var face = context.FaceOf(lastEdge);
			UpdateFaces(face, edge);
		}
	}

	private void FollowPath(EdgeList2 path)
	{
		Edge replaced = null;
		var cursor = path.GetCursor2();
		while (cursor.IsValid)
		{
			var pathEdge = cursor.Edge;
			var label = solver.GetEdgeLabel(pathEdge);
			// The label chooses the step: 0 opens the chain, 1 closes it, 2 crosses an existing
			// edge through a new node, and 3 and 4 pass into and out of an anchor node. Any other
			// value throws.
			switch (label)
			{
				case 0:
					replaced = StartRoute(pathEdge);
					break;
				case 1:
					replaced = FinishRoute(pathEdge);
					break;
				case 2:
					replaced = RouteAcrossPartitions(pathEdge);
					break;
				case 3:
					replaced = RouteIntoNode(pathEdge);
					break;
				case 4:
					replaced = RouteOutOfNode(pathEdge);
					break;
				default:
					throw new Exception("Bad routing edge type!");
			}
			// StartRoute returns null, so label 0 never updates faces. Every other step returns
			// the segment it just ended, and that segment splits or rebuilds the face of the path
			// edge's source.
			if (enabled && label != 0)
			{
				var face = solver.GetNodeFace(pathEdge.Source);
				UpdateFaces(face, replaced);
			}
			cursor.Advance();
		}
	}

	private Edge StartRoute(Edge pathEdge)
	{
		// The new segment runs to currentEdge.Target until a later step shortens it with
		// SetEdgeEnds.
		routedEdge = graph.CreateEdge(currentEdge.Source, currentEdge.Target);

		// The insertion slot is the first edge leaving the source in the face of the path step's
		// target.
		var faceEdge = FindFaceEdge(currentEdge.Source, pathEdge.Target);
		context.InsertOuterEdge(currentEdge.Source, faceEdge, routedEdge);

		routedEdges = new EdgeList2();
		var link = routedEdges.AddLast(routedEdge);
		context.SetLink(routedEdge, link);

		// SetTwinEdge ties each segment to the edge being routed, so later crossings can reach it
		// and its owner list.
		context.SetTwinEdge(routedEdge, currentEdge);

		return null;
	}

	private Edge FinishRoute(Edge pathEdge)
	{
		routedTwin = context.CreateEdge(routedEdge);
		var target = currentEdge.Target;
		var faceEdge = FindFaceEdge(target, pathEdge.Source);
		context.InsertOuterEdge(target, faceEdge, routedTwin);
		// This chain of segments is the owner list that CanRoute later compares with a path cost.
		context.SetOwnerList(currentEdge, routedEdges);
		return routedEdge;
	}

	private Edge RouteIntoNode(Edge pathEdge)
	{
		// The open segment is cut at the anchor and its twin goes into the anchor's inner edges,
		// next to the transformed edge that starts at the anchor. A new segment from the anchor
		// then takes the outer slot of that edge's secondary, oriented to leave the anchor.
		var anchor = solver.GetEdgeAnchor(pathEdge);
		graph.SetEdgeEnds(routedEdge, routedEdge.Source, anchor);
		routedTwin = context.CreateEdge(routedEdge);
		Edge transformed = null;
		transformed = FindTransformedEdgeFrom(anchor, routedTwin);
		context.InsertInnerEdge(anchor, transformed, routedTwin);
		var previous = routedEdge;
		routedEdge = graph.CreateEdge(anchor, currentEdge.Target);
		var secondary = context.GetSecondaryEdge(transformed);
		if (secondary.Source != anchor)
		{
			secondary = context.TwinOf(secondary);
		}
		context.ReplaceOuterEdge(anchor, secondary, routedEdge);
		// The finished segment's secondary points to the new one, chaining the route through the
		// anchor.
		context.SetSecondaryEdge(previous, routedEdge);
		var link = routedEdges.AddLast(routedEdge);
		context.SetLink(routedEdge, link);
		context.SetTwinEdge(routedEdge, currentEdge);
		return previous;
	}

	private Edge RouteOutOfNode(Edge pathEdge)
	{
		// This mirrors RouteIntoNode: the finished segment's twin takes the outer slot, the new
		// segment goes into the inner edges, and its secondary points back to the finished one.
		var anchor = solver.GetEdgeAnchor(pathEdge);
		graph.SetEdgeEnds(routedEdge, routedEdge.Source, anchor);
		routedTwin = context.CreateEdge(routedEdge);
		var faceEdge = FindFaceEdge(anchor, pathEdge.Target);
		var secondary = context.GetSecondaryEdge(faceEdge);
		if (secondary.Source != anchor)
		{
			secondary = context.TwinOf(secondary);
		}
		context.ReplaceOuterEdge(anchor, secondary, routedTwin);
		var previous = routedEdge;
		routedEdge = graph.CreateEdge(anchor, currentEdge.Target);
		context.InsertInnerEdge(anchor, faceEdge, routedEdge);
		var link = routedEdges.AddLast(routedEdge);
		context.SetLink(routedEdge, link);
		context.SetTwinEdge(routedEdge, currentEdge);
		context.SetSecondaryEdge(routedEdge, previous);
		return previous;
	}

	private Edge RouteAcrossPartitions(Edge pathEdge)
	{
		var partner = solver.GetPartnerEdge(pathEdge);
		var twin = context.TwinOf(partner);
		Edge nodeTargetEdge = null;
		Edge nodeSourceEdge = null;
		Edge targetNodeEdge = null;
		Edge sourceNodeEdge = null;
		var target = partner.Target;
		var source = partner.Source;
		Vertex newNode = null;
		var targetPartition = partitions.GetPartition(target);
		var sourcePartition = partitions.GetPartition(source);
		var swapped = false;
		// If the source's partition equals the target partition's Clone(), the ends, the
		// partitions and the partner/twin pair are all swapped. swapped is kept so that later
		// steps place the route edges the other way round at newNode.
		if (sourcePartition == targetPartition.Clone())
		{
			swapped = true;
			var tempNode = target;
			target = source;
			source = tempNode;
			var tempPartition = targetPartition;
			targetPartition = sourcePartition;
			sourcePartition = tempPartition;
			var tempEdge = twin;
			twin = partner;
			partner = tempEdge;
		}
		// In this case newNode becomes a child partition of targetPartition and the crossed edge
		// is split into two pieces through it. The target-side piece goes into the target's inner
		// edges and the source-side piece into the source's outer edges.
		if (targetPartition == sourcePartition.Clone())
		{
			newNode = graph.CreateNode();
			context.MarkNodeActive(newNode);
			var child = partitions.CreateChildPartition(targetPartition, newNode);
			targetPartition.AddChild(child);
			// IsMirrored selects which edge of the pair carries the owner-list link. Both pieces
			// are inserted after that link, so the piece inserted second ends up first, and the
			// old entry is then removed.
			if (!context.IsMirrored(twin))
			{
				var predecessor = context.GetPredecessorEdge(twin);
				var secondary = context.GetSecondaryEdge(twin);
				var original = context.GetTwinEdge(twin);
				var ownerList = context.GetOwnerList(original);
				context.IncrementCounter(original);
				targetNodeEdge = graph.CreateEdge(target, newNode);
				nodeTargetEdge = context.CreateEdge(targetNodeEdge);
				nodeSourceEdge = graph.CreateEdge(newNode, source);
				sourceNodeEdge = context.CreateEdge(nodeSourceEdge);
				context.SetTwinEdge(targetNodeEdge, original);
				context.SetTwinEdge(nodeSourceEdge, original);
				var link = ownerList.InsertAfter(targetNodeEdge, context.GetLink(twin));
				context.SetLink(targetNodeEdge, link);
				link = ownerList.InsertAfter(nodeSourceEdge, context.GetLink(twin));
				context.SetLink(nodeSourceEdge, link);
				ownerList.Remove(twin);
				context.SetSecondaryEdge(targetNodeEdge, secondary);
				// A predecessor that has any secondary is repointed to the new piece, so the
				// secondary chain skips the removed edge.
				if (predecessor != null && context.GetSecondaryEdge(predecessor) != null)
				{
					context.SetSecondaryEdge(predecessor, nodeSourceEdge);
				}
			}
			else
			{
				var successor = context.GetSuccessorEdge(partner);
				var secondary = context.GetSecondaryEdge(partner);
				var original = context.GetTwinEdge(partner);
				var ownerList = context.GetOwnerList(original);
				context.IncrementCounter(original);
				nodeTargetEdge = graph.CreateEdge(newNode, target);
				targetNodeEdge = context.CreateEdge(nodeTargetEdge);
				sourceNodeEdge = graph.CreateEdge(source, newNode);
				nodeSourceEdge = context.CreateEdge(sourceNodeEdge);
				context.SetTwinEdge(nodeTargetEdge, original);
				context.SetTwinEdge(sourceNodeEdge, original);
				var link = ownerList.InsertAfter(sourceNodeEdge, context.GetLink(partner));
				context.SetLink(sourceNodeEdge, link);
				link = ownerList.InsertAfter(nodeTargetEdge, context.GetLink(partner));
				context.SetLink(nodeTargetEdge, link);
				ownerList.Remove(partner);
				context.SetSecondaryEdge(nodeTargetEdge, secondary);
				if (successor != null && context.GetSecondaryEdge(successor) != null)
				{
					context.SetSecondaryEdge(successor, sourceNodeEdge);
				}
			}
			context.MoveInnerEdge(target, twin, targetNodeEdge);
			context.GetOuterEdges(newNode).Add(nodeTargetEdge);
			context.MoveOuterEdge(source, partner, sourceNodeEdge);
			context.GetOuterEdges(newNode).Add(nodeSourceEdge);
			DiscardEdge(twin);
			DiscardEdge(partner);
		}
		else
		{
			// Otherwise newNode becomes a child of targetPartition.Clone(), and both pieces move
			// into outer-edge lists at their ends.
			newNode = graph.CreateNode();
			context.MarkNodeActive(newNode);
			var parentPartition = (DepthTreeNode)targetPartition.Clone();
			var child = partitions.CreateChildPartition(parentPartition, newNode);
			parentPartition.AddChild(child);
			if (!context.IsMirrored(twin))
			{
				targetNodeEdge = graph.CreateEdge(target, newNode);
				nodeTargetEdge = context.CreateEdge(targetNodeEdge);
				nodeSourceEdge = graph.CreateEdge(newNode, source);
				sourceNodeEdge = context.CreateEdge(nodeSourceEdge);
				var original = context.GetTwinEdge(twin);
				// A crossed edge with no original of its own becomes the original: it gets a new
				// owner list holding the two pieces in order, and each piece is twinned to it.
				if (original == null)
				{
					var ownerList = new EdgeList2();
					context.SetOwnerList(twin, ownerList);
					var link = ownerList.AddLast(targetNodeEdge);
					context.SetLink(targetNodeEdge, link);
					link = ownerList.AddLast(nodeSourceEdge);
					context.SetLink(nodeSourceEdge, link);
					context.SetTwinEdge(targetNodeEdge, twin);
					context.SetTwinEdge(nodeSourceEdge, twin);
					context.IncrementCounter(twin);
				}
				else
				{
					context.IncrementCounter(original);
					var ownerList = context.GetOwnerList(original);
					var predecessor = context.GetPredecessorEdge(twin);
					var successor = context.GetSuccessorEdge(twin);
					var link = ownerList.InsertAfter(targetNodeEdge, context.GetLink(twin));
					context.SetLink(targetNodeEdge, link);
					link = ownerList.InsertAfter(nodeSourceEdge, context.GetLink(twin));
					context.SetLink(nodeSourceEdge, link);
					ownerList.Remove(twin);
					context.SetTwinEdge(targetNodeEdge, original);
					context.SetTwinEdge(nodeSourceEdge, original);
					// Only neighbours whose secondary is exactly the removed edge are repointed,
					// each to the adjacent new piece.
					if (predecessor != null && context.GetSecondaryEdge(predecessor) == twin)
					{
						context.SetSecondaryEdge(predecessor, nodeSourceEdge);
					}
					if (successor != null && context.GetSecondaryEdge(successor) == twin)
					{
						context.SetSecondaryEdge(successor, targetNodeEdge);
					}
				}
			}
			else
			{
				sourceNodeEdge = graph.CreateEdge(source, newNode);
				nodeSourceEdge = context.CreateEdge(sourceNodeEdge);
				nodeTargetEdge = graph.CreateEdge(newNode, target);
				targetNodeEdge = context.CreateEdge(nodeTargetEdge);
				var original = context.GetTwinEdge(partner);
				if (original == null)
				{
					var ownerList = new EdgeList2();
					context.SetOwnerList(partner, ownerList);
					var link = ownerList.AddLast(sourceNodeEdge);
					context.SetLink(sourceNodeEdge, link);
					link = ownerList.AddLast(nodeTargetEdge);
					context.SetLink(nodeTargetEdge, link);
					context.SetTwinEdge(sourceNodeEdge, partner);
					context.SetTwinEdge(nodeTargetEdge, partner);
					context.IncrementCounter(partner);
				}
				else
				{
					context.IncrementCounter(original);
					var ownerList = context.GetOwnerList(original);
					var predecessor = context.GetPredecessorEdge(partner);
					var successor = context.GetSuccessorEdge(partner);
					var link = ownerList.InsertAfter(sourceNodeEdge, context.GetLink(partner));
					context.SetLink(sourceNodeEdge, link);
					link = ownerList.InsertAfter(nodeTargetEdge, context.GetLink(partner));
					context.SetLink(nodeTargetEdge, link);
					ownerList.Remove(partner);
					context.SetTwinEdge(sourceNodeEdge, original);
					context.SetTwinEdge(nodeTargetEdge, original);
					if (predecessor != null && context.GetSecondaryEdge(predecessor) == partner)
					{
						context.SetSecondaryEdge(predecessor, nodeTargetEdge);
					}
					if (successor != null && context.GetSecondaryEdge(successor) == partner)
					{
						context.SetSecondaryEdge(successor, sourceNodeEdge);
					}
				}
			}
			context.MoveOuterEdge(target, twin, targetNodeEdge);
			context.GetOuterEdges(newNode).Add(nodeTargetEdge);
			context.MoveOuterEdge(source, partner, sourceNodeEdge);
			context.GetOuterEdges(newNode).Add(nodeSourceEdge);
			DiscardEdge(twin);
			DiscardEdge(partner);
		}
		// The open segment is ended at newNode. Its twin and a new segment from newNode are placed
		// in newNode's outer edges relative to the two pieces (which piece depends on swapped),
		// and the new segment joins routedEdges.
		context.IncrementCounter(currentEdge);
		graph.SetEdgeEnds(routedEdge, routedEdge.Source, newNode);
		var replaced = routedEdge;
		var replacedTwin = context.CreateEdge(replaced);
		if (swapped)
		{
			context.ReplaceOuterEdge(newNode, nodeTargetEdge, replacedTwin);
		}
		else
		{
			context.ReplaceOuterEdge(newNode, nodeSourceEdge, replacedTwin);
		}
		routedEdge = graph.CreateEdge(newNode, currentEdge.Target);
		if (swapped)
		{
			context.ReplaceOuterEdge(newNode, nodeSourceEdge, routedEdge);
		}
		else
		{
			context.ReplaceOuterEdge(newNode, nodeTargetEdge, routedEdge);
		}
		context.SetTwinEdge(routedEdge, currentEdge);
		var routedLink = routedEdges.AddLast(routedEdge);
		context.SetLink(routedEdge, routedLink);
		return replaced;
	}

	private Edge FindTransformedEdgeFrom(Vertex source, Edge edge)
	{
		// Follows GetTransformedEdge from the given edge until it reaches an edge whose source is
		// the requested node.
		var transformed = context.GetTransformedEdge(edge);
		while (transformed.Source != source)
		{
			transformed = context.GetTransformedEdge(transformed);
		}
		return transformed;
	}

	private Edge FindFaceEdge(Vertex source, Vertex faceNode)
	{
		Edge result = null;
		// Returns the first edge of faceNode's face that leaves source, or null if the face has
		// none.
		var face = solver.GetNodeFace(faceNode);
		var cursor = face.GetCursor();
		while (cursor.IsValid)
		{
			if (cursor.Edge.Source != source)
			{
				cursor.Advance();
				continue;
			}
			result = cursor.Edge;
			break;
		}
		return result;
	}

	private void UpdateFaces(Face face, Edge edge)
	{
		Face[] faces;
		var target = edge.Target;
		// Targets marked active through MarkNodeActive, such as nodes inserted at crossings, split
		// the face; other targets rebuild it. The solver is then told about the new faces.
		if (context.IsNodeActive(target))
		{
			faces = context.SplitFace(face, edge, target);
		}
		else
		{
			faces = context.RebuildFaces(face, edge);
		}
		solver.RerouteEdges(face, faces);
	}

	private void DiscardEdge(Edge edge)
	{
		// Marked edges are removed with RemoveEdge, and all others with RemoveEdgeSilently.
		if (context.IsMarked(edge))
		{
			graph.RemoveEdge(edge);
		}
		else
		{
			graph.RemoveEdgeSilently(edge);
		}
	}

	private PlanarOrdering context;
	private Graph2 graph;
	private PartitionTree partitions;
	private ShortestPathSolver solver;
	/// <summary>
	/// routedEdge is the currently open segment of the route, and routedEdges holds every segment
	/// created for currentEdge.
	/// </summary>
	private Edge routedEdge;
	private Edge routedTwin;
	private Edge currentEdge;
	private EdgeList2 routedEdges;
	private bool enabled = true;
}
