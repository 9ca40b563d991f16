/*
 * Splits planar-embedding edges into chains of segments through new nodes and later merges them
 * back. It also keeps every edge's face record and each face's boundary cycle consistent while
 * edges are added, removed, split or merged. Each change is reported to registered listeners. Each
 * split original edge is listed in splitEdges, and its ordered segment path is shared through
 * edgeSegments, with segmentOriginals pointing from each segment back to the original. Split nodes
 * are marked 2, and SplitFace turns them to 1. FinishRecovery reinserts the originals with the
 * segments' bend points and then removes every node marked 1 or 2.
 */
namespace GraphLayout;

using System;
using GraphAlgorithms;
using App.Maps;
using Algorithms;

/// <summary>
/// Every edge record this embedding creates is an EdgeInfo, because CreateEdgeRecord is overridden,
/// and node marks live in a separate node map filled on first access.
/// </summary>
internal class EdgeRecoverer : PlanarEmbedding
{
	/// <summary>
	/// Adds an original flag to the base edge record. It is true for edges present at construction
	/// and for edges passed to MarkOriginalEdge. DetachEdge and ReinsertEdge branch on it.
	/// </summary>
	public class EdgeInfo : PlanarEmbedding.EdgeRecord
	{
		private bool isOriginal;

		internal virtual bool IsOriginal()
		{
			return isOriginal;
		}

		internal virtual void SetOriginal(bool original)
		{
			isOriginal = original;
		}
	}

	/// <summary>
	/// Holds one integer mark per node. A fresh instance reads 0, which the mark methods treat as
	/// unmarked.
	/// </summary>
	public class NodeInfo
	{
		private int mark;

		internal virtual int GetMark()
		{
			return mark;
		}

		internal virtual void SetMark(int value)
		{
			mark = value;
		}
	}

	private const int NoMark = 0;

	private const int FirstMark = 1;

	private const int SecondMark = 2;

	/// <summary>
	/// Maps a split original, and each of its segments, to the same EdgeList2 path, ordered from
	/// the original's source to its target (ValidateRecovery checks this).
	/// </summary>
	private IMutablePropertyStore edgeSegments;

	/// <summary>
	/// Maps each segment to the original edge it stands for. Edges never split have no entry, so
	/// GetOriginalEdge falls back to the edge itself.
	/// </summary>
	private IMutablePropertyStore segmentOriginals;

	/// <summary>
	/// Original edges currently represented in the graph by a segment path rather than by
	/// themselves.
	/// </summary>
	private EdgeList2 splitEdges;

	/// <summary>
	/// Filled lazily by GetNodeInfo, so vertices created after construction need no setup.
	/// </summary>
	private IMutableStore nodeInfos;

	/// <summary>
	/// IArrayMutator instances, called in registration order by the Notify methods.
	/// </summary>
	private ObjectList listeners;

	public EdgeRecoverer(Graph2 graph)
		: base(graph)
	{
		nodeInfos = graph.CreateNodeMap();
		edgeSegments = graph.CreateEdgeMap();
		segmentOriginals = graph.CreateEdgeMap();
		listeners = new ObjectList();
		splitEdges = new EdgeList2();
		// Flags every edge in the graph at this moment as original. Edges created later, such as
		// segments or edges made in RemoveCrossing, are not original unless MarkOriginalEdge is
		// called.
		IEdgeCursor cursor = graph.GetEdgeCursor();
		while (cursor.IsValid)
		{
			GetEdgeInfo(cursor.Edge).SetOriginal(true);
			cursor.Advance();
		}
	}

	/// <summary>
	/// After the base removes marked edges, the three maps are registered with the graph again and
	/// splitEdges is emptied, so no edge counts as split afterwards.
	/// </summary>
	public override void RemoveMarkedEdges()
	{
		base.RemoveMarkedEdges();
		CurrentGraph.RegisterEdgeMap(edgeSegments);
		CurrentGraph.RegisterEdgeMap(segmentOriginals);
		CurrentGraph.RegisterNodeMap(nodeInfos);
		splitEdges.Clear();
	}

	/// <summary>
	/// All mark accessors go through GetNodeInfo, so reading an unseen vertex creates its record
	/// with mark 0 instead of failing.
	/// </summary>
	public virtual void SetMark(Vertex vertex, int mark)
	{
		GetNodeInfo(vertex).SetMark(mark);
	}

	public virtual int GetMark(Vertex vertex)
	{
		return GetNodeInfo(vertex).GetMark();
	}

	public virtual bool IsMarkedOne(Vertex vertex)
	{
		return GetMark(vertex) == 1;
	}

	public virtual void MarkOne(Vertex vertex)
	{
		SetMark(vertex, 1);
	}

	public virtual void MarkTwo(Vertex vertex)
	{
		SetMark(vertex, 2);
	}

	public virtual bool IsMarkedTwo(Vertex vertex)
	{
		return GetMark(vertex) == 2;
	}

	public virtual bool IsUnmarked(Vertex vertex)
	{
		return GetMark(vertex) == 0;
	}

	public virtual void ClearMark(Vertex vertex)
	{
		SetMark(vertex, 0);
	}

	/// <summary>
	/// Scans every node of the graph, so the cost grows with node count rather than with the number
	/// of marked nodes.
	/// </summary>
	public virtual int CountOneMarkedNodes()
	{
		int count = 0;
		INodeCursor cursor = CurrentGraph.GetNodeCursor();
		while (cursor.IsValid)
		{
			if (IsMarkedOne(cursor.Node))
			{
				count++;
			}
			cursor.Advance();
		}
		return count;
	}

	/// <summary>
	/// Passing null boundary edges makes the other overload search the face for them.
	/// </summary>
	public virtual Face[] SplitFace(Face face, Edge edge)
	{
		Face[] result = SplitFace(face, edge, null, null);
		return result;
	}

