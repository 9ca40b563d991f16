/*
 * Planarizes the layout graph of an EdgeRecoverer owner and hands it back embedded, with an outer
 * face. Expand first takes the selected nodes and edges out of the graph. Planarize then rounds
 * node centers and bends to two decimals and builds the arrangement of all edge segments. It turns
 * each accepted bend or crossing point into a zero-size dummy node, rejects edges whose geometry
 * cannot be kept, and rebuilds the layout edges in the embedding's order. Removed and rejected
 * edges are routed back by FaceEdgeInserter; when no edges survive, all of them are re-added and
 * PlanarEmbedder2 embeds the graph. Collapse finishes the owner's recovery of split edges.
 */
using System;
using System.Collections;
using Algorithms;
using App.Geometry;
using App.Maps;
using Collections;
using GraphAlgorithms;
using zaldaNia.yFiles.Util;

namespace GraphLayout
{
	/// <summary>
	/// Holds the owner, the optional selections and the enabled flag between calls; the static
	/// helpers use none of them.
	/// </summary>
	internal class Planarizer2 : IBoundary
	{
		/// <summary>
		/// The owner supplies the graph and every marking, twin, face and recovery operation used
		/// below; Expand returns at once while it is null.
		/// </summary>
		public virtual void SetOwner(EdgeRecoverer value)
		{
			owner = value;
		}

		/// <summary>
		/// Optional. When set, edges incident to selected nodes are also marked selected, and after
		/// routing every segment of a removed edge is marked, together with its twin.
		/// </summary>
		public virtual void EdgeSelection(IMutablePropertyStore value)
		{
			edgeSelection = value;
		}

		/// <summary>
		/// Optional. Selected nodes are taken out with all their incident edges before planarizing.
		/// </summary>
		public virtual void NodeSelection(IMutableStore value)
		{
			nodeSelection = value;
		}

		public virtual bool Enabled()
		{
			return enabled;
		}

		/// <summary>
		/// When true, Planarize turns degree-two dummies at a node's box into port positions; when
		/// false it removes all degree-two dummies.
		/// </summary>
		public virtual void Enabled(bool value)
		{
			enabled = value;
		}

