/*
 * Builds and solves a min-cost flow network that turns the faces, nodes and bend paths of a planar
 * orthogonal representation into an angle and a bend string for each edge. BuildFlowNetwork adds a
 * source and a sink, supply or demand arcs for reflex nodes, other nodes and faces, arcs between
 * neighbouring faces, and left/right bend nodes at each node that is neither convex nor reflex,
 * linked in mirrored rings. It records the network arcs made for each graph edge in shared edge
 * maps. SolveFlowNetwork runs the solver with those maps, reads the flow back into edge labels and
 * angles, then moves bends of selected edges at reflex nodes onto the neighbouring edge. Exit
 * prepares the per-node reference map and picks the edge map that ApplyFlow fills.
 */
using System;
using System.Text;
using Algorithms;
using GraphAlgorithms;

namespace GraphLayout;

internal class KandinskyBendAssigner : OrthogonalFlowRouter {
	protected const int Unset = -1;

	protected const int Neutral = 0;

	protected const int Positive = 1;

	protected const int Double = 2;

	protected const int Triple = 3;

	protected const int NoBend = 0;

	protected const int SingleBend = 1;

	protected const int DoubleBend = 2;

	protected static readonly int? DefaultWeight = 2;

	/// <summary>
	/// Per node, a list of BendPath objects; it is read without a null check for reflex nodes and
	/// for the targets of selected edges, so it must be set before building whenever either occurs.
	/// </summary>
	protected IMutableStore nodeBendPaths;

	/// <summary>
	/// Gives the cost of the face-to-face arc and of both bend arcs for each graph edge; the
	/// constructor installs a provider that returns 1 for every edge.
	/// </summary>
	protected ITypedAccessor costProvider;

	protected bool BendsDisabled;

	/// <summary>
	/// Maps a selected edge whose target is reflex to the extra arc that can carry its bend from
	/// the reflex node's port; filled and reweighted in BuildFlowNetwork, read back in
	/// SolveFlowNetwork.
	/// </summary>
	private IMutablePropertyStore clusterBendEdges;

	/// <summary>
	/// Per reflex node, the first edge of its direction-0 bend path; SolveFlowNetwork adds cluster
	/// flow to that edge's angle.
	/// </summary>
	private IMutableStore clusterReferenceEdges;

	/// <summary>
	/// When set, Exit applies the flow into this map and skips the ComputeShapes step.
	/// </summary>
	private IMutablePropertyStore weights;

	/// <summary>
	/// Boolean edge flags; a flagged edge whose target is reflex gets a bend kind and possibly a
	/// cluster arc. Null means no edge is flagged.
	/// </summary>
	private IMutablePropertyStore selectedEdges;