	/// <summary>
	/// Inserts edge as a chord that cuts face in two. A supplied boundary edge must lie on face, or
	/// an exception is thrown. Without one, sourceEdge is the first boundary edge found entering
	/// edge.Source. The search for targetEdge continues from there to the next boundary edge
	/// entering edge.Target. Example: on cycle e1(a,b), e2(b,c), e3(c,d), e4(d,a) with chord (a,c),
	/// sourceEdge is e4 and targetEdge is e2.
	/// </summary>
	public virtual Face[] SplitFace(Face face, Edge edge, Edge sourceEdge, Edge targetEdge)
	{
		if (sourceEdge != null && GetFace(sourceEdge) != face)
		{
			throw new Exception("Fatal Error in edge to face assignment!");
		}
		if (targetEdge != null && GetFace(targetEdge) != face)
		{
			throw new Exception("Fatal Error in edge to face assignment!");
		}
		// An end node marked 2 becomes marked 1 once a chord is attached to it.
		if (IsMarkedTwo(edge.Source))
		{
			MarkOne(edge.Source);
		}
		if (IsMarkedTwo(edge.Target))
		{
			MarkOne(edge.Target);
		}
		Faces.Remove(face);
		IEdgeCursor cursor = face.GetCursor();
		if (sourceEdge == null)
		{
			while (cursor.IsValid && !(cursor.Edge.Target == edge.Source))
			{
				cursor.MoveForwardWrap();
			}
			sourceEdge = cursor.Edge;
		}
		if (targetEdge == null)
		{
			while (cursor.IsValid && !(cursor.Edge.Target == edge.Target))
			{
				cursor.MoveForwardWrap();
			}
			targetEdge = cursor.Edge;
		}
		Edge reverse = AddReverseEdge(edge);
		Face[] result = new Face[2];
		Face firstFace = new Face();
		Face secondFace = new Face();
		Edge firstEdge;
		Edge secondEdge;
		// The chord direction that closes the first face depends on sourceEdge's target. In the
		// example, e4 ends at a, not c, so the reverse (c,a) closes the first face: e1, e2, (c,a).
		// The second face is e3, e4, (a,c).
		if (sourceEdge.Target == edge.Target)
		{
			firstEdge = edge;
			secondEdge = reverse;
		}
		else
		{
			firstEdge = reverse;
			secondEdge = edge;
		}
		GetEdgeInfo(firstEdge).SetFaceRecord(firstFace);
		GetEdgeInfo(secondEdge).SetFaceRecord(secondFace);
		// The cursor is reset and moved just past sourceEdge. The stretch up to and including
		// targetEdge becomes the first face, and the rest up to and including sourceEdge becomes
		// the second.
		cursor.Initialize();
		while (cursor.IsValid && cursor.Edge != sourceEdge)
		{
			cursor.MoveForwardWrap();
		}
		cursor.MoveForwardWrap();
		while (cursor.IsValid && cursor.Edge != targetEdge)
		{
			GetEdgeInfo(cursor.Edge).SetFaceRecord(firstFace);
			firstFace.AddEdge(cursor.Edge);
			cursor.MoveForwardWrap();
		}
		GetEdgeInfo(targetEdge).SetFaceRecord(firstFace);
		firstFace.AddEdge(targetEdge);
		firstFace.AddEdge(firstEdge);
		Faces.Add(firstFace);
		result[0] = firstFace;
		cursor.MoveForwardWrap();
		while (cursor.IsValid && cursor.Edge != sourceEdge)
		{
			GetEdgeInfo(cursor.Edge).SetFaceRecord(secondFace);
			secondFace.AddEdge(cursor.Edge);
			cursor.MoveForwardWrap();
		}
		GetEdgeInfo(sourceEdge).SetFaceRecord(secondFace);
		secondFace.AddEdge(sourceEdge);
		secondFace.AddEdge(secondEdge);
		Faces.Add(secondFace);
		result[1] = secondFace;
		// If the split face was the outer face, the part with more boundary edges becomes the
		// outer face. On a tie, LargerFace returns the second face.
		if (OuterFace() == face)
		{
			SetOuterFace(LargerFace(firstFace, secondFace));
		}
		// Positions the two chord directions in the graph relative to the twins of targetEdge and
		// sourceEdge, using the After/Before toggles.
		CurrentGraph.ReassignEdge(firstEdge, GetTwin(targetEdge), null, Toggle.After, Toggle.Before);
		CurrentGraph.ReassignEdge(secondEdge, GetTwin(sourceEdge), null, Toggle.After, Toggle.Before);
		Face[] oldFaces = new Face[1];
		oldFaces[0] = face;
		Face[] newFaces = new Face[2];
		newFaces[0] = firstFace;
		newFaces[1] = secondFace;
		// An original edge inserted here exists directly in the embedding again, so it leaves the
		// split list if it was on it.
		if (GetEdgeInfo(edge).IsOriginal())
		{
			ChainLink cell = splitEdges.FindCell(edge);
			if (cell != null)
			{
				splitEdges.RemoveCell(cell);
			}
		}
		NotifyFacesSplit(edge, oldFaces, newFaces);
		return result;
	}

	/// <summary>
	/// Compares boundary sizes, and the second face wins ties: sizes 3 and 3 return second.
	/// </summary>
	private static Face LargerFace(Face first, Face second)
	{
		return (first.GetCursor().Size <= second.GetCursor().Size) ? second : first;
	}

	/// <summary>
	/// Attaches edge so that it hangs off its source. With no anchor and a source of degree above
	/// 2, the anchor is picked from the source's in-edge list. The first edge other than edge is
	/// the default, replaced by each later edge whose face has exactly one boundary edge, so the
	/// last such edge wins. The method then recurses with that anchor.
	/// </summary>
	public virtual void AttachEdge(Edge anchorEdge, Edge edge)
	{
		if (anchorEdge == null && edge.Source.Degree > 2)
		{
			Edge candidate = null;
			IEdgeCursor cursor = edge.Source.EnumerateInEdgeList();
			while (cursor.IsValid)
			{
				Edge current = cursor.Edge;
				if (edge != current)
				{
					if (candidate == null)
					{
						candidate = current;
					}
					if (GetFace(current).GetCursor().Size == 1)
					{
						candidate = current;
					}
				}
				cursor.Advance();
			}
			AttachEdge(candidate, edge);
			return;
		}
		// The reverse direction always gets a face of its own containing only the reverse.
		Face reverseFace = new Face();
		Edge reverse = AddReverseEdge(edge);
		reverseFace.AddEdge(reverse);
		Faces.Add(reverseFace);
		GetEdgeInfo(reverse).SetFaceRecord(reverseFace);
		Face anchorFace;
		Face[] oldFaces;
		Face[] newFaces;
		if (anchorEdge != null)
		{
			anchorFace = GetFace(anchorEdge);
			// Replaces anchorEdge in its face with the pair edge, anchorEdge, so edge sits in the
			// boundary just before the anchor.
			anchorFace.ReplaceEdge(anchorEdge, edge, anchorEdge);
			GetEdgeInfo(edge).SetFaceRecord(anchorFace);
			oldFaces = new Face[1];
			oldFaces[0] = anchorFace;
			newFaces = new Face[2];
			newFaces[0] = reverseFace;
			newFaces[1] = anchorFace;
			NotifyFacesSplit(edge, oldFaces, newFaces);
			return;
		}
		// With no anchor, edge also gets a one-edge face of its own. Listeners then receive an
		// empty old-face list and two new faces.
		Face edgeFace = new Face();
		Faces.Add(edgeFace);
		GetEdgeInfo(edge).SetFaceRecord(edgeFace);
		edgeFace.AddEdge(edge);
		Face[] noFaces = new Face[0];
		Face[] createdFaces = new Face[2];
		createdFaces[0] = reverseFace;
		createdFaces[1] = edgeFace;
		NotifyFacesSplit(edge, noFaces, createdFaces);
	}