		public virtual void Expand()
		{
			if (this.owner == null)
			{
				return;
			}
			// Removed items collect here; Planarize adds duplicate nodes, their edges and rejected
			// edges to the same two lists.
			LayoutGraph graph = (LayoutGraph)this.owner.Graph();
			EdgeList2 removedEdges = new EdgeList2();
			NodeList removedNodes = new NodeList();
			if (this.nodeSelection != null)
			{
				INodeCursor nodeCursor = graph.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					Vertex node = nodeCursor.Node;
					if (this.nodeSelection.GetBoolValue(node))
					{
						IEdgeCursor nodeEdgeCursor = node.EnumerateIncidentEdges();
						while (nodeEdgeCursor.IsValid)
						{
							Edge edge = nodeEdgeCursor.Edge;
							// The edge is marked selected so the final pass also marks its routed
							// segments; the edge-selection loop below no longer meets it because
							// it is already out of the graph.
							graph.RemoveEdgeSilently(edge);
							removedEdges.Add(edge);
							if (this.edgeSelection != null)
							{
								this.edgeSelection.SetBool(edge, true);
							}
							nodeEdgeCursor.Advance();
						}
						graph.RemoveNodeSilently(node);
						removedNodes.Add(node);
					}
					nodeCursor.Advance();
				}
			}
			if (this.edgeSelection != null)
			{
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.IsValid)
				{
					Edge selectedEdge = edgeCursor.Edge;
					if (this.edgeSelection.GetBoolValue(selectedEdge))
					{
						graph.RemoveEdgeSilently(selectedEdge);
						removedEdges.Add(selectedEdge);
					}
					edgeCursor.Advance();
				}
			}
			// The two tests are separate because Planarize may itself remove every remaining edge.
			if (graph.EdgeCount > 0)
			{
				this.Planarize(graph, removedEdges, removedNodes);
			}
			if (graph.EdgeCount > 0)
			{
				Logger.TraceLine(this, "==================== Route ====================");
				FaceEdgeInserter inserter = new FaceEdgeInserter(this.owner);
				inserter.Insert(removedEdges);
			}
			else
			{
				// With no edges left, every removed edge goes back in and the whole graph is
				// embedded directly instead of being routed through faces.
				PlanarEmbedder2 embedder = new PlanarEmbedder2();
				IEdgeCursor reinsertCursor = removedEdges.GetCursor2();
				while (reinsertCursor.IsValid)
				{
					graph.AddEdgeSilently(reinsertCursor.Edge);
					reinsertCursor.Advance();
				}
				embedder.SetOwner(this.owner);
				embedder.Expand();
			}
			// Falls back to the face of the graph's first edge when neither path set an outer
			// face.
			if (!this.owner.HasOuterFace())
			{
				Logger.ErrorLine("Outer face");
				this.owner.SetOuterFace(this.owner.GetFace(graph.GetEdgeCursor().Edge));
				Logger.ErrorLine("New Outer face: " + this.owner.OuterFace());
			}
			this.owner.RunEmbedding();
			// A removed edge may now consist of several segments; each segment and its twin is
			// marked, so the selection covers the whole routed path.
			if (this.edgeSelection != null)
			{
				IEdgeCursor removedCursor = removedEdges.GetCursor2();
				while (removedCursor.IsValid)
				{
					Edge removedEdge = removedCursor.Edge;
					IEdgeCursor segmentCursor = this.owner.GetSegments(removedEdge);
					while (segmentCursor.IsValid)
					{
						Edge segmentEdge = segmentCursor.Edge;
						this.edgeSelection.SetBool(segmentEdge, true);
						this.edgeSelection.SetBool(this.owner.GetTwin(segmentEdge), true);
						segmentCursor.Advance();
					}
					removedCursor.Advance();
				}
			}
		}

		/// <summary>
		/// Builds the planar arrangement of the drawn edges and writes it back into graph.
		/// Duplicates, rejected edges and the nodes dropped here are appended to removedEdges and
		/// removedNodes. On return the removed nodes are back in the graph, while the removed edges
		/// stay out for the caller to insert.
		/// </summary>
		private void Planarize(LayoutGraph graph, EdgeList2 removedEdges, NodeList removedNodes)
		{
			LayoutUtilities.ClipAllEdges(graph);
			ExpansionPredicates predicates = ExpansionPredicates.Instance();
			Logger.TraceLine(this, "==================== Planarize ====================");
			IMutableStore boxMap = graph.CreateNodeMap();
			IMutableStore pointMap = graph.CreateNodeMap();
			IMutablePropertyStore segmentMap = graph.CreateEdgeMap();
			HashMap nodesAtPoint = new HashMap();
			// Groups nodes by rounded center; nodes whose centers round to the same point share
			// one key.
			INodeCursor pointCursor = graph.GetNodeCursor();
			while (pointCursor.IsValid)
			{
				Vertex node = pointCursor.Node;
				double x = graph.GetCenterX(node);
				double y = graph.GetCenterY(node);
				object point = Planarizer2.CreateRoundedPoint(x, y, predicates);
				pointMap.SetObject(node, point);
				ObjectList nodesHere = (ObjectList)nodesAtPoint.Get(point);
				if (nodesHere == null)
				{
					nodesHere = new ObjectList();
					nodesAtPoint.Put(point, nodesHere);
				}
				nodesHere.Add(node);
				pointCursor.Advance();
			}
			// Each node's box runs from (left - 1, top - 1) to (left + width + 2, top + height +
			// 2) on floored bounds; e.g. x 10.7 and width 20.2 give left 10 and width 20, so the
			// box spans 9 to 32. Only the port step near the end reads these boxes.
			double margin = 1.0;
			INodeCursor boxCursor = graph.GetNodeCursor();
			while (boxCursor.IsValid)
			{
				Vertex boxNode = boxCursor.Node;
				double left = Math.Floor(graph.GetX(boxNode));
				double top = Math.Floor(graph.GetY(boxNode));
				double width = Math.Floor(graph.GetWidth(boxNode));
				double height = Math.Floor(graph.GetHeight(boxNode));
				HomogeneousPoint[] corners = new HomogeneousPoint[]
				{
					(HomogeneousPoint)predicates.Create(left - margin, top - margin),
					(HomogeneousPoint)predicates.Create(left + width + 2.0 * margin, top - margin),
					(HomogeneousPoint)predicates.Create(left + width + 2.0 * margin, top + height + 2.0 * margin),
					(HomogeneousPoint)predicates.Create(left - margin, top + height + 2.0 * margin)
				};
				for (int i = 0; i < corners.Length; i++)
				{
					corners[i].Normalize();
				}
				object box = predicates.CreateFromArray(corners);
				boxMap.SetObject(boxNode, box);
				boxCursor.Advance();
			}
			// The first node of each group stays as representative and every later one is a
			// duplicate; representatives maps each point to its one representative.
			IMutableStore duplicateNodes = graph.CreateNodeMap();
			HashMap representatives = new HashMap(nodesAtPoint.Size());
			IObjectIterator groupIterator = nodesAtPoint.GetValues().GetIterator();
			while (groupIterator.HasNext)
			{
				object groupKey = groupIterator.Next();
				ObjectList group = (ObjectList)nodesAtPoint.Get(groupKey);
				for (int j = 1; j < group.Count; j++)
				{
					Vertex duplicate = (Vertex)group.GetElementAt(j);
					duplicateNodes.SetBool(duplicate, true);
				}
				representatives.Put(groupKey, group.GetElementAt(0));
			}
			// From here on nodesAtPoint maps a point to one node, not to a list.
			nodesAtPoint = representatives;
			// Edges touching a duplicate leave before the duplicates themselves, and both go to
			// the removed lists for reinsertion at the end.
			IEdgeCursor duplicateEdgeCursor = graph.GetEdgeCursor();
			while (duplicateEdgeCursor.IsValid)
			{
				Edge edge = duplicateEdgeCursor.Edge;
				if (duplicateNodes.GetBoolValue(edge.Source) || duplicateNodes.GetBoolValue(edge.Target))
				{
					removedEdges.Add(edge);
					graph.RemoveEdgeSilently(edge);
				}
				duplicateEdgeCursor.Advance();
			}
			INodeCursor duplicateNodeCursor = graph.GetNodeCursor();
			while (duplicateNodeCursor.IsValid)
			{
				Vertex node = duplicateNodeCursor.Node;
				if (duplicateNodes.GetBoolValue(node))
				{
					removedNodes.Add(node);
					graph.RemoveNodeSilently(node);
				}
				duplicateNodeCursor.Advance();
			}
			graph.RegisterNodeMap(duplicateNodes);
			// Spreads apart bent edges that leave a node along the same first segment before the
			// segments are read below.
			Planarizer2.ProcessNodes(graph);
			ObjectLinkedList segments = new ObjectLinkedList();
			IMap segmentOwners = new HashMap();
			// Turns each edge into a chain of rounded points: source center, bends, target center,
			// skipping any point equal to the one before it. E.g. source (0,0), bends (0,0.001)
			// and (5,0), target (5,0) gives (0,0),(5,0); the first bend rounds onto the source and
			// the target equals the last bend, so one segment results. An edge whose whole path
			// rounds to one point gives no segment.
			IEdgeCursor segmentCursor = graph.GetEdgeCursor();
			while (segmentCursor.IsValid)
			{
				Edge edge = segmentCursor.Edge;
				ObjectList path = new ObjectList();
				object sourcePoint = pointMap.GetValue(edge.Source);
				object targetPoint = pointMap.GetValue(edge.Target);
				path.Add(sourcePoint);
				object lastPoint = sourcePoint;
				IPointHolder bendCursor = graph.GetPath(edge).GetPointIterator();
				while (bendCursor.IsValid)
				{
					Point2 bend = bendCursor.Point;
					double bendX = bend.X;
					double bendY = bend.Y;
					object bendPoint = Planarizer2.CreateRoundedPoint(bendX, bendY, predicates);
					if (!bendPoint.Equals(lastPoint))
					{
						path.Add(bendPoint);
					}
					lastPoint = bendPoint;
					bendCursor.Advance();
				}
				if (!targetPoint.Equals(lastPoint))
				{
					path.Add(targetPoint);
				}
				ObjectList edgeSegments = new ObjectList(path.Count - 1);
				for (int k = 1; k < path.Count; k++)
				{
					object segment = predicates.Multiply(path.GetElementAt(k - 1), path.GetElementAt(k));
					segments.Add(segment);
					edgeSegments.Add(segment);
					// segmentOwners lets each planar edge be traced back to the layout edge whose
					// segment produced it.
					segmentOwners.Put(segment, edge);
				}
				segmentMap.SetObject(edge, edgeSegments);
				segmentCursor.Advance();
			}
			// RegionMapper fills planarGraph and embedding from the segments; afterwards nodeInfo
			// holds each planar node's point and edgeInfo each planar edge's segment.
			Graph2 planarGraph = new Graph2();
			PlanarEmbedding embedding = new PlanarEmbedding(planarGraph);
			IMutableStore nodeInfo = planarGraph.CreateNodeMap();
			IMutablePropertyStore edgeInfo = planarGraph.CreateEdgeMap();
			RegionMapper mapper = new RegionMapper((IExpressionFactory)predicates);
			mapper.ApplyToGraphWrapper(segments, embedding, nodeInfo, edgeInfo);
			IMutablePropertyStore originalEdges = planarGraph.CreateEdgeMap();
			IMutableStore originalNodes = planarGraph.CreateNodeMap();
			// A planar edge and its twin both point to the same layout edge.
			IEdgeCursor originCursor = planarGraph.GetEdgeCursor();
			while (originCursor.IsValid)
			{
				Edge planarEdge = originCursor.Edge;
				object segment = edgeInfo.GetValue(planarEdge);
				Edge originalEdge = (Edge)segmentOwners.Get(segment);
				originalEdges.SetObject(planarEdge, originalEdge);
				originalEdges.SetObject(embedding.GetTwin(planarEdge), originalEdge);
				originCursor.Advance();
			}
			IMutablePropertyStore rejectedEdges = graph.CreateEdgeMap();
			IMutablePropertyStore edgeOrder = planarGraph.CreateEdgeMap();
			INodeCursor planarNodeCursor = planarGraph.GetNodeCursor();
			// edgeOrder records each planar edge's position in its node's list; it later becomes
			// the sort rank that gives the layout graph the embedding's edge order.
			while (planarNodeCursor.IsValid)
			{
				Vertex planarNode = planarNodeCursor.Node;
				int order = 0;
				IEdgeCursor orderCursor = planarNode.EnumerateInEdgeList();
				while (orderCursor.IsValid)
				{
					edgeOrder.SetInt(orderCursor.Edge, order++);
					orderCursor.Advance();
				}
				object location = nodeInfo.GetValue(planarNode);
				Vertex representative = (Vertex)nodesAtPoint.Get(location);
				// A point at no node center is a bend or a crossing. It is kept only with two
				// edges each way, each pair from one layout edge, or with four edges alternating
				// between two distinct layout edges. Any other case rejects every layout edge
				// through it.
				if (representative == null)
				{
					bool consistent = true;
					Edge[] firstEdges = new Edge[planarNode.OutDegree];
					Edge[] secondEdges = new Edge[planarNode.InDegree];
					int firstIndex = 0;
					IEdgeCursor firstCursor = planarNode.EnumerateInEdgeList();
					while (firstCursor.IsValid)
					{
						firstEdges[firstIndex++] = firstCursor.Edge;
						firstCursor.Advance();
					}
					int secondIndex = 0;
					IEdgeCursor secondCursor = planarNode.EnumerateOutEdgeList();
					while (secondCursor.IsValid)
					{
						secondEdges[secondIndex++] = secondCursor.Edge;
						secondCursor.Advance();
					}
					if (planarNode.OutDegree == 2 && planarNode.InDegree == 2)
					{
						if (originalEdges.GetValue(firstEdges[0]) != originalEdges.GetValue(firstEdges[1]) || originalEdges.GetValue(secondEdges[0]) != originalEdges.GetValue(secondEdges[1]))
						{
							consistent = false;
						}
					}
					else if (planarNode.OutDegree == 4 && planarNode.InDegree == 4)
					{
						// E.g. crossing layout edges A and B listed as A, B, A, B pass; A, A, B, B
						// fails.
						if (originalEdges.GetValue(firstEdges[0]) == originalEdges.GetValue(firstEdges[2]) && originalEdges.GetValue(firstEdges[1]) == originalEdges.GetValue(firstEdges[3]) && originalEdges.GetValue(firstEdges[0]) != originalEdges.GetValue(firstEdges[1]))
						{
							consistent = true;
						}
						else
						{
							consistent = false;
						}
					}
					else
					{
						// Any other degree is rejected here; consistent stays true because these
						// edges are already marked.
						IEdgeCursor rejectCursor = planarNode.EnumerateInEdgeList();
						while (rejectCursor.IsValid)
						{
							Edge rejected = (Edge)originalEdges.GetValue(rejectCursor.Edge);
							rejectedEdges.SetBool(rejected, true);
							rejectCursor.Advance();
						}
					}
					if (!consistent)
					{
						IEdgeCursor inconsistentCursor = planarNode.EnumerateInEdgeList();
						while (inconsistentCursor.IsValid)
						{
							Edge rejected = (Edge)originalEdges.GetValue(inconsistentCursor.Edge);
							rejectedEdges.SetBool(rejected, true);
							inconsistentCursor.Advance();
						}
					}
				}
				else
				{
					// At a node's point, a segment is accepted only as its edge's first segment
					// leaving that node or its last segment arriving there. An edge that passes
					// through, or ends on, another node's point is rejected.
					IEdgeCursor attachedCursor = planarNode.EnumerateInEdgeList();
					while (attachedCursor.IsValid)
					{
						originalNodes.SetObject(planarNode, representative);
						Edge planarEdge = attachedCursor.Edge;
						object segment = edgeInfo.GetValue(planarEdge);
						Edge originalEdge = (Edge)originalEdges.GetValue(planarEdge);
						ObjectList edgeSegments = (ObjectList)segmentMap.GetValue(originalEdge);
						object firstSegment = edgeSegments.GetElementAt(0);
						object lastSegment = edgeSegments.GetElementAt(edgeSegments.Count - 1);
						bool atSource = originalEdge.Source == representative && segment == firstSegment;
						bool atTarget = originalEdge.Target == representative && segment == lastSegment;
						if (!atSource && !atTarget)
						{
							rejectedEdges.SetBool(originalEdge, true);
						}
						attachedCursor.Advance();
					}
				}
				planarNodeCursor.Advance();
			}
			// Repeats until stable: rejecting edges at one point can push another point's count of
			// accepted edges off two or four, which rejects more.
			bool changed = true;
			while (changed)
			{
				changed = false;
				INodeCursor pruneCursor = planarGraph.GetNodeCursor();
				while (pruneCursor.IsValid)
				{
					Vertex candidate = pruneCursor.Node;
					if (originalNodes.GetValue(candidate) == null)
					{
						int accepted = 0;
						IEdgeCursor countCursor = candidate.EnumerateInEdgeList();
						while (countCursor.IsValid)
						{
							Edge originalEdge = (Edge)originalEdges.GetValue(countCursor.Edge);
							if (!rejectedEdges.GetBoolValue(originalEdge))
							{
								accepted++;
							}
							countCursor.Advance();
						}
						if (accepted != 4 && accepted != 2)
						{
							IEdgeCursor rejectCursor = candidate.EnumerateInEdgeList();
							while (rejectCursor.IsValid)
							{
								Edge rejected = (Edge)originalEdges.GetValue(rejectCursor.Edge);
								rejectedEdges.SetBool(rejected, true);
								rejectCursor.Advance();
							}
							planarGraph.RemoveNode(candidate);
							changed = true;
						}
					}
					pruneCursor.Advance();
				}
			}
			// Planar edges of rejected layout edges are dropped, so only accepted geometry
			// remains.
			IEdgeCursor removeCursor = planarGraph.GetEdgeCursor();
			while (removeCursor.IsValid)
			{
				Edge planarEdge = removeCursor.Edge;
				if (rejectedEdges.GetBoolValue(originalEdges.GetValue(planarEdge)))
				{
					planarGraph.RemoveEdge(planarEdge);
				}
				removeCursor.Advance();
			}
			// Each remaining point without a layout node gets a zero-size node at that point.
			// Degree four gets MarkOne and degree two MarkTwo, the kinds LogStatistics counts as
			// crossings and bends.
			INodeCursor dummyCursor = planarGraph.GetNodeCursor();
			while (dummyCursor.IsValid)
			{
				Vertex planarNode = dummyCursor.Node;
				if (originalNodes.GetValue(planarNode) == null)
				{
					Vertex dummy = graph.CreateNode();
					graph.SetSize(dummy, 0.0, 0.0);
					pointMap.SetObject(dummy, nodeInfo.GetValue(planarNode));
					object dummyLocation = nodeInfo.GetValue(planarNode);
					graph.SetCenter(dummy, new Point2(predicates.Negate(dummyLocation).ToDouble(), predicates.Reciprocal(dummyLocation).ToDouble()));
					originalNodes.SetObject(planarNode, dummy);
					if (planarNode.OutDegree == 4)
					{
						this.owner.MarkOne(dummy);
					}
					else if (planarNode.OutDegree == 2)
					{
						this.owner.MarkTwo(dummy);
					}
				}
				dummyCursor.Advance();
			}
			// The first face whose polygon has orientation 0 becomes the outer face; if none has
			// it, the first face is used.
			embedding.FindFaces();
			IDescriptor faceCursor = embedding.EnumerateFaces();
			while (faceCursor.IsValid)
			{
				Face face = faceCursor.GetEntry();
				ObjectLinkedList facePoints = new ObjectLinkedList();
				IEdgeCursor faceEdgeCursor = face.GetCursor();
				while (faceEdgeCursor.IsValid)
				{
					facePoints.Add(nodeInfo.GetValue(faceEdgeCursor.Edge.Source));
					faceEdgeCursor.Advance();
				}
				object[] polygon = facePoints.ToArray();
				PolygonRegion region = new PolygonRegion(polygon, true, predicates);
				int orientation = region.GetOrientation();
				if (orientation == 0)
				{
					embedding.SetOuterFace(face);
					break;
				}
				faceCursor.Advance();
			}
			if (embedding.OuterFace() == null && embedding.FaceCount() > 0)
			{
				embedding.SetOuterFace(embedding.EnumerateFaces().GetEntry());
			}
			// Rejected layout edges leave the graph and join removedEdges, so the caller routes
			// them again.
			IEdgeCursor rejectedCursor = graph.GetEdgeCursor();
			while (rejectedCursor.IsValid)
			{
				Edge edge = rejectedCursor.Edge;
				if (rejectedEdges.GetBoolValue(edge))
				{
					removedEdges.Add(edge);
					graph.RemoveEdgeSilently(edge);
				}
				rejectedCursor.Advance();
			}
			graph.RegisterEdgeMap(rejectedEdges);
			IMutablePropertyStore planarEdgeOf = graph.CreateEdgeMap();
			IMutablePropertyStore edgeRank = graph.CreateEdgeMap();
			IMutablePropertyStore layoutEdgeOf = planarGraph.CreateEdgeMap();
			// Unmarked planar edges are copied first. One running between two real nodes reuses
			// its layout edge; any other gets a new edge between the mapped nodes.
			IEdgeCursor copyCursor = planarGraph.GetEdgeCursor();
			while (copyCursor.IsValid)
			{
				Edge planarEdge = copyCursor.Edge;
				Vertex source = (Vertex)originalNodes.GetValue(planarEdge.Source);
				Vertex target = (Vertex)originalNodes.GetValue(planarEdge.Target);
				Edge layoutEdge = null;
				if (!embedding.IsEdgeMarked(planarEdge))
				{
					if (this.owner.IsUnmarked(source) && this.owner.IsUnmarked(target))
					{
						layoutEdge = (Edge)originalEdges.GetValue(planarEdge);
					}
					else
					{
						layoutEdge = graph.CreateEdge(source, target);
					}
					planarEdgeOf.SetObject(layoutEdge, planarEdge);
					layoutEdgeOf.SetObject(planarEdge, layoutEdge);
					edgeRank.SetInt(layoutEdge, edgeOrder.GetIntValue(planarEdge));
				}
				copyCursor.Advance();
			}
			// Marked planar edges come second because LinkTwins reads the twin's layout edge from
			// layoutEdgeOf, which the first pass fills for unmarked edges.
			IEdgeCursor markedCursor = planarGraph.GetEdgeCursor();
			while (markedCursor.IsValid)
			{
				Edge planarEdge = markedCursor.Edge;
				Vertex source = (Vertex)originalNodes.GetValue(planarEdge.Source);
				Vertex target = (Vertex)originalNodes.GetValue(planarEdge.Target);
				Edge layoutEdge = null;
				if (embedding.IsEdgeMarked(planarEdge))
				{
					layoutEdge = graph.CreateEdge(source, target);
					this.owner.MarkEdge(layoutEdge);
					this.owner.LinkTwins(layoutEdge, (Edge)layoutEdgeOf.GetValue(embedding.GetTwin(planarEdge)));
					planarEdgeOf.SetObject(layoutEdge, planarEdge);
					layoutEdgeOf.SetObject(planarEdge, layoutEdge);
					edgeRank.SetInt(layoutEdge, edgeOrder.GetIntValue(planarEdge));
				}
				markedCursor.Advance();
			}
			// Layout edges with no planar counterpart, such as originals now replaced by pieces
			// through dummies, are taken out.
			EdgeList2 unmatchedEdges = new EdgeList2();
			IEdgeCursor unmatchedCursor = graph.GetEdgeCursor();
			while (unmatchedCursor.IsValid)
			{
				Edge edge = unmatchedCursor.Edge;
				if (planarEdgeOf.GetValue(edge) == null)
				{
					unmatchedEdges.Add(edge);
					graph.RemoveEdgeSilently(edge);
				}
				unmatchedCursor.Advance();
			}
			// From each real node, walks the pieces through dummies to the next real node. At each
			// dummy it takes the edge that is not the twin of the one it arrived on and that
			// belongs to the same layout edge. The owner is then told that the layout edge was
			// split into this chain.
			INodeCursor pathCursor = graph.GetNodeCursor();
			while (pathCursor.IsValid)
			{
				Vertex start = pathCursor.Node;
				if (this.owner.IsUnmarked(start))
				{
					IEdgeCursor startEdges = start.EnumerateInEdgeList();
					while (startEdges.IsValid)
					{
						Edge current = startEdges.Edge;
						if (!this.owner.IsEdgeMarked(current) && !this.owner.IsUnmarked(current.Target))
						{
							EdgeList2 chain = new EdgeList2();
							Edge originalEdge = (Edge)originalEdges.GetValue(planarEdgeOf.GetValue(current));
							while (!this.owner.IsUnmarked(current.Target))
							{
								Vertex through = current.Target;
								chain.Add(current);
								Edge previous = current;
								IEdgeCursor nextCursor = through.EnumerateInEdgeList();
								while (nextCursor.IsValid)
								{
									current = nextCursor.Edge;
									if (current != this.owner.GetTwin(previous) && originalEdges.GetValue(planarEdgeOf.GetValue(current)) == originalEdge)
									{
										break;
									}
									nextCursor.Advance();
								}
							}
							chain.Add(current);
							this.owner.NotifyEdgeSplit(originalEdge, chain.EdgesToArray());
							this.owner.UpdateRecoveryPath(originalEdge, chain, FlagState.Value1);
						}
						startEdges.Advance();
					}
				}
				pathCursor.Advance();
			}
			// Sorting by edgeRank makes each node's edges follow the embedding's order around the
			// matching planar node.
			IComparer edgeComparer = new Planarizer2.EdgeOrderComparer(this, edgeRank);
			INodeCursor sortCursor = graph.GetNodeCursor();
			while (sortCursor.IsValid)
			{
				Vertex node = sortCursor.Node;
				node.SortOutEdges(edgeComparer);
				sortCursor.Advance();
			}
			// Carries the embedding's outer face over to the owner through the layout edge of that
			// face's first edge.
			if (embedding.OuterFace() != null)
			{
				this.owner.FindFaces();
				Edge outerEdge = embedding.OuterFace().GetCursor().Edge;
				this.owner.SetOuterFace(this.owner.GetFace((Edge)layoutEdgeOf.GetValue(outerEdge)));
			}
			// Walks each edge from a real node through degree-two dummies for as long as IsEqual
			// holds for the node's box and the dummy's point. RemoveCrossing removes each such
			// dummy. The last dummy's point becomes the source port, the source point of the next
			// edge beyond it becomes the target port, and both are mirrored on the twin.
			if (this.enabled)
			{
				INodeCursor vertexCursor = graph.GetNodeCursor();
				while (vertexCursor.IsValid)
				{
					Vertex vertex = vertexCursor.Node;
					if (this.owner.IsUnmarked(vertex))
					{
						EdgeList2 vertexEdges = new EdgeList2(vertex.EnumerateInEdgeList());
						IEdgeCursor vertexEdgeCursor = vertexEdges.GetCursor2();
						while (vertexEdgeCursor.IsValid)
						{
							Edge current = vertexEdgeCursor.Edge;
							object point = pointMap.GetValue(vertex);
							Point2 sourcePort = null;
							Point2 targetPort = null;
							object box = boxMap.GetValue(vertex);
							while (this.owner.IsMarkedTwo(current.Target))
							{
								Vertex bendNode = current.Target;
								point = pointMap.GetValue(bendNode);
								if (!predicates.IsEqual(box, point))
								{
									break;
								}
								Edge otherEdge = (current == bendNode.FirstInEdge) ? bendNode.LastInEdge : bendNode.FirstInEdge;
								targetPort = graph.GetSourcePointAbs(otherEdge);
								// RemoveCrossing returns the merged edge, which may run the other
								// way; the twin is taken then, so current always leaves vertex.
								current = this.owner.RemoveCrossing(bendNode);
								if (current.Source != vertex)
								{
									current = this.owner.GetTwin(current);
								}
								sourcePort = new Point2(predicates.Negate(point).ToDouble(), predicates.Reciprocal(point).ToDouble());
							}
							if (sourcePort != null)
							{
								graph.SetSourcePointAbs(current, sourcePort);
								graph.SetTargetPointAbs(this.owner.GetTwin(current), sourcePort);
							}
							if (targetPort != null)
							{
								graph.SetTargetPointAbs(current, targetPort);
								graph.SetSourcePointAbs(this.owner.GetTwin(current), targetPort);
							}
							vertexEdgeCursor.Advance();
						}
					}
					vertexCursor.Advance();
				}
			}
			else
			{
				// Without ports every degree-two dummy is removed, leaving only the degree-four
				// ones.
				INodeCursor crossingCursor = graph.GetNodeCursor();
				while (crossingCursor.IsValid)
				{
					Vertex node = crossingCursor.Node;
					if (this.owner.IsMarkedTwo(node))
					{
						this.owner.RemoveCrossing(node);
					}
					crossingCursor.Advance();
				}
			}
			// The temporary maps are registered back once nothing below reads them.
			planarGraph.RegisterNodeMap(nodeInfo);
			planarGraph.RegisterNodeMap(originalNodes);
			planarGraph.RegisterEdgeMap(edgeInfo);
			planarGraph.RegisterEdgeMap(originalEdges);
			planarGraph.RegisterEdgeMap(edgeOrder);
			planarGraph.RegisterEdgeMap(layoutEdgeOf);
			graph.RegisterNodeMap(pointMap);
			graph.RegisterNodeMap(boxMap);
			// Removed nodes stay in the graph from here on. Removed edges come back only while the
			// three edge maps are registered, then are taken out again, so on return the caller
			// still finds them outside the graph.
			INodeCursor restoreNodeCursor = removedNodes.GetNodeCursor();
			while (restoreNodeCursor.IsValid)
			{
				graph.AddNodeSilently(restoreNodeCursor.Node);
				restoreNodeCursor.Advance();
			}
			IEdgeCursor restoreEdgeCursor = removedEdges.GetCursor2();
			while (restoreEdgeCursor.IsValid)
			{
				graph.AddEdgeSilently(restoreEdgeCursor.Edge);
				restoreEdgeCursor.Advance();
			}
			graph.RegisterEdgeMap(segmentMap);
			graph.RegisterEdgeMap(edgeRank);
			graph.RegisterEdgeMap(planarEdgeOf);
			IEdgeCursor hideCursor = removedEdges.GetCursor2();
			while (hideCursor.IsValid)
			{
				graph.RemoveEdgeSilently(hideCursor.Edge);
				hideCursor.Advance();
			}
			// Last, the marked edges of the temporary embedding are removed.
			embedding.RemoveMarkedEdges();
		}

		/// <summary>
		/// Finishes the owner's recovery of split edges, then removes its marked edges.
		/// </summary>
		public virtual void Collapse()
		{
			this.owner.FinishRecovery();
			this.owner.RemoveMarkedEdges();
		}

		/// <summary>
		/// Static, so it works on any layout graph; each node is handled independently with the
		/// shared predicate factory.
		/// </summary>
		public static void ProcessNodes(LayoutGraph graph)
		{
			ExpansionPredicates predicates = ExpansionPredicates.Instance();
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				Planarizer2.ProcessNode(graph, node, predicates);
				nodeCursor.Advance();
			}
		}

		/// <summary>
		/// Groups the bent edges at node by the rounded point their end segment starts from, and by
		/// the side IsBetween picks from the next point. Where a point holds two or more segments,
		/// each side is sorted and its edges get growing perpendicular offsets, one side negative
		/// and the other positive. E.g. degree 4 gives step 0.25, so three upper segments move by
		/// -0.25, -0.5 and -0.75 times their perpendicular vectors.
		/// </summary>
		private static void ProcessNode(LayoutGraph graph, Vertex node, IExpressionFactory factory)
		{
			HashMap upperGroups = new HashMap();
			HashMap lowerGroups = new HashMap();
			HashMap firstSegmentEdges = new HashMap();
			HashMap lastSegmentEdges = new HashMap();
			IObjectSet anchors = new HashSet();
			IEdgeCursor firstCursor = node.EnumerateInEdgeList();
			while (firstCursor.IsValid)
			{
				Edge edge = firstCursor.Edge;
				Point2[] points = graph.GetPath(edge).ToArray();
				object segment = Planarizer2.RegisterSegment(points, factory, upperGroups, lowerGroups, anchors);
				if (segment != null)
				{
					firstSegmentEdges.Put(segment, edge);
				}
				firstCursor.Advance();
			}
			// These paths are reversed, so the registered segment is the edge's last one, which
			// OffsetSegments moves through the target point and last bend. The first list
			// registers the first segment, which moves through the source point and first bend.
			IEdgeCursor secondCursor = node.EnumerateOutEdgeList();
			while (secondCursor.IsValid)
			{
				Edge edge = secondCursor.Edge;
				Point2[] points = graph.GetPath(edge).Reversed().ToArray();
				object segment = Planarizer2.RegisterSegment(points, factory, upperGroups, lowerGroups, anchors);
				if (segment != null)
				{
					lastSegmentEdges.Put(segment, edge);
				}
				secondCursor.Advance();
			}
			IObjectIterator anchorIterator = anchors.GetIterator();
			while (anchorIterator.HasNext)
			{
				object anchor = anchorIterator.Next();
				ObjectList upper = (ObjectList)upperGroups.Get(anchor);
				ObjectList lower = (ObjectList)lowerGroups.Get(anchor);
				// A missing side uses the shared empty list, which is only read or sorted here.
				if (upper == null)
				{
					upper = Planarizer2.EmptyList;
				}
				if (lower == null)
				{
					lower = Planarizer2.EmptyList;
				}
				if (upper.Count + lower.Count >= 2)
				{
					CollectionUtils.SortListWith(upper, new Planarizer2.UpperSideComparer(factory));
					CollectionUtils.SortListWith(lower, new Planarizer2.LowerSideComparer(factory));
					double step = 1.0 / node.Degree;
					Planarizer2.OffsetSegments(upper, factory, -step, lastSegmentEdges, graph, firstSegmentEdges);
					Planarizer2.OffsetSegments(lower, factory, step, lastSegmentEdges, graph, firstSegmentEdges);
				}
			}
		}

		/// <summary>
		/// The segment at position i moves by (i + 1) times offset along the perpendicular of a
		/// vector built from it. The edge end and the adjacent bend get the same shift.
		/// </summary>
		private static void OffsetSegments(ObjectList group, IExpressionFactory factory, double offset, IMap endEdges, LayoutGraph graph, IMap startEdges)
		{
			int index = 0;
			while (index < group.Count)
			{
				object segment = group.GetElementAt(index);
				Vector shift = new Vector(factory.Negate(factory.Square(segment)).ToDouble(), factory.Reciprocal(factory.Square(segment)).ToDouble(), factory.Negate(factory.Abs(segment)).ToDouble(), factory.Reciprocal(factory.Abs(segment)).ToDouble());
				shift = Vector.Perpendicular(shift);
				shift.Scale(((double)index + 1.0) * offset);
				if (endEdges.Get(segment) != null)
				{
					Edge endEdge = (Edge)endEdges.Get(segment);
					Point2 endPoint = graph.GetTargetPointAbs(endEdge);
					graph.SetTargetPointAbs(endEdge, Vector.Add(endPoint, shift));
					int lastIndex = graph.GetEdgeLayout(endEdge).GetPointCount() - 1;
					Point2 lastBend = graph.GetEdgeLayout(endEdge).GetPoint(lastIndex);
					lastBend = Vector.Add(lastBend, shift);
					graph.GetEdgeLayout(endEdge).SetPoint(lastIndex, lastBend.X, lastBend.Y);
				}
				if (startEdges.Get(segment) != null)
				{
					Edge startEdge = (Edge)startEdges.Get(segment);
					Point2 startPoint = graph.GetSourcePointAbs(startEdge);
					graph.SetSourcePointAbs(startEdge, Vector.Add(startPoint, shift));
					Point2 firstBend = graph.GetEdgeLayout(startEdge).GetPoint(0);
					firstBend = Vector.Add(firstBend, shift);
					graph.GetEdgeLayout(startEdge).SetPoint(0, firstBend.X, firstBend.Y);
				}
				index++;
			}
		}

		/// <summary>
		/// Returns null for a two-point path, which has no bend to group by. Otherwise the segment
		/// through the first two rounded points joins the group keyed by the first point, upper
		/// when IsBetween holds for the third point. A new group always takes it and records the
		/// anchor; an existing group takes it only when IsInRange holds for its head. A refused
		/// segment is still returned but is never offset.
		/// </summary>
		private static object RegisterSegment(Point2[] points, IExpressionFactory factory, IMap upperGroups, IMap lowerGroups, IObjectSet anchors)
		{
			if (points.Length == 2)
			{
				return null;
			}
			object first = Planarizer2.ToRoundedPoint(points[0], factory);
			object second = Planarizer2.ToRoundedPoint(points[1], factory);
			object segment = factory.Multiply(first, second);
			bool upper = false;
			if (points.Length > 2)
			{
				object third = Planarizer2.ToRoundedPoint(points[2], factory);
				upper = factory.IsBetween(first, second, third);
			}
			ObjectList group = upper ? ((ObjectList)upperGroups.Get(first)) : ((ObjectList)lowerGroups.Get(first));
			if (group == null)
			{
				group = new ObjectList();
				group.Add(segment);
				if (upper)
				{
					upperGroups.Put(first, group);
				}
				else
				{
					lowerGroups.Put(first, group);
				}
				anchors.Add(first);
			}
			else
			{
				object head = group.GetElementAt(0);
				if (factory.IsInRange(factory.Abs(head), first, second))
				{
					group.Add(segment);
				}
			}
			return segment;
		}

		private static object ToRoundedPoint(Point2 point, IExpressionFactory factory)
		{
			return Planarizer2.CreateRoundedPoint(point.X, point.Y, factory);
		}

		/// <summary>
		/// Rounds half up to two decimals, so nearby values become one map key: 12.346 gives 1234.6
		/// + 0.5 floored to 1235, hence 12.35; 3.14159 gives 3.14. The point is then normalized.
		/// </summary>
		private static object CreateRoundedPoint(double x, double y, IExpressionFactory factory)
		{
			double roundedX = (double)((int)Math.Floor(100.0 * x + 0.5)) / 100.0;
			double roundedY = (double)((int)Math.Floor(100.0 * y + 0.5)) / 100.0;
			HomogeneousPoint point = (HomogeneousPoint)factory.Create(roundedX, roundedY);
			point.Normalize();
			return point;
		}

		/// <summary>
		/// Counts nodes by owner marking: unmarked as vertices, MarkedTwo as bends, MarkedOne as
		/// crossings.
		/// </summary>
		protected virtual void LogStatistics()
		{
			int vertices = 0;
			int bends = 0;
			int crossings = 0;
			INodeCursor nodeCursor = this.owner.Graph().GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				if (this.owner.IsUnmarked(node))
				{
					vertices++;
				}
				if (this.owner.IsMarkedTwo(node))
				{
					bends++;
				}
				if (this.owner.IsMarkedOne(node))
				{
					crossings++;
				}
				nodeCursor.Advance();
			}
			Logger.ErrorLine("Nodes: " + this.owner.Graph().NodeCount);
			Logger.ErrorLine("  Vertices: " + vertices);
			Logger.ErrorLine("  Bends: " + bends);
			Logger.ErrorLine("  Crossings: " + crossings);
		}

		/// <summary>
		/// Shared empty group used by ProcessNode for a side with no segments; it must stay empty.
		/// </summary>
		private static readonly ObjectList EmptyList = new ObjectList();

		private EdgeRecoverer owner;

		private IMutablePropertyStore edgeSelection;

		private IMutableStore nodeSelection;

		private bool enabled;

		/// <summary>
		/// Sorts segments in descending order of the factory's Invert value; LowerSideComparer
		/// applies the same rule.
		/// </summary>
		private sealed class UpperSideComparer : IComparer
		{
			public UpperSideComparer(IExpressionFactory factory)
			{
				this.factory = factory;
			}

			int IComparer.Compare(object x, object y)
			{
				return this.factory.Invert(y).CompareTo(this.factory.Invert(x));
			}

			private readonly IExpressionFactory factory;
		}

		private sealed class LowerSideComparer : IComparer
		{
			public LowerSideComparer(IExpressionFactory factory)
			{
				this.factory = factory;
			}

			int IComparer.Compare(object x, object y)
			{
				return this.factory.Invert(y).CompareTo(this.factory.Invert(x));
			}

			private readonly IExpressionFactory factory;
		}

		/// <summary>
		/// Orders edges ascending by their integer rank from the given map; equal ranks compare as
		/// 0.
		/// </summary>
		internal class EdgeOrderComparer : IComparer
		{
			public EdgeOrderComparer(Planarizer2 planarizer, IMutablePropertyStore order)
			{
				this.planarizer = planarizer;
				this.order = order;
			}

			int IComparer.Compare(object x, object y)
			{
				double difference = this.order.GetIntValue(x) - this.order.GetIntValue(y);
				if (difference < 0.0)
				{
					return -1;
				}
				if (difference > 0.0)
				{
					return 1;
				}
				return 0;
			}

			private IMutablePropertyStore order;

			private readonly Planarizer2 planarizer;
		}
	}
}
