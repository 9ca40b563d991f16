/*
 * Builds a planar embedding of a graph with a DFS-based path walk, or reports that the walk cannot
 * place some fragment. Accepts and EmbedLenient first call InitializeNodes, which builds the DFS
 * tree. That tree carries the numbering, bundled parallel tree and back edges, low reaches, and
 * front and back ports. The walk then takes each unclosed front port, from the highest-ranked node
 * down, and splices the fragment's links into the ring of the edge where it reaches the root rank.
 * FinishEmbedding orients the link rings, pairs each edge with its counterpart in the
 * EdgeRecoverer, and rewrites the graph's edges in ring order before faces are computed.
 * ResetLists runs CrossLinks on the shared rings PendingLists, ResultList and RemovedLinks at the
 * start of each pass.
 */
namespace GraphLayout;

internal class PlanarEmbedder3 : IPredicateTest
{
	/// <summary>
	/// When set, edges it marks are skipped by the DFS and its counterpart edges are paired with
	/// each embedded edge; when null, no edge counts as marked and FindCounterpartEdge returns
	/// null.
	/// </summary>
	internal EdgeRecoverer InputEmbedding;

	internal GraphAlgorithms.Graph2 InputGraph;

	/// <summary>
	/// Indexed by vertex Index right after InitializeNodes creates it, and by DFS rank once
	/// BuildDfsTree replaces it with the visiting order.
	/// </summary>
	internal Vertex2[] Nodes;

	/// <summary>
	/// One ring per walk direction, 0 and 1; back ports met while walking a side wait here until
	/// the walk picks which side to embed.
	/// </summary>
	protected LinkRing[] PendingLists;

	/// <summary>
	/// Starts with the fragment's tree link and gathers the chosen side's ports; once the walk
	/// reaches the root rank, they take lastEdge as their source, are closed and are spliced in.
	/// </summary>
	protected LinkRing ResultList;

	/// <summary>
	/// Gathers every ring handed to DiscardLinks during a lenient pass; RemovedNodes reads the
	/// dropped edges from it.
	/// </summary>
	private LinkRing RemovedLinks;

	/// <summary>
	/// Decides both the root order and each vertex's neighbour order in BuildDfsTree, and therefore
	/// the DFS numbering and tree shape.
	/// </summary>
	internal GraphSolverBase Ordering;

	public PlanarEmbedder3()
		: this(new GraphOrdering())
	{
	}

	internal PlanarEmbedder3(GraphSolverBase ordering)
	{
		PendingLists = new LinkRing[2];
		ResultList = new LinkRing();
		RemovedLinks = new LinkRing();
		PendingLists[0] = new LinkRing();
		PendingLists[1] = new LinkRing();
		Ordering = ordering;
	}

	/// <summary>
	/// Lists one node per line, or a placeholder when InitializeNodes has not run yet.
	/// </summary>
	public override string ToString()
	{
		string text = string.Empty;
		if (Nodes != null)
		{
			for (int i = 0; i < Nodes.Length; i++)
			{
				text = text + Nodes[i].ToString() + "\n";
			}
		}
		else
		{
			text = "nodes not initialized yet";
		}
		return text;
	}

	/// <summary>
	/// Accepts and EmbedLenient call this before building nodes; TryEmbedFragment also runs
	/// CrossLinks on its own rings before each fragment.
	/// </summary>
	protected virtual void ResetLists()
	{
		for (int i = 0; i < 2; i++)
		{
			PendingLists[i].CrossLinks();
		}
		RemovedLinks.CrossLinks();
		ResultList.CrossLinks();
	}

	/// <summary>
	/// Node indices serve as array positions, so they must lie in 0..NodeCount-1. Self-loops that
	/// are not marked are moved onto their node as markers and silently removed while the ordering
	/// is initialized and the DFS tree is built. RestoreSelfLoops then re-adds them. Always returns
	/// true.
	/// </summary>
	internal virtual bool InitializeNodes()
	{
		Nodes = new Vertex2[InputGraph.NodeCount];
		GraphAlgorithms.INodeCursor cursor = InputGraph.GetNodeCursor();
		while (cursor.IsValid)
		{
			int index = cursor.Node.Index;
			// BuildDfsTree treats a rank of -1 as not yet visited.
			Nodes[index] = new Vertex2(cursor.Node, -1, null);
			for (GraphAlgorithms.IEdgeCursor edges = cursor.Node.EnumerateInEdgeList(); edges.IsValid; edges.Advance())
			{
				// Reference equality of the two endpoints detects a self-loop.
				if ((object)edges.Edge.Target == (object)edges.Edge.Source && !IsMarkedEdge(edges.Edge))
				{
					Nodes[index].AddMarker(edges.Edge);
					InputGraph.RemoveEdgeSilently(edges.Edge);
				}
			}
			cursor.Advance();
		}
		Ordering.Initialize(InputGraph);
		BuildDfsTree(Ordering);
		RestoreSelfLoops();
		return true;
	}