	/// <summary>
	/// Adds edge and merges the faces around its endpoints into one bridge face. The boundary is
	/// the reverse, then the source side's cycle, then edge, then the target side's cycle. A given
	/// boundary edge makes its cycle start right after that edge and end with it. Example: for
	/// source cycle s1, s2, s3 with sourceEdge s2, the face gets s3, s1, s2, then edge. A null
	/// boundary edge at a node of degree 2 adds nothing for that side.
	/// </summary>
	public virtual Face CreateBridgeFace(Edge edge, Edge sourceEdge, Edge targetEdge)
	{
		Face bridgeFace = new Face();
		Face sourceFace = null;
		Face targetFace = null;
		IEdgeCursor sourceCursor = null;
		IEdgeCursor targetCursor = null;
		Vertex source = edge.Source;
		Vertex target = edge.Target;
		Edge reverse = AddReverseEdge(edge);
		if (sourceEdge == null)
		{
			if (source.Degree == 2)
			{
				bridgeFace.AddEdge(reverse);
				GetEdgeInfo(reverse).SetFaceRecord(bridgeFace);
				bridgeFace.AddEdge(edge);
				GetEdgeInfo(edge).SetFaceRecord(bridgeFace);
			}
			else
			{
				bridgeFace.AddEdge(reverse);
				GetEdgeInfo(reverse).SetFaceRecord(bridgeFace);
				// With no boundary edge given, the source's first out-edge picks the face to
				// absorb. That out-edge may not be edge itself, or the method throws.
				Edge firstOut = source.FirstOutEdge;
				if (firstOut == edge)
				{
					throw new Exception("Bridge Face failed !");
				}
				sourceFace = GetFace(firstOut);
				Faces.Remove(sourceFace);
				sourceCursor = sourceFace.GetCursor();
				while (sourceCursor.IsValid && sourceCursor.Edge != firstOut)
				{
					sourceCursor.MoveForwardWrap();
				}
				Edge start = sourceCursor.Edge;
				bridgeFace.AddEdge(start);
				GetEdgeInfo(start).SetFaceRecord(bridgeFace);
				sourceCursor.MoveForwardWrap();
				while (sourceCursor.IsValid && sourceCursor.Edge != start)
				{
					bridgeFace.AddEdge(sourceCursor.Edge);
					GetEdgeInfo(sourceCursor.Edge).SetFaceRecord(bridgeFace);
					sourceCursor.MoveForwardWrap();
				}
				bridgeFace.AddEdge(edge);
				GetEdgeInfo(edge).SetFaceRecord(bridgeFace);
				if (OuterFace() == sourceFace)
				{
					SetOuterFace(bridgeFace);
				}
			}
		}
		else
		{
			bridgeFace.AddEdge(reverse);
			GetEdgeInfo(reverse).SetFaceRecord(bridgeFace);
			sourceFace = GetFace(sourceEdge);
			Faces.Remove(sourceFace);
			sourceCursor = sourceFace.GetCursor();
			while (sourceCursor.IsValid && sourceCursor.Edge != sourceEdge)
			{
				sourceCursor.MoveForwardWrap();
			}
			sourceCursor.MoveForwardWrap();
			while (sourceCursor.IsValid && sourceCursor.Edge != sourceEdge)
			{
				Edge current = sourceCursor.Edge;
				bridgeFace.AddEdge(current);
				GetEdgeInfo(current).SetFaceRecord(bridgeFace);
				sourceCursor.MoveForwardWrap();
			}
			bridgeFace.AddEdge(sourceEdge);
			GetEdgeInfo(sourceEdge).SetFaceRecord(bridgeFace);
			bridgeFace.AddEdge(edge);
			GetEdgeInfo(edge).SetFaceRecord(bridgeFace);
			if (OuterFace() == sourceFace)
			{
				SetOuterFace(bridgeFace);
			}
		}
		if (targetEdge == null)
		{
			if (target.Degree != 2)
			{
				// The same rule applies at the target, checked against the reverse edge instead.
				Edge firstOut = target.FirstOutEdge;
				if (firstOut == reverse)
				{
					throw new Exception("Error in bridge Face !");
				}
				targetFace = GetFace(firstOut);
				Faces.Remove(targetFace);
				targetCursor = targetFace.GetCursor();
				while (targetCursor.IsValid && targetCursor.Edge != firstOut)
				{
					targetCursor.MoveForwardWrap();
				}
				Edge start = targetCursor.Edge;
				bridgeFace.AddEdge(start);
				GetEdgeInfo(start).SetFaceRecord(bridgeFace);
				targetCursor.MoveForwardWrap();
				while (targetCursor.IsValid && targetCursor.Edge != start)
				{
					bridgeFace.AddEdge(targetCursor.Edge);
					GetEdgeInfo(targetCursor.Edge).SetFaceRecord(bridgeFace);
					targetCursor.MoveForwardWrap();
				}
				if (OuterFace() == targetFace)
				{
					SetOuterFace(bridgeFace);
				}
			}
		}
		else
		{
			targetFace = GetFace(targetEdge);
			Faces.Remove(targetFace);
			targetCursor = targetFace.GetCursor();
			while (targetCursor.IsValid && targetCursor.Edge != targetEdge)
			{
				targetCursor.MoveForwardWrap();
			}
			targetCursor.MoveForwardWrap();
			while (targetCursor.IsValid && targetCursor.Edge != targetEdge)
			{
				Edge current = targetCursor.Edge;
				bridgeFace.AddEdge(current);
				GetEdgeInfo(current).SetFaceRecord(bridgeFace);
				targetCursor.MoveForwardWrap();
			}
			bridgeFace.AddEdge(targetEdge);
			GetEdgeInfo(targetEdge).SetFaceRecord(bridgeFace);
		}
		// Absorbed faces were taken out of Faces while they were walked, so only the bridge face
		// remains. The outer face moves to the bridge face if either absorbed face held it.
		Faces.Add(bridgeFace);
		if (OuterFace() == targetFace)
		{
			SetOuterFace(bridgeFace);
		}
		// Edges are repositioned in the graph only next to boundary edges that the caller
		// supplied.
		if (sourceEdge != null)
		{
			CurrentGraph.ReassignEdge(edge, GetTwin(sourceEdge), null, Toggle.After, Toggle.Before);
		}
		if (targetEdge != null)
		{
			CurrentGraph.ReassignEdge(GetTwin(edge), GetTwin(targetEdge), null, Toggle.After, Toggle.Before);
		}
		Face[] newFaces = new Face[1];
		newFaces[0] = bridgeFace;
		ObjectList mergedFaces = new ObjectList(2);
		if (sourceFace != null)
		{
			mergedFaces.Add(sourceFace);
		}
		if (targetFace != null)
		{
			mergedFaces.Add(targetFace);
		}
		// The old-face list holds zero, one or two faces, depending on which sides absorbed a
		// face.
		Face[] oldFaces = new Face[mergedFaces.Count];
		mergedFaces.CopyToTypedArray(oldFaces);
		if (GetEdgeInfo(edge).IsOriginal())
		{
			ChainLink cell = splitEdges.FindCell(edge);
			if (cell != null)
			{
				splitEdges.RemoveCell(cell);
			}
		}
		NotifyFacesSplit(edge, oldFaces, newFaces);
		return bridgeFace;
	}