	public KandinskyBendAssigner() {
		costProvider = new UnitCostProvider();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetWeights(IMutablePropertyStore value) {
		weights = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetSelectedEdges(IMutablePropertyStore value) {
		selectedEdges = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetCostProvider(ITypedAccessor value) {
		costProvider = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetNodeData(IMutableStore value) {
		nodeBendPaths = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetBendsDisabled(bool value) {
		BendsDisabled = value;
	}

	/// <summary>
	/// Applies the flow either into a temporary edge map, from which shapes are computed starting
	/// at the graph's first edge, or into the caller's weights map.
	/// </summary>
	public override void Exit() {
		CompactSizes = false;
		// Created before the flow is applied because BuildFlowNetwork writes this map and
		// SolveFlowNetwork reads it.
		clusterReferenceEdges = Graph.CreateNodeMap();
		if (weights == null) {
			IMutablePropertyStore flow = Graph.CreateEdgeMap();
			ApplyFlow(flow);
			Representation.ComputeShapes(flow, Graph.GetEdgeCursor().Edge, Direction.Up);
			// The temporary map is registered with the graph only after ComputeShapes has read it.
			Graph.RegisterEdgeMap(flow);
		} else {
			ApplyFlow(weights);
		}
		Graph.RegisterNodeMap(clusterReferenceEdges);
	}

	/// <summary>
	/// Returns the total supply placed on source arcs, which SolveFlowNetwork later passes to the
	/// solver as totalSupply. Face arcs go into nodePredecessorMap, angle arcs into
	/// nodePathUpwardsMap, half-node arcs into nodePathDownwardsMap and bend arcs into the two
	/// spiral maps, all keyed by graph edge, so the flow can be read back per edge.
	/// </summary>
	protected override int BuildFlowNetwork(Graph2 network, IMutablePropertyStore costs, ObjectList bundles, Vertex[] terminals, IMutableStore nodeLabels, ObjectList bundleGroups) {
		nodePathUpwardsMap = Graph.CreateEdgeMap();
		nodePathDownwardsMap = Graph.CreateEdgeMap();
		nodePredecessorMap = Graph.CreateEdgeMap();
		leftSpiralUpwardsMap = Graph.CreateEdgeMap();
		leftSpiralDownwardsMap = Graph.CreateEdgeMap();
		clusterBendEdges = Graph.CreateEdgeMap();
		IMutablePropertyStore edgeNodes = Graph.CreateEdgeMap();
		IPropertyWriter faceNodes = Representation.Numbering();
		mirroredBendMap = network.CreateEdgeMap();
		mirroredReverseBendMap = network.CreateEdgeMap();
		Vertex source = network.CreateNode();
		nodeLabels.SetObject(source, "S");
		Vertex sink = network.CreateNode();
		nodeLabels.SetObject(sink, "T");
		// The terminals array is filled in place: slot 0 holds the source, slot 1 the sink.
		terminals[0] = source;
		terminals[1] = sink;
		int supply = 0;
		IMutablePropertyStore bendKinds = Graph.CreateEdgeMap();
		// Bend kind per selected edge, taken from the path at its target whose first edge is this
		// edge's opposite: direction 0 gives kind 1, direction 2 gives kind 2, any other direction
		// gives 0. Edges with no matching path get no entry.
		if (selectedEdges != null) {
			IEdgeCursor edgeCursor = Graph.GetEdgeCursor();
			while (edgeCursor.IsValid) {
				Edge edge = edgeCursor.Edge;
				if (selectedEdges.GetBoolValue(edge)) {
					ObjectLinkedList paths = (ObjectLinkedList)nodeBendPaths.GetValue(edge.Target);
					Edge reverse = Representation.OppositeEdge(edge);
					GraphAlgorithms.ICursor pathCursor = paths.GetCursor();
					while (pathCursor.IsValid) {
						BendPath path = (BendPath)pathCursor.Current;
						if (path.GetEdges().Edge == reverse) {
							if (path.GetDirection() == 0) {
								bendKinds.SetInt(edge, 1);
							} else if (path.GetDirection() == 2) {
								bendKinds.SetInt(edge, 2);
							} else {
								bendKinds.SetInt(edge, 0);
							}
						}
						pathCursor.Advance();
					}
				}
				edgeCursor.Advance();
			}
		}
		// First pass over reflex nodes: creates port nodes fed from the source and maps in-edges
		// to them in edgeNodes, so the angle arcs of those edges later start at a port.
		INodeCursor clusterCursor = Graph.GetNodeCursor();
		while (clusterCursor.IsValid) {
			Vertex node = clusterCursor.Node;
			if (Representation.IsReflex(node)) {
				Edge lastEdge = null;
				Edge firstEdge = null;
				ObjectLinkedList paths = (ObjectLinkedList)nodeBendPaths.GetValue(node);
				GraphAlgorithms.ICursor pathCursor = paths.GetCursor();
				// If several paths have direction 0, the last one found decides firstEdge and
				// lastEdge.
				while (pathCursor.IsValid) {
					BendPath path = (BendPath)pathCursor.Current;
					if (path.GetDirection() == 0) {
						IEdgeCursor pathEdges = path.GetEdges();
						firstEdge = pathEdges.Edge;
						pathEdges.Reset();
						lastEdge = pathEdges.Edge;
					}
					pathCursor.Advance();
				}
				// Without a direction-0 path each in-edge gets its own port node, supplied with
				// one unit.
				if (lastEdge == null) {
					Vertex[] portNodes = new Vertex[2];
					int port = 0;
					IEdgeCursor inEdges = node.EnumerateInEdgeList();
					while (inEdges.IsValid) {
						Edge inEdge = inEdges.Edge;
						portNodes[port] = network.CreateNode();
						Edge supplyEdge = network.CreateEdge(source, portNodes[port]);
						costs.SetObject(supplyEdge, ZeroCost);
						bundles.Add(new PathBundle(supplyEdge, 1));
						supply++;
						edgeNodes.SetObject(inEdge, portNodes[port]);
						port++;
						inEdges.Advance();
					}
				} else {
					// With a direction-0 path, ports are made for lastEdge and the edge after it
					// in circular order; the one that equals firstEdge receives two units, and a
					// link from the second port to the first carries a bundle value of 1.
					Vertex[] portNodes = new Vertex[2];
					Edge current = lastEdge;
					for (int port = 0; port < 2; port++) {
						portNodes[port] = network.CreateNode();
						edgeNodes.SetObject(current, portNodes[port]);
						if (current == firstEdge) {
							Edge supplyEdge = network.CreateEdge(source, portNodes[port]);
							costs.SetObject(supplyEdge, ZeroCost);
							bundles.Add(new PathBundle(supplyEdge, 2));
							supply += 2;
						}
						current = Representation.BaseGraph().NextInCircularOrder(current);
					}
					Edge portLink = network.CreateEdge(portNodes[1], portNodes[0]);
					bundles.Add(new PathBundle(portLink, 1));
					clusterReferenceEdges.SetObject(node, firstEdge);
				}
			}
			clusterCursor.Advance();
		}
		// Second pass over the other nodes: each gets a V node whose excess starts at 4 minus its
		// in-degree, so in-degree 3 gives 1.
		INodeCursor vertexCursor = Graph.GetNodeCursor();
		while (vertexCursor.IsValid) {
			Vertex node = vertexCursor.Node;
			if (!Representation.IsReflex(node)) {
				Vertex vertexNode = network.CreateNode();
				nodeLabels.SetObject(vertexNode, "V(" + node + ")");
				int excess = 4 - node.InDegree;
				if (nodeBendPaths != null) {
					ObjectLinkedList paths = (ObjectLinkedList)nodeBendPaths.GetValue(node);
					GraphAlgorithms.ICursor pathCursor = paths.GetCursor();
					// Each bend path gets its own node, joined both ways to V at the path's
					// max-bend cost. Its balance, direction minus bend count, feeds from the
					// source if positive, drains to the sink if negative, and is taken off V's
					// excess; e.g. in-degree 3 with a direction-2, zero-bend path supplies 2 at
					// the path node and leaves V at -1, so V drains 1.
					while (pathCursor.IsValid) {
						BendPath path = (BendPath)pathCursor.Current;
						Vertex pathNode = network.CreateNode();
						Edge pathOutEdge = network.CreateEdge(pathNode, vertexNode);
						costs.SetObject(pathOutEdge, path.GetMaxBends());
						bundles.Add(new PathBundle(pathOutEdge, node.InDegree));
						Edge pathInEdge = network.CreateEdge(vertexNode, pathNode);
						costs.SetObject(pathInEdge, path.GetMaxBends());
						bundles.Add(new PathBundle(pathInEdge, 3));
						int balance = path.GetDirection() - path.GetBendCount();
						excess -= balance;
						if (balance > 0) {
							Edge supplyEdge = network.CreateEdge(source, pathNode);
							costs.SetObject(supplyEdge, ZeroCost);
							bundles.Add(new PathBundle(supplyEdge, balance));
							supply += balance;
						} else if (balance < 0) {
							Edge demandEdge = network.CreateEdge(pathNode, sink);
							costs.SetObject(demandEdge, ZeroCost);
							bundles.Add(new PathBundle(demandEdge, -balance));
						}
						// The path's edges after its first one start their angle arcs at the path
						// node.
						IEdgeCursor pathEdges = path.GetEdges();
						pathEdges.Advance();
						while (pathEdges.IsValid) {
							Edge pathEdge = pathEdges.Edge;
							edgeNodes.SetObject(pathEdge, pathNode);
							pathEdges.Advance();
						}
						pathCursor.Advance();
					}
				}
				// Any in-edge not already mapped starts its angle arc at V.
				IEdgeCursor inEdges = node.EnumerateInEdgeList();
				while (inEdges.IsValid) {
					Edge inEdge = inEdges.Edge;
					Vertex assigned = (Vertex)edgeNodes.GetValue(inEdge);
					if (assigned == null) {
						edgeNodes.SetObject(inEdge, vertexNode);
					}
					inEdges.Advance();
				}
				if (excess > 0) {
					Edge supplyEdge = network.CreateEdge(source, vertexNode);
					costs.SetObject(supplyEdge, ZeroCost);
					bundles.Add(new PathBundle(supplyEdge, excess));
					supply += excess;
				}
				if (excess < 0) {
					Edge demandEdge = network.CreateEdge(vertexNode, sink);
					costs.SetObject(demandEdge, ZeroCost);
					bundles.Add(new PathBundle(demandEdge, -excess));
				}
			}
			vertexCursor.Advance();
		}
		// Face nodes: an inner face with fewer than 4 edges supplies 4 minus its size, one with
		// more demands size minus 4, one with exactly 4 gets neither, and the outer face demands
		// size plus 4; e.g. an inner triangle supplies 1 and an outer face of 6 edges demands 10.
		int faceIndex = 0;
		IDescriptor faceCursor = Representation.Faces();
		while (faceCursor.IsValid) {
			Face face = faceCursor.GetEntry();
			Vertex faceNode = network.CreateNode();
			nodeLabels.SetObject(faceNode, "F(" + faceIndex++ + ")");
			if (face.GetCursor().Size < 4 && Representation.OuterFace() != face) {
				Edge supplyEdge = network.CreateEdge(source, faceNode);
				costs.SetObject(supplyEdge, ZeroCost);
				bundles.Add(new PathBundle(supplyEdge, 4 - face.GetCursor().Size));
				supply += 4 - face.GetCursor().Size;
			}
			if (face.GetCursor().Size > 4 && Representation.OuterFace() != face) {
				Edge demandEdge = network.CreateEdge(faceNode, sink);
				costs.SetObject(demandEdge, ZeroCost);
				bundles.Add(new PathBundle(demandEdge, face.GetCursor().Size - 4));
			}
			if (Representation.OuterFace() == face) {
				Edge demandEdge = network.CreateEdge(faceNode, sink);
				costs.SetObject(demandEdge, ZeroCost);
				bundles.Add(new PathBundle(demandEdge, face.GetCursor().Size + 4));
			}
			faceNodes.SetValue(face, faceNode);
			faceCursor.Advance();
		}
		// For each edge of each face: an arc to the face across the edge, with the provider's cost
		// and an int.MaxValue bundle, and a zero-cost angle arc from the edge's mapped node into
		// the face, with a bundle value of 0 when the edge's source is convex and 3 otherwise.
		IDescriptor edgeFaceCursor = Representation.Faces();
		while (edgeFaceCursor.IsValid) {
			Face face = edgeFaceCursor.GetEntry();
			Vertex faceNode = (Vertex)faceNodes.GetValue(face);
			IEdgeCursor faceEdges = face.GetCursor();
			while (faceEdges.IsValid) {
				Edge edge = faceEdges.Edge;
				Face neighborFace = Representation.FaceOf(Representation.OppositeEdge(edge));
				Vertex neighborNode = (Vertex)faceNodes.GetValue(neighborFace);
				Edge faceEdge = network.CreateEdge(faceNode, neighborNode);
				costs.SetObject(faceEdge, costProvider.GetIntValue(edge));
				nodePredecessorMap.SetObject(edge, faceEdge);
				bundles.Add(new PathBundle(faceEdge, int.MaxValue));
				Vertex edgeNode = (Vertex)edgeNodes.GetValue(edge);
				Edge angleEdge = network.CreateEdge(edgeNode, faceNode);
				costs.SetObject(angleEdge, ZeroCost);
				if (Representation.IsConvex(edge.Source)) {
					bundles.Add(new PathBundle(angleEdge, 0));
				} else {
					bundles.Add(new PathBundle(angleEdge, 3));
				}
				nodePathUpwardsMap.SetObject(edge, angleEdge);
				faceEdges.Advance();
			}
			edgeFaceCursor.Advance();
		}
		// Bend nodes are built only at nodes that are neither convex nor reflex, and while
		// compaction is on only at those with in-degree above 4.
		IMutablePropertyStore halfEdgeNodes = Graph.CreateEdgeMap();
		ObjectList bendNodes = new ObjectList();
		INodeCursor bendCursor = Graph.GetNodeCursor();
		while (bendCursor.IsValid) {
			Vertex node = bendCursor.Node;
			if (!IsSpecialNode(node) && (!CompactionEnabled || node.InDegree > 4)) {
				// Each in-edge gets a half node feeding its mapped node with one unit;
				// SolveFlowNetwork subtracts this arc's flow from the edge's angle.
				IEdgeCursor inEdges = node.EnumerateInEdgeList();
				while (inEdges.IsValid) {
					Edge inEdge = inEdges.Edge;
					Vertex halfNode = network.CreateNode();
					Vertex edgeNode = (Vertex)edgeNodes.GetValue(inEdge);
					nodeLabels.SetObject(halfNode, "H(" + node.Index + "," + nodeLabels.GetValue(faceNodes.GetValue(Representation.FaceOf(inEdge))) + ")");
					halfEdgeNodes.SetObject(inEdge, halfNode);
					Edge vertexEdge = network.CreateEdge(halfNode, edgeNode);
					costs.SetObject(vertexEdge, ZeroCost);
					bundles.Add(new PathBundle(vertexEdge, 1));
					nodePathDownwardsMap.SetObject(inEdge, vertexEdge);
					inEdges.Advance();
				}
				// Walks the in-edge list around the node once, starting one past the first edge,
				// so each consecutive pair (previousEdge, nextEdge) gets its own left and right
				// bend node.
				inEdges.Initialize();
				Edge nextEdge = inEdges.Edge;
				Edge previousEdge = null;
				Edge firstLeft = null;
				Edge firstRight = null;
				Edge lastLeft = null;
				Edge lastRight = null;
				ObjectList group = new ObjectList();
				for (int i = 0; i < node.OutDegree; i++) {
					inEdges.MoveForwardWrap();
					previousEdge = nextEdge;
					nextEdge = inEdges.Edge;
					Face nextFace = Representation.FaceOf(nextEdge);
					Face previousFace = Representation.FaceOf(previousEdge);
					Vertex leftNode = network.CreateNode();
					Vertex rightNode = network.CreateNode();
					bendNodes.Add(leftNode);
					bendNodes.Add(rightNode);
					nodeLabels.SetObject(leftNode, "NC-L (" + previousEdge.Target + "," + node + ")");
					nodeLabels.SetObject(rightNode, "NC-R (" + previousEdge.Target + "," + node + ")");
					int cost = costProvider.GetIntValue(previousEdge);
					// Left bends of previousEdge enter from the face of nextEdge, right bends from
					// the face of previousEdge; both arcs share one cost, and their flows later
					// become the '>' and '<' characters of that edge's label.
					Edge leftEdge = network.CreateEdge((Vertex)faceNodes.GetValue(nextFace), leftNode);
					costs.SetInt(leftEdge, cost);
					bundles.Add(new PathBundle(leftEdge, 1));
					leftSpiralDownwardsMap.SetObject(previousEdge, leftEdge);
					Edge rightEdge = network.CreateEdge((Vertex)faceNodes.GetValue(previousFace), rightNode);
					costs.SetInt(rightEdge, cost);
					bundles.Add(new PathBundle(rightEdge, 1));
					leftSpiralUpwardsMap.SetObject(previousEdge, rightEdge);
					Edge leftLink = network.CreateEdge(leftNode, (Vertex)halfEdgeNodes.GetValue(previousEdge));
					costs.SetObject(leftLink, ZeroCost);
					Edge rightLink = network.CreateEdge(rightNode, (Vertex)halfEdgeNodes.GetValue(nextEdge));
					costs.SetObject(rightLink, ZeroCost);
					// Consecutive links are chained in the two mirror maps, left links in one
					// direction and right links in the other; after the loop the first and last
					// links are joined so each chain closes into a ring.
					if (lastLeft != null) {
						mirroredReverseBendMap.SetObject(leftLink, lastLeft);
						mirroredBendMap.SetObject(lastLeft, leftLink);
					}
					if (lastRight != null) {
						mirroredBendMap.SetObject(rightLink, lastRight);
						mirroredReverseBendMap.SetObject(lastRight, rightLink);
					}
					lastRight = rightLink;
					lastLeft = leftLink;
					if (firstRight == null) {
						firstRight = lastRight;
					}
					if (firstLeft == null) {
						firstLeft = lastLeft;
					}
					// Both links of a pair share one bundle with value 1, and all pairs at this
					// node form one group for the solver.
					PathBundle pair = new PathBundle(1);
					pair.Append(rightLink);
					pair.Append(leftLink);
					bundles.Add(pair);
					group.Add(pair);
					// For a selected edge whose target is reflex, kind 2 picks the left node, kind
					// 1 the right node and kind 0 none; any other kind throws.
					if (selectedEdges != null && selectedEdges.GetBoolValue(previousEdge) && Representation.IsReflex(previousEdge.Target)) {
						Vertex bendNode = null;
						if (bendKinds.GetIntValue(previousEdge) == 2) {
							bendNode = leftNode;
						} else if (bendKinds.GetIntValue(previousEdge) == 1) {
							bendNode = rightNode;
						} else if (bendKinds.GetIntValue(previousEdge) == 0) {
							bendNode = null;
						} else {
							throw new Exception("Cannot assign kandinsky bend !!!!! " + previousEdge);
						}
						// The cluster arc starts at the port made for the edge after the reflex
						// node's reference edge, so it is only made when that reference exists.
						if (bendNode != null && previousEdge != null && clusterReferenceEdges.GetValue(previousEdge.Target) != null) {
							Vertex portNode = (Vertex)edgeNodes.GetValue(Representation.BaseGraph().NextInCircularOrder((Edge)clusterReferenceEdges.GetValue(previousEdge.Target)));
							Edge clusterEdge = network.CreateEdge(portNode, bendNode);
							costs.SetInt(clusterEdge, cost);
							bundles.Add(new PathBundle(clusterEdge, 1));
							clusterBendEdges.SetObject(previousEdge, clusterEdge);
						}
					}
				}
				bundleGroups.Add(group);
				mirroredReverseBendMap.SetObject(firstLeft, lastLeft);
				mirroredBendMap.SetObject(lastLeft, firstLeft);
				mirroredBendMap.SetObject(firstRight, lastRight);
				mirroredReverseBendMap.SetObject(lastRight, firstRight);
			}
			bendCursor.Advance();
		}
		// Reweighting pass: at each reflex node the angle arc of every path's second edge takes
		// that path's max bends, and cluster arcs keyed by the opposites of the node's in-edges
		// take the direction-2 path's value, or 1073741823 when no such path exists.
		INodeCursor clusterWeightCursor = Graph.GetNodeCursor();
		while (clusterWeightCursor.IsValid) {
			Vertex node = clusterWeightCursor.Node;
			if (Representation.IsReflex(node)) {
				ObjectLinkedList paths = (ObjectLinkedList)nodeBendPaths.GetValue(node);
				int straightCost = 1073741823;
				GraphAlgorithms.ICursor pathCursor = paths.GetCursor();
				while (pathCursor.IsValid) {
					BendPath path = (BendPath)pathCursor.Current;
					int maxBends = UtilityHelpers.ConvertToInt32((IConvertible)path.GetMaxBends());
					IEdgeCursor pathEdges = path.GetEdges();
					pathEdges.Advance();
					Edge angleEdge = (Edge)nodePathUpwardsMap.GetValue(pathEdges.Edge);
					costs.SetInt(angleEdge, maxBends);
					if (path.GetDirection() == 2) {
						straightCost = maxBends;
					}
					pathCursor.Advance();
				}
				IEdgeCursor inEdges = node.EnumerateInEdgeList();
				while (inEdges.IsValid) {
					Edge clusterEdge = (Edge)clusterBendEdges.GetValue(Representation.OppositeEdge(inEdges.Edge));
					if (clusterEdge != null) {
						costs.SetInt(clusterEdge, straightCost);
					}
					inEdges.Advance();
				}
			}
			clusterWeightCursor.Advance();
		}
		// At bend nodes with at most one incoming and one outgoing arc, a positive cost on the
		// incoming arc moves onto a zero-cost outgoing link, keeping the total along the path;
		// e.g. costs 1 and 0 become 0 and 1. A bend node that also has a cluster arc has in-degree
		// 2 and is left unchanged.
		for (int i = 0; i < bendNodes.Count; i++) {
			Vertex node = (Vertex)bendNodes.GetElementAt(i);
			if (node.InDegree <= 1 && node.OutDegree <= 1 && costs.GetIntValue(node.FirstInEdge) > 0 && costs.GetIntValue(node.FirstOutEdge) == 0) {
				costs.SetInt(node.FirstOutEdge, costs.GetIntValue(node.FirstInEdge));
				costs.SetInt(node.FirstInEdge, 0);
			}
		}
		Graph.RegisterEdgeMap(halfEdgeNodes);
		Graph.RegisterEdgeMap(edgeNodes);
		Graph.RegisterEdgeMap(bendKinds);
		return supply;
	}

	/// <summary>
	/// Runs the solver with the mirror maps, then turns flow into per-edge labels of '&lt;' and
	/// '&gt;' characters and per-edge angles, and finally shifts cluster bends at reflex nodes.
	/// </summary>
	protected override double SolveFlowNetwork(Graph2 network, int totalSupply, IMutablePropertyStore costs, Vertex[] terminals, ObjectList bundles, ObjectList bundleGroups, IMutablePropertyStore edgeLabels, IMutableStore nodeLabels) {
		PausableTimer timer = new PausableTimer();
		IMutablePropertyStore flow = network.CreateEdgeMap();
		double result = -1.0;
		result = solver.ComputeCost(network, terminals[0], terminals[1], costs, flow, totalSupply, bundles, bundleGroups, mirroredReverseBendMap, mirroredBendMap);
		timer.Reset();
		BendCount = 0;
		IEdgeCursor edgeCursor = Graph.GetEdgeCursor();
		while (edgeCursor.IsValid) {
			Edge edge = edgeCursor.Edge;
			Edge reverse = Representation.OppositeEdge(edgeCursor.Edge);
			// Label order: this edge's right then left bends, face flow from the reverse side then
			// from this side, then the reverse edge's left then right bends; e.g. rightFlow 1,
			// faceFlow 2 and all others 0 give "<<<".
			StringBuilder shape = new StringBuilder();
			object leftEdge = leftSpiralDownwardsMap.GetValue(edge);
			object rightEdge = leftSpiralUpwardsMap.GetValue(edge);
			int leftFlow = leftEdge == null ? 0 : flow.GetIntValue(leftEdge);
			int rightFlow = rightEdge == null ? 0 : flow.GetIntValue(rightEdge);
			OrthogonalFlowRouter.AppendRepeated(shape, rightFlow, '<');
			OrthogonalFlowRouter.AppendRepeated(shape, leftFlow, '>');
			int faceFlow = flow.GetIntValue(nodePredecessorMap.GetValue(edge));
			int reverseFaceFlow = flow.GetIntValue(nodePredecessorMap.GetValue(reverse));
			OrthogonalFlowRouter.AppendRepeated(shape, reverseFaceFlow, '>');
			OrthogonalFlowRouter.AppendRepeated(shape, faceFlow, '<');
			leftEdge = leftSpiralDownwardsMap.GetValue(reverse);
			rightEdge = leftSpiralUpwardsMap.GetValue(reverse);
			int reverseLeftFlow = leftEdge == null ? 0 : flow.GetIntValue(leftEdge);
			int reverseRightFlow = rightEdge == null ? 0 : flow.GetIntValue(rightEdge);
			OrthogonalFlowRouter.AppendRepeated(shape, reverseLeftFlow, '<');
			OrthogonalFlowRouter.AppendRepeated(shape, reverseRightFlow, '>');
			// Every flow value read here lands in the labels of both an edge and its opposite,
			// which is why the total is halved after the loop.
			BendCount += shape.Length;
			edgeLabels.SetObject(edge, shape.ToString());
			// Angle is angle-arc flow minus half-node flow plus one; e.g. flows 2 and 1 give 2.
			// Convex and reflex sources have no half node, so their half-node flow counts as 0.
			int angleFlow = flow.GetIntValue(nodePathUpwardsMap.GetValue(edge));
			int vertexFlow = 0;
			if (!IsSpecialNode(edge.Source)) {
				vertexFlow = flow.GetIntValue(nodePathDownwardsMap.GetValue(edge));
			}
			Representation.SetAngle(edge, angleFlow - vertexFlow + 1);
			edgeCursor.Advance();
		}
		// For a selected edge at a reflex node whose cluster arc carried flow, that flow is added
		// to the node's reference-edge angle, the labels of the edge and its opposite are joined
		// onto the labels of the next in-edge pair in circular order, and the original two labels
		// are cleared.
		INodeCursor nodeCursor = Graph.GetNodeCursor();
		while (nodeCursor.IsValid) {
			Vertex node = nodeCursor.Node;
			if (Representation.IsReflex(node)) {
				IEdgeCursor inEdges = node.EnumerateInEdgeList();
				while (inEdges.IsValid) {
					Edge reverse = Representation.OppositeEdge(inEdges.Edge);
					if (selectedEdges != null && selectedEdges.GetBoolValue(reverse)) {
						Edge referenceEdge = (Edge)clusterReferenceEdges.GetValue(node);
						Edge clusterEdge = (Edge)clusterBendEdges.GetValue(reverse);
						if (clusterEdge != null) {
							int clusterFlow = flow.GetIntValue(clusterEdge);
							if (clusterFlow > 0) {
								Representation.SetAngle(referenceEdge, Representation.GetAngle(referenceEdge) + clusterFlow);
								Edge inEdge = Representation.OppositeEdge(reverse);
								string outLabel = (string)edgeLabels.GetValue(reverse);
								string inLabel = (string)edgeLabels.GetValue(inEdge);
								IEdgeCursor neighbors = node.EnumerateInEdgeListFrom(inEdge);
								neighbors.MoveForwardWrap();
								Edge neighbor = neighbors.Edge;
								Edge neighborReverse = Representation.OppositeEdge(neighbors.Edge);
								string neighborLabel = (string)edgeLabels.GetValue(neighbor);
								string neighborReverseLabel = (string)edgeLabels.GetValue(neighborReverse);
								edgeLabels.SetObject(neighbor, outLabel + neighborLabel);
								edgeLabels.SetObject(neighborReverse, neighborReverseLabel + inLabel);
								edgeLabels.SetObject(reverse, string.Empty);
								edgeLabels.SetObject(inEdge, string.Empty);
							}
						}
					}
					inEdges.Advance();
				}
			}
			nodeCursor.Advance();
		}
		BendCount /= 2;
		Graph.RegisterEdgeMap(nodePathUpwardsMap);
		Graph.RegisterEdgeMap(nodePathDownwardsMap);
		Graph.RegisterEdgeMap(nodePredecessorMap);
		Graph.RegisterEdgeMap(leftSpiralUpwardsMap);
		Graph.RegisterEdgeMap(leftSpiralDownwardsMap);
		Graph.RegisterEdgeMap(clusterBendEdges);
		network.RegisterEdgeMap(flow);
		return result;
	}

	/// <summary>
	/// True for convex and reflex nodes, which get no half nodes and no bend nodes.
	/// </summary>
	private bool IsSpecialNode(Vertex node) {
		if (!Representation.IsConvex(node)) {
			return Representation.IsReflex(node);
		}
		return true;
	}

	/// <summary>
	/// Default cost provider: returns 1 for any item.
	/// </summary>
	private sealed class UnitCostProvider : DataProviderBase2 {
		public override int GetIntValue(object item) {
			return 1;
		}
	}
}