	/// <summary>
	/// Nodes whose marker list is null had no self-loops and are skipped.
	/// </summary>
	private void RestoreSelfLoops()
	{
		for (int i = 0; i < Nodes.Length; i++)
		{
			if (Nodes[i].GetMarkers() != null)
			{
				Collections.IObjectIterator iterator = Nodes[i].GetMarkers().GetIterator();
				while (iterator.HasNext)
				{
					InputGraph.AddEdgeSilently((GraphAlgorithms.Edge)iterator.Next());
				}
			}
		}
	}

	/// <summary>
	/// Reuses the existing twin of the edge in InputEmbedding, or creates a reverse edge there when
	/// none exists; without an embedding the result is null.
	/// </summary>
	private GraphAlgorithms.Edge FindCounterpartEdge(GraphAlgorithms.Edge edge)
	{
		if (InputEmbedding != null)
		{
			GraphAlgorithms.Edge result = InputEmbedding.GetTwin(edge);
			if (result != null)
			{
				return result;
			}
			return InputEmbedding.AddReverseEdge(edge);
		}
		return null;
	}

	/// <summary>
	/// The mark is looked up on InputEmbedding.GetOriginalEdge(edge), not on the edge itself.
	/// </summary>
	private bool IsMarkedEdge(GraphAlgorithms.Edge edge)
	{
		if (InputEmbedding == null)
		{
			return false;
		}
		return InputEmbedding.IsEdgeMarked(InputEmbedding.GetOriginalEdge(edge));
	}