	public virtual Face CreateBridgeFace(Edge edge)
	{
		Face result = CreateBridgeFace(edge, null, null);
		return result;
	}

	/// <summary>
	/// Removes edge and its twin from the embedding. When they bound different faces, the two faces
	/// are merged. The edge's face is walked once, and at edge the twin face's cycle, from just
	/// after twin back around to just before it, is spliced in. Example: face [x, edge, y] and twin
	/// face [twin, p, q] merge into [x, p, q, y].
	/// </summary>
	public virtual void RemoveEdge(Edge edge)
	{
		Edge twin = GetTwin(edge);
		Face[] oldFaces;
		Face[] newFaces;
		if (GetFace(edge) != GetFace(twin))
		{
			Face face = GetFace(edge);
			Face twinFace = GetFace(twin);
			Face mergedFace = new Face();
			oldFaces = new Face[2];
			newFaces = new Face[1];
			oldFaces[0] = face;
			oldFaces[1] = twinFace;
			newFaces[0] = mergedFace;
			IEdgeCursor cursor = face.GetCursor();
			IEdgeCursor twinCursor = twinFace.GetCursor();
			Faces.Remove(face);
			Faces.Remove(twinFace);
			while (cursor.IsValid)
			{
				Edge current = cursor.Edge;
				if (current == edge)
				{
					while (twinCursor.Edge != twin)
					{
						twinCursor.MoveForwardWrap();
					}
					twinCursor.MoveForwardWrap();
					while (twinCursor.Edge != twin)
					{
						mergedFace.AddEdge(twinCursor.Edge);
						GetEdgeInfo(twinCursor.Edge).SetFaceRecord(mergedFace);
						twinCursor.MoveForwardWrap();
					}
				}
				else
				{
					mergedFace.AddEdge(current);
					GetEdgeInfo(current).SetFaceRecord(mergedFace);
				}
				cursor.Advance();
			}
			// Detaching happens only after the face lists are rebuilt, because the walks above
			// still need edge and twin in their faces.
			DetachEdge(edge);
			DetachEdge(twin);
			Faces.Add(mergedFace);
			// The merged face inherits the outer role if either source face had it.
			if (face == OuterFace() || twinFace == OuterFace())
			{
				SetOuterFace(mergedFace);
			}
		}
		else
		{
			// When edge and twin bound the same face, removing them splits that boundary. The
			// stretch after edge up to twin forms one face, and the stretch after twin up to edge
			// forms the other. An empty stretch is dropped.
			Face face = GetFace(edge);
			Face firstFace = new Face();
			Face secondFace = new Face();
			oldFaces = new Face[1];
			newFaces = new Face[2];
			newFaces[0] = firstFace;
			newFaces[1] = secondFace;
			oldFaces[0] = face;
			Faces.Remove(face);
			IEdgeCursor cursor = face.GetCursor();
			while (cursor.Edge != edge)
			{
				cursor.MoveForwardWrap();
			}
			cursor.MoveForwardWrap();
			while (cursor.Edge != twin)
			{
				firstFace.AddEdge(cursor.Edge);
				GetEdgeInfo(cursor.Edge).SetFaceRecord(firstFace);
				cursor.MoveForwardWrap();
			}
			cursor.MoveForwardWrap();
			while (cursor.Edge != edge)
			{
				secondFace.AddEdge(cursor.Edge);
				GetEdgeInfo(cursor.Edge).SetFaceRecord(secondFace);
				cursor.MoveForwardWrap();
			}
			// If both stretches are non-empty and the face was outer, secondFace ends up as the
			// outer face, because it is assigned last.
			if (firstFace.GetCursor().Size > 0)
			{
				if (face == OuterFace())
				{
					SetOuterFace(firstFace);
				}
				Faces.Add(firstFace);
			}
			if (secondFace.GetCursor().Size > 0)
			{
				if (face == OuterFace())
				{
					SetOuterFace(secondFace);
				}
				Faces.Add(secondFace);
			}
			// Both stretches empty means the edge was all that face held, so if that face was the
			// outer face, some remaining face becomes the outer face.
			if (face == OuterFace() && firstFace.GetCursor().Size == 0 && secondFace.GetCursor().Size == 0)
			{
				SetOuterFace(EnumerateFaces().GetEntry());
			}
			DetachEdge(edge);
			DetachEdge(twin);
		}
		NotifyFacesMerged(edge, oldFaces, newFaces);
	}

	/// <summary>
	/// Both directions of edge go into the same face, and they get face records for it. Their order
	/// in the face depends on whether vertex is edge's target or its source.
	/// </summary>
	public virtual void AttachEdgeToFace(Edge edge, Vertex vertex, Face face)
	{
		Edge reverse = AddReverseEdge(edge);
		if (edge.Target.Equals(vertex))
		{
			face.InsertBefore(edge, reverse);
		}
		else
		{
			face.InsertBefore(reverse, edge);
		}
		GetEdgeInfo(edge).SetFaceRecord(face);
		GetEdgeInfo(reverse).SetFaceRecord(face);
	}

	/// <summary>
	/// Replaces edge and its twin with two-segment paths through a new node marked 2. The forward
	/// segments are unmarked and the twin segments are marked, so each direction keeps its role.
	/// The segments are created next to edge and twin in the graph's edge order.
	/// </summary>
	public virtual Vertex SplitEdge(Edge edge)
	{
		Edge twin = GetTwin(edge);
		Vertex source = edge.Source;
		Vertex target = edge.Target;
		Vertex crossing = CurrentGraph.CreateNode();
		MarkTwo(crossing);
		Edge firstSegment = CurrentGraph.CreateEdge(source, edge, crossing, null, Toggle.Before, Toggle.After);
		GetEdgeInfo(firstSegment).SetMarked(false);
		Edge secondSegment = CurrentGraph.CreateEdge(crossing, null, target, edge, Toggle.After, Toggle.Before);
		GetEdgeInfo(secondSegment).SetMarked(false);
		Edge firstTwinSegment = CurrentGraph.CreateEdge(target, twin, crossing, null, Toggle.Before, Toggle.After);
		GetEdgeInfo(firstTwinSegment).SetMarked(true);
		Edge secondTwinSegment = CurrentGraph.CreateEdge(crossing, null, source, twin, Toggle.After, Toggle.Before);
		GetEdgeInfo(secondTwinSegment).SetMarked(true);
		EdgeList2 segments = new EdgeList2();
		segments.Add(firstSegment);
		segments.Add(secondSegment);
		// Recorded before DetachEdge, because UpdateRecoveryPath reads edge's original flag or its
		// existing path.
		UpdateRecoveryPath(edge, segments, FlagState.Value1);
		Face face = GetFace(edge);
		Face twinFace = GetFace(twin);
		GetEdgeInfo(firstSegment).SetFaceRecord(face);
		GetEdgeInfo(secondSegment).SetFaceRecord(face);
		GetEdgeInfo(firstTwinSegment).SetFaceRecord(twinFace);
		GetEdgeInfo(secondTwinSegment).SetFaceRecord(twinFace);
		// Each face swaps its edge for the two segments in place, so the segment order follows the
		// old edge's direction.
		face.ReplaceEdge(edge, firstSegment, secondSegment);
		twinFace.ReplaceEdge(twin, firstTwinSegment, secondTwinSegment);
		LinkTwins(firstSegment, secondTwinSegment);
		LinkTwins(secondSegment, firstTwinSegment);
		// Listeners are told before the edge is detached, so they still see it in the graph.
		NotifyEdgeSplit(edge, segments.EdgesToArray());
		DetachEdge(edge);
		DetachEdge(twin);
		return crossing;
	}

	/// <summary>
	/// Splits edge into count + 1 segments through count new nodes marked 2. count must be at least
	/// 1, because newNodes[0] is used. Example with count 2: pathNodes is [s, n0, n1, t], and the
	/// segments are s→n0, n0→n1, n1→t. Built with AddFirst, twinSegments reads t→n1, n1→n0, n0→s.
	/// </summary>
	public virtual EdgeList2 SplitEdgeInto(Edge edge, int count)
	{
		Edge twin = GetTwin(edge);
		Vertex source = edge.Source;
		Vertex target = edge.Target;
		Face face = GetFace(edge);
		Face twinFace = GetFace(twin);
		Vertex[] newNodes = new Vertex[count];
		Vertex[] pathNodes = new Vertex[count + 2];
		// The marked flag is read before the edge is detached, and it decides which direction
		// carries the recovery path.
		bool isMarked = IsEdgeMarked(edge);
		pathNodes[0] = source;
		pathNodes[count + 1] = target;
		for (int i = 0; i < count; i++)
		{
			newNodes[i] = CurrentGraph.CreateNode();
			pathNodes[i + 1] = newNodes[i];
			MarkTwo(newNodes[i]);
		}
		EdgeList2 segments = new EdgeList2();
		EdgeList2 twinSegments = new EdgeList2();
		Edge firstSegment = CurrentGraph.CreateEdge(source, edge, newNodes[0], null, Toggle.Before, Toggle.After);
		segments.AddLast(firstSegment);
		Edge firstTwinSegment = CurrentGraph.CreateEdge(newNodes[0], null, source, twin, Toggle.After, Toggle.Before);
		twinSegments.AddFirst(firstTwinSegment);
		LinkTwins(firstSegment, firstTwinSegment);
		for (int i = 1; i < count; i++)
		{
			Edge segment = CurrentGraph.CreateEdge(pathNodes[i], pathNodes[i + 1]);
			Edge twinSegment = CurrentGraph.CreateEdge(pathNodes[i + 1], pathNodes[i]);
			segments.AddLast(segment);
			twinSegments.AddFirst(twinSegment);
			LinkTwins(segment, twinSegment);
		}
		Edge lastSegment = CurrentGraph.CreateEdge(newNodes[count - 1], null, target, edge, Toggle.After, Toggle.Before);
		segments.AddLast(lastSegment);
		Edge lastTwinSegment = CurrentGraph.CreateEdge(target, twin, newNodes[count - 1], null, Toggle.Before, Toggle.After);
		twinSegments.AddFirst(lastTwinSegment);
		LinkTwins(lastSegment, lastTwinSegment);
		// The path is recorded on the unmarked direction: the twin when edge is marked, otherwise
		// edge.
		if (isMarked)
		{
			UpdateRecoveryPath(twin, twinSegments, FlagState.Value1);
		}
		else
		{
			UpdateRecoveryPath(edge, segments, FlagState.Value1);
		}
		NotifyEdgeSplit(edge, segments.EdgesToArray());
		DetachEdge(edge);
		DetachEdge(twin);
		IEdgeCursor segmentCursor = segments.GetCursor2();
		while (segmentCursor.IsValid)
		{
			// Segments copy edge's face and marked flag, and twin segments take the twin's face
			// and the opposite flag.
			Edge segment = segmentCursor.Edge;
			GetEdgeInfo(segment).SetFaceRecord(face);
			GetEdgeInfo(segment).SetMarked(isMarked);
			segmentCursor.Advance();
		}
		IEdgeCursor twinCursor = twinSegments.GetCursor2();
		while (twinCursor.IsValid)
		{
			Edge twinSegment = twinCursor.Edge;
			GetEdgeInfo(twinSegment).SetFaceRecord(twinFace);
			GetEdgeInfo(twinSegment).SetMarked(!isMarked);
			twinCursor.Advance();
		}
		face.ReplaceEdgeWith(edge, segments);
		twinFace.ReplaceEdgeWith(twin, twinSegments);
		return segments;
	}