	/// <summary>
	/// Runs an iterative DFS, then the port bookkeeping the walk needs. After numbering, back edges
	/// become back ports sorted by ancestor rank, and low reaches are propagated upward. Tree edges
	/// are then bucketed by low reach. A second traversal turns each back port into a front port of
	/// the vertex at its From end. Always returns true.
	/// </summary>
	private bool BuildDfsTree(GraphSolverBase ordering)
	{
		// stack holds (parent, child) pairs pushed in that order, and edgeStack holds the edge
		// that led to each pair, so the three pops below stay in step.
		ObjectList stack = new ObjectList();
		ObjectList edgeStack = new ObjectList();
		Vertex2[] ordered = new Vertex2[Nodes.Length];
		int count = 0;
		CircularLinkedList[] backLinks = new CircularLinkedList[Nodes.Length];
		for (int i = 0; i < backLinks.Length; i++)
		{
			backLinks[i] = new CircularLinkedList();
		}
		Collections.IObjectIterator nodes = ordering.CreateSolution();
		while (nodes.HasNext)
		{
			GraphAlgorithms.Vertex vertex = (GraphAlgorithms.Vertex)nodes.Next();
			if (Nodes[vertex.Index].Rank() != -1)
			{
				continue;
			}
			// A null parent and a null edge mark a DFS root.
			stack.Add(null);
			stack.Add(Nodes[vertex.Index]);
			edgeStack.Add(null);
			while (!stack.Empty)
			{
				Vertex2 current = (Vertex2)stack.Remove(stack.Count - 1);
				Vertex2 parent = (Vertex2)stack.Remove(stack.Count - 1);
				GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)edgeStack.Remove(edgeStack.Count - 1);
				// On first visit the node takes the next DFS number; a non-root also gets a tree
				// edge and a link carrying the graph edge that reached it.
				if (current.Rank() == -1)
				{
					if (parent != null)
					{
						PlanarEdge treeEdge = new PlanarEdge(parent, current);
						PlanarLink link = new PlanarLink(treeEdge, current, edge);
						treeEdge.Connect(link);
						current.Connect(link);
						current.ResetIndex(count, link);
						link.Close();
					}
					else
					{
						current.ResetIndex(count, null);
					}
					ordered[count] = current;
					count++;
					Collections.IObjectIterator edges = ordering.CreateSolverFor(current.GetRegion());
					while (edges.HasNext)
					{
						GraphAlgorithms.Edge next = (GraphAlgorithms.Edge)edges.Next();
						// Marked edges, self-loops and edges back to the node's own parent are not
						// pushed. Parallel copies of a tree edge therefore arrive only from the
						// parent's side, where the branch below adds them to the child's port.
						if (!IsMarkedEdge(next) && (object)next.Source != (object)next.Target)
						{
							Vertex2 neighbor = Nodes[next.GetOpposite(current.GetRegion()).Index];
							if ((object)neighbor != (object)parent)
							{
								stack.Add(current);
								stack.Add(neighbor);
								edgeStack.Add(next);
							}
						}
					}
				}
				else if (parent != null && parent.Rank() < current.Rank())
				{
					// An already visited node is handled only when popped with the lower-ranked
					// endpoint as parent, so each non-tree edge is kept once. Example: if the
					// parent has rank 1 and the child (rank 4) records parent index 1, the edge
					// joins the tree link. If the parent instead has rank 0, it becomes a back
					// link and UpdateMinReach(0) runs on the child.
					if (parent.Rank() == current.GetParentIndex())
					{
						current.GetPort().AddEdge(edge);
					}
					else
					{
						current.UpdateMinReach(parent.Rank());
						PlanarLink backLink = new PlanarLink(parent, current, edge);
						// Back links are grouped by the ancestor's rank so the next pass can take
						// them in ascending ancestor order.
						backLinks[parent.Rank()].Add(backLink);
					}
				}
			}
		}
		// From here on Nodes is indexed by DFS rank.
		Nodes = ordered;
		// Ascending ancestor rank keeps each node's back ports sorted, so parallel back edges to
		// one ancestor are adjacent and the PeekBackPort check merges them. Example: two edges
		// from node 5 to ancestor 2 and one to ancestor 0 give node 5 two back ports, ordered 0
		// then 2, the second carrying both edges.
		for (int u = 0; u < backLinks.Length; u++)
		{
			while (!backLinks[u].Empty)
			{
				PlanarLink backLink = (PlanarLink)backLinks[u].RemoveFirst();
				Vertex2 lower = backLink.To().Kind();
				Vertex2 upper = backLink.From().Kind();
				PlanarLink last = lower.PeekBackPort();
				if (last != null && (object)last.From() == (object)upper)
				{
					last.AddEdge(backLink.TakeEdge());
				}
				else
				{
					lower.AddBackPort(backLink);
				}
			}
		}
		// Descending rank means every node has received its descendants' low reaches before it
		// passes its own to the vertex at its port's From().Kind().
		for (int j = Nodes.Length - 1; j >= 0; j--)
		{
			Vertex2 node = Nodes[j];
			if (node.GetPort() != null)
			{
				node.GetPort().From().Kind()
					.UpdateLowReach(node.GetLowReach());
			}
		}
		// Counting sort by low reach, which is a rank, so Nodes.Length buckets cover every value;
		// filling from the highest rank lists each bucket's tree edges by descending target rank.
		CircularLinkedList[] buckets = new CircularLinkedList[Nodes.Length];
		for (int k = Nodes.Length - 1; k >= 0; k--)
		{
			Vertex2 node = Nodes[k];
			int lowReach = node.GetLowReach();
			if (buckets[lowReach] == null)
			{
				buckets[lowReach] = new CircularLinkedList();
			}
			if (node.GetPort() != null)
			{
				buckets[lowReach].AddLast((PlanarEdge)node.GetPort().From());
			}
		}
		for (int l = 0; l < buckets.Length; l++)
		{
			if (buckets[l] == null)
			{
				continue;
			}
			Collections.IObjectIterator iterator = buckets[l].GetIterator();
			while (iterator.HasNext)
			{
				PlanarEdge treeEdge = (PlanarEdge)iterator.Next();
				// A tree edge whose target's low reach equals neither the target's rank nor the
				// edge's own rank gets a node from its Kind(); otherwise it is queued as a pending
				// edge of its Kind().
				if (treeEdge.GetTargetVertex().GetLowReach() != treeEdge.GetTargetVertex().Rank() && treeEdge.GetTargetVertex().GetLowReach() != treeEdge.Rank())
				{
					treeEdge.SetNode(treeEdge.Kind().GetEdgeNode(treeEdge));
				}
				else
				{
					treeEdge.SetNode(null);
					treeEdge.Kind().AddPendingEdge(treeEdge);
				}
			}
		}
		// Nodes without a port are taken as roots. Descending through tree edges and pending edges
		// registers each back port at its From end, so this visit order fixes the order of front
		// ports.
		for (int m = 0; m < Nodes.Length; m++)
		{
			if (Nodes[m].GetPort() != null)
			{
				continue;
			}
			stack.Add(Nodes[m]);
			while (!stack.Empty)
			{
				Vertex2 node = (Vertex2)stack.Remove(stack.Count - 1);
				Collections.IObjectIterator backPorts = node.GetBackPorts().GetIterator();
				while (backPorts.HasNext)
				{
					PlanarLink backPort = (PlanarLink)backPorts.Next();
					backPort.From().Kind().AddFrontPort(backPort);
				}
				Collections.IObjectIterator children = node.GetEdgeList().GetIterator();
				while (children.HasNext)
				{
					stack.Add(((PlanarEdge)children.Next()).GetTargetVertex());
				}
				if (node.GetPendingEdges() != null)
				{
					Collections.IObjectIterator pending = node.GetPendingEdges().GetIterator();
					while (pending.HasNext)
					{
						stack.Add(((PlanarEdge)pending.Next()).GetTargetVertex());
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Only a saturated target gets a link, new or reused, from CreateLink; otherwise the target's
	/// first link is returned and nothing is connected.
	/// </summary>
	protected static PlanarLink JoinLinks(PlanarVertex from, PlanarVertex to, int fromSide, int toSide, int weight)
	{
		if (to.IsSaturated())
		{
			return CreateLink(from, to, fromSide, toSide, weight);
		}
		return to.FirstLink();
	}

	/// <summary>
	/// If both endpoints already share the link on the given sides, that link is returned and no
	/// duplicate is made. A new port runs from the lower-ranked endpoint to the higher one, with to
	/// first on equal ranks. It is attached with Disconnect on side 0 and Connect on side 1.
	/// </summary>
	protected internal static PlanarLink CreateLink(PlanarVertex from, PlanarVertex to, int fromSide, int toSide, int weight)
	{
		if ((object)from.GetLink(fromSide) != (object)to.GetLink(toSide))
		{
			PlanarLink link = ((from.Rank() >= to.Rank()) ? new NumberedPort(to, from, 1) : new NumberedPort(from, to, 1));
			if (fromSide == 0)
			{
				from.Disconnect(link);
			}
			else
			{
				from.Connect(link);
			}
			if (toSide == 0)
			{
				to.Disconnect(link);
			}
			else
			{
				to.Connect(link);
			}
			return link;
		}
		return from.GetLink(fromSide);
	}

	/// <summary>
	/// Moves the last edge of the node's edge list onto the given side, connected from the opposite
	/// side, for as long as HasTrailingEdge(rank) holds.
	/// </summary>
	protected virtual void RotateNode(Vertex2 node, int side, int rank)
	{
		while (node.HasTrailingEdge(rank))
		{
			node.ConnectEdge(node.GetEdgeList().PeekLast(), side ^ 1, side);
		}
	}

	/// <summary>
	/// Walks from child toward the root rank, one edge per outer iteration. For each side of
	/// current it follows links until it meets either a PlanarEdge, which ends the side as
	/// lastEdge, or a node reaching the root rank, which blocks the side. Along the way, back ports
	/// of nodes with exactly the root rank are queued in PendingLists. If both sides end blocked,
	/// the loop exits and false is returned. Otherwise the open side is chosen and the previous
	/// edge or tree link is merged onto it. The walk then finishes at an edge of that rank or
	/// continues from lastEdge.Kind().
	/// </summary>
	protected virtual bool TryEmbedFragment(Vertex2 root, Vertex2 child, PlanarLink treeLink)
	{
		int rank = root.Rank();
		bool embedded = false;
		int blockedSides = 0;
		bool[] blocked = new bool[2];
		Vertex2 current = child;
		PlanarEdge previousEdge = null;
		int previousSide = 0;
		PlanarVertex anchor = current;
		int anchorSide = 0;
		PendingLists[0].CrossLinks();
		PendingLists[1].CrossLinks();
		ResultList.CrossLinks();
		ResultList.AppendElement(treeLink);
		int side = 0;
		bool reachedRoot = false;
		bool attached = false;
		while (!embedded)
		{
			if (blockedSides >= 2)
			{
				break;
			}
			// Once the root rank is reached, directly or through an attached node, it stays
			// reached for the rest of this fragment.
			reachedRoot = reachedRoot || attached || current.HasReachTo(rank);
			// An unsaturated current node has side 0 blocked from the start, so only side 1 is
			// walked.
			blocked[0] = !current.IsSaturated();
			blocked[1] = false;
			PlanarVertex walker = null;
			PlanarLink link = null;
			PlanarEdge lastEdge = null;
			int lastSide = 0;
			if (!reachedRoot && current.HasTrailingEdge(rank))
			{
				RotateNode(current, 1, rank);
			}
			for (int dir = 0; dir < 2; dir++)
			{
				if (blocked[dir])
				{
					continue;
				}
				anchor = current;
				anchorSide = dir;
				// On later steps, while the root is not yet reached, side 1 starts at current
				// itself with its opposite-side link instead of stepping across a link.
				if (dir == 1 && !reachedRoot && previousEdge != null)
				{
					walker = current;
					side = dir;
					link = current.GetLink(dir ^ 1);
				}
				else
				{
					link = current.GetLink(dir);
					walker = link.OtherEnd(current);
				}
				bool stop = false;
				while (!stop && !blocked[dir])
				{
					if (walker is PlanarEdge)
					{
						PlanarEdge edgeVertex = (PlanarEdge)walker;
						stop = true;
						// With the root reached, meeting an edge on side 1 joins current's side 0
						// to the edge found on side 0 and closes side 0.
						if (reachedRoot)
						{
							if (dir == 1 && !blocked[0])
							{
								JoinLinks(current, lastEdge, 0, lastSide, 1);
								blocked[0] = true;
							}
						}
						else if (dir == 1)
						{
							blocked[0] = true;
						}
						else
						{
							// Before the root is reached, the anchor (current, or the last node
							// that gave up a back port) is linked to the edge found on side 0.
							link = JoinLinks(anchor, edgeVertex, anchorSide, edgeVertex.SideOf(link, dir ^ 1), 1);
						}
						lastEdge = edgeVertex;
						lastSide = edgeVertex.SideOf(link, dir ^ 1);
					}
					else if (walker is Vertex2)
					{
						Vertex2 node = (Vertex2)walker;
						// A node reaching the root rank ends this side: it is joined to the anchor
						// and counts toward blockedSides.
						if (node.HasReachTo(rank))
						{
							blockedSides++;
							blocked[dir] = true;
							JoinLinks(anchor, walker, anchorSide, node.SideOf(link, 1 ^ side), 1);
							attached = true;
							stop = !blocked[0];
							continue;
						}
						// At a node of exactly the root rank, the side is flipped relative to the
						// incoming link and trailing edges are rotated out. One back port then
						// becomes the new anchor and is queued for this direction; once the root
						// is reached this also blocks the other side.
						if (node.HasExactIndex(rank))
						{
							side = node.SideOf(link, side ^ 1) ^ 1;
							if (node.HasTrailingEdge(rank))
							{
								RotateNode(node, side, rank);
							}
							if (!node.GetBackPorts().Empty)
							{
								PlanarLink backPort = node.PopBackPort();
								anchorSide = side;
								anchor = node;
								if (anchorSide == 1)
								{
									node.Disconnect(backPort);
								}
								else
								{
									node.Connect(backPort);
								}
								link = backPort;
								PendingLists[dir].AppendElement(backPort);
								if (reachedRoot)
								{
									if (dir == 1 && !blocked[0])
									{
										JoinLinks(current, lastEdge, 0, lastSide, 1);
									}
									if (!blocked[dir ^ 1])
									{
										blockedSides++;
									}
									blocked[dir ^ 1] = true;
								}
							}
						}
						// AttachLink supplies the link used to step on to the next walker.
						link = walker.AttachLink(link);
						walker = link.OtherEnd(walker);
					}
				}
			}
			if (blockedSides >= 2)
			{
				continue;
			}
			// Side 0 is chosen unless it is blocked; for example blocked = {true, false} gives 1.
			int chosen = (blocked[0] ? 1 : 0);
			if (previousEdge != null)
			{
				// When previousSide equals the chosen side, previousEdge is reversed before its
				// ring is prepended (side 0) or appended (side 1) to current's links.
				if (previousSide == chosen)
				{
					previousEdge.Reverse();
				}
				if (chosen == 0)
				{
					current.Links().PrependRing(previousEdge.Links());
				}
				else
				{
					current.Links().AppendRing(previousEdge.Links());
				}
			}
			else
			{
				// On the first step the tree link goes onto the chosen side, and one back port of
				// child is popped.
				if (chosen == 0)
				{
					current.Disconnect(treeLink);
				}
				else
				{
					current.Connect(treeLink);
				}
				current.PopBackPort();
			}
			// The chosen side's ports follow the tree link; before the root is reached, the other
			// side's ports are kept too, reversed and placed in front.
			ResultList.AppendRing(PendingLists[chosen]);
			if (!reachedRoot)
			{
				ResultList.PrependReversedRing(PendingLists[chosen ^ 1]);
			}
			// An edge at the root rank completes the fragment: each collected link takes lastEdge
			// as its source and is closed, then the ring is spliced into lastEdge's links, at the
			// front for side 0 or reversed at the back for side 1.
			if (lastEdge.Rank() == rank)
			{
				embedded = true;
				Collections.IObjectIterator iterator = ResultList.GetIterator();
				while (iterator.HasNext)
				{
					PlanarLink pending = (PlanarLink)iterator.Next();
					pending.From(lastEdge);
					pending.Close();
				}
				if (lastSide == 0)
				{
					lastEdge.Links().PrependRing(ResultList);
				}
				else
				{
					lastEdge.Links().AppendReversedRing(ResultList);
				}
				ResultList.CrossLinks();
			}
			else
			{
				// Otherwise the edge is marked done and the walk continues from its Kind() with
				// the blocked count back at zero.
				lastEdge.MarkDone();
				previousEdge = lastEdge;
				previousSide = lastSide;
				current = lastEdge.Kind();
				blockedSides = 0;
			}
			PendingLists[0].CrossLinks();
			PendingLists[1].CrossLinks();
		}
		return embedded;
	}

	/// <summary>
	/// Detaches each link from its To end unless that end is child, closes it, and moves the whole
	/// ring into RemovedLinks.
	/// </summary>
	private void DiscardLinks(LinkRing links, Vertex2 child)
	{
		Collections.IObjectIterator iterator = links.GetIterator();
		while (iterator.HasNext)
		{
			PlanarLink link = (PlanarLink)iterator.Next();
			if ((object)link.To() != (object)child)
			{
				link.To().Detach(link);
			}
			link.Close();
		}
		RemovedLinks.AppendRing(links);
	}

	/// <summary>
	/// Follows the same walk as TryEmbedFragment, but on conflicts it drops links instead of
	/// failing at once. If a node reaching the root rank is met after the root was reached, that
	/// side's pending ports are discarded and current is joined to the node directly. If both sides
	/// end blocked, all gathered links are discarded. The tree link's side is applied only when the
	/// fragment completes, and previous edges are joined with ConnectEdge.
	/// </summary>
	private bool TryEmbedFragmentLenient(Vertex2 root, Vertex2 child, PlanarLink treeLink)
	{
		int rank = root.Rank();
		bool embedded = false;
		int blockedSides = 0;
		bool[] blocked = new bool[2];
		int firstSide = -1;
		Vertex2 current = child;
		PlanarEdge previousEdge = null;
		int previousSide = 0;
		PlanarVertex anchor = current;
		int anchorSide = 0;
		PendingLists[0].CrossLinks();
		PendingLists[1].CrossLinks();
		ResultList.CrossLinks();
		ResultList.AppendElement(treeLink);
		int side = 0;
		bool reachedRoot = false;
		bool attached = false;
		// One back port of child is popped before the walk starts, whereas TryEmbedFragment pops
		// it after choosing the first side.
		current.PopBackPort();
		while (!embedded)
		{
			if (blockedSides >= 2)
			{
				break;
			}
			reachedRoot = reachedRoot || attached || current.HasReachTo(rank);
			blocked[0] = !current.IsSaturated();
			blocked[1] = false;
			PlanarVertex walker = null;
			PlanarLink link = null;
			PlanarEdge lastEdge = null;
			int lastSide = 0;
			if (!reachedRoot && current.HasTrailingEdge(rank))
			{
				RotateNode(current, 1, rank);
			}
			for (int dir = 0; dir < 2; dir++)
			{
				if (blocked[dir])
				{
					continue;
				}
				anchor = current;
				anchorSide = dir;
				if (dir == 1 && !reachedRoot && previousEdge != null)
				{
					walker = current;
					side = dir;
					link = current.GetLink(dir ^ 1);
				}
				else
				{
					link = current.GetLink(dir);
					walker = link.OtherEnd(current);
				}
				bool stop = false;
				while (!stop && !blocked[dir])
				{
					if (walker is PlanarEdge)
					{
						PlanarEdge edgeVertex = (PlanarEdge)walker;
						stop = true;
						if (reachedRoot)
						{
							if (dir == 1 && !blocked[0])
							{
								JoinLinks(current, lastEdge, 0, lastSide, 1);
								blocked[0] = true;
							}
						}
						else if (dir == 1)
						{
							blocked[0] = true;
						}
						else
						{
							link = JoinLinks(anchor, edgeVertex, anchorSide, edgeVertex.SideOf(link, dir ^ 1), 1);
						}
						lastEdge = edgeVertex;
						lastSide = edgeVertex.SideOf(link, dir ^ 1);
					}
					else if (walker is Vertex2)
					{
						Vertex2 node = (Vertex2)walker;
						if (node.HasReachTo(rank))
						{
							blockedSides++;
							blocked[dir] = true;
							if (!reachedRoot)
							{
								JoinLinks(anchor, walker, anchorSide, node.SideOf(link, 1 ^ side), 1);
							}
							else
							{
								DiscardLinks(PendingLists[dir], child);
								// If side 0 is discarded while side 1 was already blocked, side 1
								// is reopened and the count lowered, so the walk can still choose
								// it.
								if (dir == 0 && blocked[1])
								{
									blocked[1] = false;
									blockedSides--;
								}
								JoinLinks(current, walker, dir, node.SideOf(link, 1 ^ side), 1);
							}
							attached = true;
							stop = !blocked[0];
							continue;
						}
						if (node.HasExactIndex(rank))
						{
							side = node.SideOf(link, side ^ 1) ^ 1;
							if (node.HasTrailingEdge(rank))
							{
								RotateNode(node, side, rank);
							}
							if (!node.GetBackPorts().Empty)
							{
								PlanarLink backPort = node.PopBackPort();
								anchorSide = side;
								anchor = node;
								if (anchorSide == 1)
								{
									node.Disconnect(backPort);
								}
								else
								{
									node.Connect(backPort);
								}
								link = backPort;
								PendingLists[dir].AppendElement(backPort);
								if (reachedRoot)
								{
									if (dir == 1 && !blocked[0])
									{
										JoinLinks(current, lastEdge, 0, lastSide, 1);
									}
									if (!blocked[dir ^ 1])
									{
										blockedSides++;
									}
									blocked[dir ^ 1] = true;
								}
							}
						}
						link = walker.AttachLink(link);
						walker = link.OtherEnd(walker);
					}
				}
			}
			if (blockedSides < 2)
			{
				int chosen = (blocked[0] ? 1 : 0);
				if (previousEdge != null)
				{
					previousEdge.ClearDone();
					current.ConnectEdge(previousEdge, previousSide, chosen);
				}
				else
				{
					// Kept so the tree link can be attached to child on this side once the
					// fragment completes.
					firstSide = chosen;
				}
				ResultList.AppendRing(PendingLists[chosen]);
				if (!reachedRoot)
				{
					ResultList.PrependReversedRing(PendingLists[chosen ^ 1]);
				}
				if (lastEdge.Rank() == rank)
				{
					embedded = true;
					if (firstSide == 0)
					{
						child.Disconnect(treeLink);
					}
					else
					{
						child.Connect(treeLink);
					}
					Collections.IObjectIterator iterator = ResultList.GetIterator();
					while (iterator.HasNext)
					{
						PlanarLink pending = (PlanarLink)iterator.Next();
						pending.From(lastEdge);
						pending.Close();
					}
					if (lastSide == 0)
					{
						lastEdge.Links().PrependRing(ResultList);
					}
					else
					{
						lastEdge.Links().AppendReversedRing(ResultList);
					}
					ResultList.CrossLinks();
				}
				else
				{
					previousEdge = lastEdge;
					previousSide = lastSide;
					current = lastEdge.Kind();
					if (!previousEdge.ReachesBelow(rank))
					{
						lastEdge.MarkDone();
					}
					blockedSides = 0;
				}
				PendingLists[0].CrossLinks();
				PendingLists[1].CrossLinks();
			}
			else
			{
				// Both sides blocked: every link gathered for this fragment goes to RemovedLinks,
				// a previous edge that does not reach below rank is requeued on current, and the
				// loop then exits with false.
				DiscardLinks(PendingLists[0], child);
				DiscardLinks(PendingLists[1], child);
				DiscardLinks(ResultList, child);
				if (previousEdge != null && !previousEdge.ReachesBelow(rank))
				{
					current.AddPendingEdge(previousEdge);
				}
			}
		}
		return embedded;
	}

	protected virtual void ResetNodeStates()
	{
		for (int i = 0; i < Nodes.Length; i++)
		{
			Nodes[i].FlushPendingEdges();
		}
	}

	/// <summary>
	/// Gives every node a sign by walking tree links. A node not reached from an earlier one starts
	/// at +1, and a child reached through its own port takes its parent's sign times
	/// link.Direction(). Nodes with a negative sign have their link-ring ends swapped. Example: a
	/// node with sign -1 whose tree link has Direction -1 gives its child +1, so flips compose down
	/// the tree. Zero in the array marks an unvisited rank.
	/// </summary>
	private void OrientLinks()
	{
		ObjectList stack = new ObjectList();
		int[] orientation = new int[Nodes.Length];
		for (int i = 0; i < Nodes.Length; i++)
		{
			if (orientation[Nodes[i].Rank()] != 0)
			{
				continue;
			}
			orientation[Nodes[i].Rank()] = 1;
			stack.Add(Nodes[i]);
			while (!stack.Empty)
			{
				Vertex2 node = (Vertex2)stack.Remove(stack.Count - 1);
				int sign = orientation[node.Rank()];
				if (sign < 0)
				{
					node.Links().SwapEnds();
				}
				Collections.IObjectIterator iterator = node.Links().GetIterator();
				while (iterator.HasNext)
				{
					PlanarLink link = (PlanarLink)iterator.Next();
					if (link.Edges() != null && link.IsClosed())
					{
						Vertex2 childNode = link.OtherEnd(node).Kind();
						if ((object)childNode.GetPort() == (object)link)
						{
							stack.Add(childNode);
							orientation[childNode.Rank()] = sign * link.Direction();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Rewrites the graph's edge set from the embedding. Every edge is removed first. Each node
	/// then re-adds, in link-ring order, the edges of its closed links whose source is that node,
	/// so it adds only its outgoing edges, followed by its self-loop markers.
	/// </summary>
	private void RestoreGraphEdges()
	{
		for (GraphAlgorithms.IEdgeCursor cursor = InputGraph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
		{
			InputGraph.RemoveEdgeSilently(cursor.Edge);
		}
		for (int i = 0; i < Nodes.Length; i++)
		{
			Vertex2 node = Nodes[i];
			Collections.IObjectIterator links = node.Links().GetIterator();
			while (links.HasNext)
			{
				PlanarLink link = (PlanarLink)links.Next();
				if (link.Edges() == null || !link.IsClosed())
				{
					continue;
				}
				Collections.IObjectIterator edges = link.Edges().GetIterator();
				while (edges.HasNext)
				{
					GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)edges.Next();
					if ((object)edge.Source == (object)node.GetRegion())
					{
						InputGraph.AddEdgeSilently(edge);
					}
				}
			}
			if (node.GetMarkers() == null)
			{
				continue;
			}
			Collections.IObjectIterator markers = node.GetMarkers().GetIterator();
			while (markers.HasNext)
			{
				InputGraph.AddEdgeSilently((GraphAlgorithms.Edge)markers.Next());
			}
		}
	}

	/// <summary>
	/// Each link is handled from the end whose index i is below the other end's rank. Closed links
	/// gain the counterparts of their edges, gathered with AddFirst and so in reverse order; edges
	/// of links that never closed are removed from the graph. Self-loop markers become pairs, so
	/// [a, b] turns into [a, counterpart(a), b, counterpart(b)].
	/// </summary>
	private void MapToEmbeddingEdges()
	{
		CircularLinkedList counterparts = new CircularLinkedList();
		for (int i = 0; i < Nodes.Length; i++)
		{
			Collections.IObjectIterator links = Nodes[i].Links().GetIterator();
			while (links.HasNext)
			{
				PlanarLink link = (PlanarLink)links.Next();
				if (link.Edges() == null || link.OtherEnd(Nodes[i]).Rank() <= i)
				{
					continue;
				}
				if (link.IsClosed())
				{
					counterparts.Clear();
					Collections.IObjectIterator edges = link.Edges().GetIterator();
					while (edges.HasNext)
					{
						counterparts.AddFirst(FindCounterpartEdge((GraphAlgorithms.Edge)edges.Next()));
					}
					link.Edges().AddAll(counterparts);
					continue;
				}
				Collections.IObjectIterator removed = link.Edges().GetIterator();
				while (removed.HasNext)
				{
					InputGraph.RemoveEdgeSilently((GraphAlgorithms.Edge)removed.Next());
				}
			}
			if (Nodes[i].GetMarkers() != null)
			{
				CircularLinkedList markers = new CircularLinkedList();
				Collections.IObjectIterator iterator = Nodes[i].GetMarkers().GetIterator();
				while (iterator.HasNext)
				{
					GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)iterator.Next();
					markers.AddLast(edge);
					markers.AddLast(FindCounterpartEdge(edge));
				}
				Nodes[i].SetMarkers(markers);
			}
		}
	}

	/// <summary>
	/// A null embedding returns false without touching any state.
	/// </summary>
	private bool AcceptsEmbedding(EdgeRecoverer embedding)
	{
		if (embedding == null)
		{
			return false;
		}
		InputEmbedding = embedding;
		return Accepts(embedding.Graph());
	}

	/// <summary>
	/// Stops with false at the first fragment that cannot be embedded; the partly built state is
	/// left as it is.
	/// </summary>
	public virtual bool Accepts(GraphAlgorithms.Graph2 graph)
	{
		InputGraph = graph;
		ResetLists();
		InitializeNodes();
		// Descending rank embeds fragments hanging off deeper nodes before those of their
		// ancestors, and front ports already closed are skipped.
		for (int i = Nodes.Length - 1; i >= 0; i--)
		{
			Collections.IObjectIterator iterator = Nodes[i].GetFrontPorts().GetIterator();
			while (iterator.HasNext)
			{
				PlanarLink link = (PlanarLink)iterator.Next();
				if (!link.IsClosed() && !TryEmbedFragment(Nodes[i], link.OtherEnd(Nodes[i]).Kind(), link))
				{
					return false;
				}
			}
		}
		return true;
	}

	private bool AcceptsEmbeddingLenient(EdgeRecoverer embedding)
	{
		if (embedding == null)
		{
			return false;
		}
		InputEmbedding = embedding;
		return EmbedLenient(embedding.Graph());
	}

	/// <summary>
	/// Unlike Accepts, this keeps going after a failed fragment and only reports at the end whether
	/// any failed; the dropped links stay in RemovedLinks.
	/// </summary>
	private bool EmbedLenient(GraphAlgorithms.Graph2 graph)
	{
		InputGraph = graph;
		ResetLists();
		InitializeNodes();
		bool result = true;
		for (int i = Nodes.Length - 1; i >= 0; i--)
		{
			Collections.IObjectIterator iterator = Nodes[i].GetFrontPorts().GetIterator();
			while (iterator.HasNext)
			{
				PlanarLink link = (PlanarLink)iterator.Next();
				if (!link.IsClosed() && !TryEmbedFragmentLenient(Nodes[i], link.OtherEnd(Nodes[i]).Kind(), link))
				{
					result = false;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// MapToEmbeddingEdges must precede RestoreGraphEdges, because the rewrite reads the link edge
	/// lists and markers that the mapping extends with counterparts.
	/// </summary>
	private void FinishEmbedding()
	{
		OrientLinks();
		ResetNodeStates();
		MapToEmbeddingEdges();
		RestoreGraphEdges();
	}

	/// <summary>
	/// Returns false without finishing when the strict pass fails. On success the faces are
	/// computed and the face with the largest cursor Size becomes the outer face, with ties keeping
	/// the first found. A graph with no faces returns true with no outer face set, and an invalid
	/// embedding throws.
	/// </summary>
	public virtual bool AcceptsNode(EdgeRecoverer embedding)
	{
		if (AcceptsEmbedding(embedding))
		{
			FinishEmbedding();
			embedding.FindFaces();
			IDescriptor faces = embedding.EnumerateFaces();
			if (!faces.IsValid)
			{
				return true;
			}
			Face outerFace = null;
			int largest = 0;
			IDescriptor candidates = embedding.EnumerateFaces();
			while (candidates.IsValid)
			{
				int size = candidates.GetEntry().GetCursor().Size;
				if (size > largest)
				{
					largest = size;
					outerFace = candidates.GetEntry();
				}
				candidates.Advance();
			}
			embedding.SetOuterFace(outerFace);
			if (embedding.IsEmbeddingValid())
			{
				return true;
			}
			throw new System.Exception("Constructed planar embedding was corrupt!");
		}
		return false;
	}

	/// <summary>
	/// Gathers the edges of every link discarded by the lenient pass since the last ResetLists.
	/// </summary>
	public virtual GraphAlgorithms.EdgeList2 RemovedNodes()
	{
		GraphAlgorithms.EdgeList2 removed = new GraphAlgorithms.EdgeList2();
		Collections.IObjectIterator iterator = RemovedLinks.GetIterator();
		while (iterator.HasNext)
		{
			removed.AddAll(((PlanarLink)iterator.Next()).Edges());
		}
		return removed;
	}

	/// <summary>
	/// Finishes the embedding even when some fragments failed and takes the first enumerated face
	/// as outer; the result says whether every fragment embedded, and RemovedNodes lists the
	/// dropped edges.
	/// </summary>
	public virtual bool ApplyEmbedding(EdgeRecoverer embedding)
	{
		bool result = AcceptsEmbeddingLenient(embedding);
		FinishEmbedding();
		embedding.FindFaces();
		Face outerFace = embedding.EnumerateFaces().GetEntry();
		embedding.SetOuterFace(outerFace);
		return result;
	}

	/// <summary>
	/// Rebuilds the nodes and the DFS for a new graph without resetting the shared rings.
	/// </summary>
	internal virtual void ResetGraph(GraphAlgorithms.Graph2 graph)
	{
		InputGraph = graph;
		InitializeNodes();
	}
}