	/// <summary>
	/// Undoes one split node by joining the segment entering it with the segment leaving it. The
	/// node needs in-degree and out-degree of exactly 2, or an exception is thrown.
	/// </summary>
	public virtual Edge RemoveCrossing(Vertex crossing)
	{
		if (crossing.InDegree != 2)
		{
			throw new Exception("Node is not a crossing");
		}
		if (crossing.OutDegree != 2)
		{
			throw new Exception("Node is not a crossing");
		}
		IEdgeCursor cursor = crossing.EnumerateOutEdgeList();
		Edge firstOut = cursor.Edge;
		cursor.Advance();
		Edge secondOut = cursor.Edge;
		cursor = crossing.EnumerateInEdgeList();
		Edge firstIn = cursor.Edge;
		cursor.Advance();
		Edge secondIn = cursor.Edge;
		Edge firstSegment;
		Edge reverseFirst;
		// EnumerateOutEdgeList gives the crossing's incoming edges (the names are swapped), so the
		// unmarked one of them is the forward piece arriving. Its twin among the outgoing edges is
		// the reverse piece, so the other outgoing edge is the forward piece leaving.
		if (IsEdgeMarked(firstOut))
		{
			firstSegment = secondOut;
			reverseFirst = firstOut;
		}
		else
		{
			firstSegment = firstOut;
			reverseFirst = secondOut;
		}
		Edge secondSegment;
		Edge reverseSecond;
		// The second segment is whichever in-list edge is not the twin of the first segment.
		if (firstIn == GetTwin(firstSegment))
		{
			secondSegment = secondIn;
			reverseSecond = firstIn;
		}
		else
		{
			secondSegment = firstIn;
			reverseSecond = secondIn;
		}
		Edge original = (Edge)segmentOriginals.GetValue(firstSegment);
		Edge restored;
		// The original edge is reinserted only if these two segments span it end to end. Otherwise
		// a new edge joins the outer nodes and becomes one segment of the original's path.
		// Example: original s→t split as s→x→y→t; removing x yields a new edge s→y, and the path
		// becomes s→y→t.
		if (firstSegment.Source == original.Source && secondSegment.Target == original.Target)
		{
			ReinsertEdge(original);
			restored = original;
		}
		else
		{
			restored = CurrentGraph.CreateEdge(firstSegment.Source, secondSegment.Target);
		}
		Edge reverse = AddReverseEdge(restored);
		// The reverse of the restored edge must start where reverseFirst starts and end where
		// reverseSecond ends, or the method throws.
		if (reverseFirst.Source != reverse.Source)
		{
			throw new Exception("Reverse Edge Restauration failed!");
		}
		if (reverseSecond.Target != reverse.Target)
		{
			throw new Exception("Reverse Edge Restauration failed!");
		}
		Face face = GetFace(firstSegment);
		// UnreplaceEdge collapses the two consecutive segments of each face back into the single
		// restored edge or its reverse.
		face.UnreplaceEdge(firstSegment, secondSegment, restored);
		GetEdgeInfo(restored).SetFaceRecord(face);
		Face reverseFace = GetFace(reverseFirst);
		reverseFace.UnreplaceEdge(reverseFirst, reverseSecond, reverse);
		GetEdgeInfo(reverse).SetFaceRecord(reverseFace);
		// Detaches all four segments and drops the node. Original edges among them are removed
		// silently.
		RemoveNodeAndEdges(crossing);
		EdgeList2 segments = new EdgeList2();
		segments.AddFirst(secondSegment);
		segments.AddFirst(firstSegment);
		// Merge mode: the two segments are replaced in the path by restored.
		UpdateRecoveryPath(restored, segments, FlagState.Value0);
		NotifyEdgeMerged(segments.EdgesToArray(), restored);
		return restored;
	}

	public virtual void AddListener(IArrayMutator listener)
	{
		listeners.Add(listener);
	}

	/// <summary>
	/// Removes only the first registered occurrence. An unregistered listener is ignored.
	/// </summary>
	public virtual void RemoveListener(IArrayMutator listener)
	{
		int index = listeners.IndexOf(listener);
		if (index >= 0)
		{
			listeners.Remove(index);
		}
	}

	/// <summary>
	/// Each notification kind calls its own IArrayMutator member: edge split calls InsertAfter,
	/// edge merge calls InsertBefore, face split calls ReplaceRange, and face merge calls
	/// SwapRange.
	/// </summary>
	protected internal virtual void NotifyEdgeSplit(Edge edge, Edge[] segments)
	{
		for (int i = 0; i < listeners.Count; i++)
		{
			IArrayMutator listener = (IArrayMutator)listeners.GetElementAt(i);
			listener.InsertAfter(edge, segments);
		}
	}

	protected virtual void NotifyEdgeMerged(Edge[] segments, Edge edge)
	{
		for (int i = 0; i < listeners.Count; i++)
		{
			IArrayMutator listener = (IArrayMutator)listeners.GetElementAt(i);
			listener.InsertBefore(segments, edge);
		}
	}

	protected virtual void NotifyFacesSplit(Edge edge, Face[] oldFaces, Face[] newFaces)
	{
		for (int i = 0; i < listeners.Count; i++)
		{
			IArrayMutator listener = (IArrayMutator)listeners.GetElementAt(i);
			listener.ReplaceRange(edge, oldFaces, newFaces);
		}
	}

	protected virtual void NotifyFacesMerged(Edge edge, Face[] oldFaces, Face[] newFaces)
	{
		for (int i = 0; i < listeners.Count; i++)
		{
			IArrayMutator listener = (IArrayMutator)listeners.GetElementAt(i);
			listener.SwapRange(edge, oldFaces, newFaces);
		}
	}

	/// <summary>
	/// An edge not in splitEdges, including any segment, yields a cursor over just that edge. A
	/// split original yields its shared segment path.
	/// </summary>
	public virtual IEdgeCursor GetSegments(Edge edge)
	{
		ChainLink cell = splitEdges.FindCell(edge);
		if (cell == null)
		{
			EdgeList2 single = new EdgeList2();
			single.Add(edge);
			return single.GetCursor2();
		}
		EdgeList2 segments = (EdgeList2)edgeSegments.GetValue(edge);
		return segments.GetCursor2();
	}

	public virtual Edge GetOriginalEdge(Edge segment)
	{
		Edge result = (Edge)segmentOriginals.GetValue(segment);
		if (result == null)
		{
			result = segment;
		}
		return result;
	}

	/// <summary>
	/// FlagState.Value1 records a split, Value0 records a merge, and any other state throws. For a
	/// split original, the segment list itself becomes the path shared by the original and all its
	/// segments.
	/// </summary>
	public virtual void UpdateRecoveryPath(Edge edge, EdgeList2 segments, FlagState state)
	{
		if (state == FlagState.Value1)
		{
			if (GetEdgeInfo(edge).IsOriginal())
			{
				ChainLink cell = splitEdges.FindCell(edge);
				if (cell == null)
				{
					splitEdges.Add(edge);
				}
				edgeSegments.SetObject(edge, segments);
				IEdgeCursor cursor = segments.GetCursor2();
				while (cursor.IsValid)
				{
					Edge segment = cursor.Edge;
					segmentOriginals.SetObject(segment, edge);
					edgeSegments.SetObject(segment, segments);
					cursor.Advance();
				}
			}
			else
			{
				// Splitting an edge that is already a segment inserts the new segments around its
				// cell in the original's path, then removes that cell. Example with two segments:
				// [a, b, c] with b split into b1, b2 becomes [a, b1, b2, c]. Every path member is
				// then pointed at the path again, new segments included.
				EdgeList2 path = (EdgeList2)edgeSegments.GetValue(edge);
				ChainLink oldCell = path.FindCell(edge);
				Edge original = (Edge)segmentOriginals.GetValue(oldCell.Info);
				ChainLink position = oldCell;
				IEdgeCursor cursor = segments.GetCursor2();
				while (cursor.IsValid)
				{
					Edge segment = cursor.Edge;
					segmentOriginals.SetObject(segment, original);
					path.InsertBefore(segment, position);
					position = path.GetNextCell(position);
					cursor.Advance();
				}
				path.RemoveCell(oldCell);
				IEdgeCursor pathCursor = path.GetCursor2();
				while (pathCursor.IsValid)
				{
					edgeSegments.SetObject(pathCursor.Edge, path);
					pathCursor.Advance();
				}
			}
			return;
		}
		if (state == FlagState.Value0)
		{
			// The merged edge takes the first segment's path and original and is inserted next to
			// it. The path's cells are then compared with segments in order and removed, and any
			// mismatch throws.
			IEdgeCursor cursor = segments.GetCursor2();
			edgeSegments.SetObject(edge, edgeSegments.GetValue(cursor.Edge));
			segmentOriginals.SetObject(edge, segmentOriginals.GetValue(cursor.Edge));
			EdgeList2 path = (EdgeList2)edgeSegments.GetValue(edge);
			ChainLink cell = path.FindCell(cursor.Edge);
			path.InsertAfter(edge, cell);
			while (cursor.IsValid)
			{
				if (cursor.Edge != path.GetCellValue(cell))
				{
					throw new Exception("WRONG SEGMENTS IN EDGE RECOVERY");
				}
				ChainLink next = path.GetNextCell(cell);
				path.RemoveCell(cell);
				cell = next;
				cursor.Advance();
			}
			// A path left with one edge means the merged edge spans the original completely. It
			// leaves splitEdges and is flagged original.
			if (path.Count == 1)
			{
				splitEdges.Remove(edge);
				MarkOriginalEdge(edge);
			}
		}
		else
		{
			throw new Exception("UNSPECIFIED EDGE RECOVERY");
		}
	}

	/// <summary>
	/// Requires CurrentGraph to be a LayoutGraph. Each split original is reinserted and gets one
	/// point list: each segment's bend points, followed by the center of its target when that
	/// target is marked 1 or 2. Example for s→x→y→t: bends(s→x), center(x), bends(x→y), center(y),
	/// bends(y→t).
	/// </summary>
	public virtual void FinishRecovery()
	{
		LayoutGraph layoutGraph = (LayoutGraph)CurrentGraph;
		ObjectLinkedList points = new ObjectLinkedList();
		IEdgeCursor cursor = splitEdges.GetCursor2();
		while (cursor.IsValid)
		{
			points.Clear();
			Edge edge = cursor.Edge;
			ReinsertEdge(edge);
			IEdgeCursor segmentCursor = ((EdgeList2)edgeSegments.GetValue(edge)).GetCursor2();
			if (segmentCursor != null && segmentCursor.IsValid)
			{
				while (segmentCursor.IsValid)
				{
					ObjectLinkedList segmentPoints = layoutGraph.GetPointList(segmentCursor.Edge);
					points.AppendList(segmentPoints);
					if (IsMarkedOne(segmentCursor.Edge.Target) || IsMarkedTwo(segmentCursor.Edge.Target))
					{
						points.Add(layoutGraph.GetCenter(segmentCursor.Edge.Target));
					}
					segmentCursor.Advance();
				}
				layoutGraph.SetPoints(edge, points);
				// The source offset is taken from the first segment, and the target offset from
				// the segment the cursor is on after Reset.
				segmentCursor.Initialize();
				layoutGraph.SetSourcePointRel(edge, layoutGraph.GetSourcePointRel(segmentCursor.Edge));
				segmentCursor.Reset();
				layoutGraph.SetTargetPointRel(edge, layoutGraph.GetTargetPointRel(segmentCursor.Edge));
			}
			edgeSegments.SetObject(cursor.Edge, null);
			cursor.Advance();
		}
		splitEdges.Clear();
		// Removing every node marked 1 or 2 also detaches the segments attached to them, leaving
		// only the reinserted originals.
		INodeCursor nodeCursor = CurrentGraph.GetNodeCursor();
		while (nodeCursor.IsValid)
		{
			if (IsMarkedOne(nodeCursor.Node) || IsMarkedTwo(nodeCursor.Node))
			{
				RemoveNodeAndEdges(nodeCursor.Node);
			}
			nodeCursor.Advance();
		}
	}

	/// <summary>
	/// For each edge: an unsplit edge is simply removed from the embedding. For a split one, each
	/// segment is removed, and every segment target other than the original's target is collected.
	/// The collected nodes are then passed to RemoveCrossing.
	/// </summary>
	public virtual void RestoreSegments(EdgeList2 edges)
	{
		IEdgeCursor cursor = edges.GetCursor2();
		while (cursor.IsValid)
		{
			ChainLink cell = splitEdges.FindCell(cursor.Edge);
			if (cell == null)
			{
				RemoveEdge(cursor.Edge);
			}
			else
			{
				NodeList crossings = new NodeList();
				EdgeList2 path = (EdgeList2)edgeSegments.GetValue(cursor.Edge);
				splitEdges.RemoveCell(cell);
				IEdgeCursor segmentCursor = path.GetCursor2();
				while (segmentCursor.IsValid)
				{
					Edge segment = segmentCursor.Edge;
					RemoveEdge(segment);
					if (segment.Target != cursor.Edge.Target)
					{
						crossings.Add(segmentCursor.Edge.Target);
					}
					segmentCursor.Advance();
				}
				INodeCursor crossingCursor = crossings.GetNodeCursor();
				while (crossingCursor.IsValid)
				{
					RemoveCrossing(crossingCursor.Node);
					crossingCursor.Advance();
				}
			}
			cursor.Advance();
		}
	}

	public virtual void MarkOriginalEdge(Edge edge)
	{
		GetEdgeInfo(edge).SetOriginal(true);
	}

	/// <summary>
	/// Creates and stores a NodeInfo on first access, so later mark changes persist in nodeInfos.
	/// </summary>
	protected virtual NodeInfo GetNodeInfo(Vertex vertex)
	{
		NodeInfo info = (NodeInfo)nodeInfos.GetValue(vertex);
		if (info == null)
		{
			info = CreateNodeInfo();
			nodeInfos.SetObject(vertex, info);
		}
		return info;
	}

	protected virtual NodeInfo CreateNodeInfo()
	{
		return new NodeInfo();
	}

	protected virtual EdgeInfo GetEdgeInfo(Edge edge)
	{
		return (EdgeInfo)GetEdgeRecord(edge);
	}

	protected virtual EdgeInfo CreateEdgeInfo()
	{
		return new EdgeInfo();
	}

	/// <summary>
	/// Routes the base class's record creation through CreateEdgeInfo, which is what makes the cast
	/// in GetEdgeInfo valid.
	/// </summary>
	protected override EdgeRecord CreateEdgeRecord()
	{
		return CreateEdgeInfo();
	}

	/// <summary>
	/// Original edges are removed silently so that ReinsertEdge can add them back later. Other
	/// edges are removed outright.
	/// </summary>
	private void DetachEdge(Edge edge)
	{
		if (GetEdgeInfo(edge).IsOriginal())
		{
			CurrentGraph.RemoveEdgeSilently(edge);
		}
		else
		{
			CurrentGraph.RemoveEdge(edge);
		}
	}

	/// <summary>
	/// Only an edge flagged original can be reinserted. Anything else throws.
	/// </summary>
	private void ReinsertEdge(Edge edge)
	{
		if (GetEdgeInfo(edge).IsOriginal())
		{
			CurrentGraph.AddEdgeSilently(edge);
			return;
		}
		throw new Exception("Tried to reinsert non-original edge !");
	}

	/// <summary>
	/// Incident edges go through DetachEdge before the node is removed, so original edges at the
	/// node stay reinsertable.
	/// </summary>
	private void RemoveNodeAndEdges(Vertex vertex)
	{
		IEdgeCursor cursor = vertex.EnumerateIncidentEdges();
		while (cursor.IsValid)
		{
			DetachEdge(cursor.Edge);
			cursor.Advance();
		}
		CurrentGraph.RemoveNode(vertex);
	}

	/// <summary>
	/// For each split original, checks that its path starts at the original's source, ends at its
	/// target, joins end to start between consecutive segments, and maps every segment back to it.
	/// Coverage is tracked by Edge.Index in an array of size EdgeCount, so indices must stay below
	/// the edge count.
	/// </summary>
	public virtual void ValidateRecovery()
	{
		bool[] covered = new bool[CurrentGraph.EdgeCount];
		IEdgeCursor cursor = splitEdges.GetCursor2();
		while (cursor.IsValid)
		{
			Edge edge = cursor.Edge;
			EdgeList2 path = (EdgeList2)edgeSegments.GetValue(edge);
			if (path.FirstEdge().Source != edge.Source)
			{
				throw new Exception("Path has wrong source !!");
			}
			if (path.LastEdge().Target != edge.Target)
			{
				throw new Exception("Path has wrong target !!");
			}
			Edge previous = null;
			IEdgeCursor segmentCursor = path.GetCursor2();
			while (segmentCursor.IsValid)
			{
				Edge segment = segmentCursor.Edge;
				if (segmentOriginals.GetValue(segment) != edge)
				{
					throw new Exception($"Wrong backlink in segmentsToEdge : {edge}");
				}
				if (previous != null && previous.Target != segment.Source)
				{
					throw new Exception($"Recovery info is no path :{edge}");
				}
				previous = segment;
				covered[segment.Index] = true;
				segmentCursor.Advance();
			}
			cursor.Advance();
		}
		// Every edge that is neither marked nor original must appear on some recorded path.
		IEdgeCursor edgeCursor = CurrentGraph.GetEdgeCursor();
		while (edgeCursor.IsValid)
		{
			Edge edge = edgeCursor.Edge;
			if (!IsEdgeMarked(edge) && !GetEdgeInfo(edge).IsOriginal() && !covered[edge.Index])
			{
				throw new Exception("Edge " + edge + " is contained in no path");
			}
			edgeCursor.Advance();
		}
	}

	/// <summary>
	/// Logs at level 0: with perSegment, one line per segment naming its original; otherwise one
	/// line per split edge with its whole path.
	/// </summary>
	public virtual void DumpRecoveryInfo(bool perSegment)
	{
		IEdgeCursor cursor = splitEdges.GetCursor2();
		Logger.WriteIfLevel(0, "Edge recovery info:");
		if (perSegment)
		{
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				IEdgeCursor segmentCursor = ((EdgeList2)edgeSegments.GetValue(edge)).GetCursor2();
				while (segmentCursor.IsValid)
				{
					Logger.WriteIfLevel(0, "    segment: " + segmentCursor.Edge + " org. Edge: " + (Edge)segmentOriginals.GetValue(segmentCursor.Edge));
					segmentCursor.Advance();
				}
				cursor.Advance();
			}
			return;
		}
		while (cursor.IsValid)
		{
			Edge edge = cursor.Edge;
			EdgeList2 path = (EdgeList2)edgeSegments.GetValue(edge);
			Logger.WriteIfLevel(0, "edge: " + edge + " segments: " + path);
			cursor.Advance();
		}
	}
}
