/*
 * Assigns the nodes of a layout graph to layers while honoring per-node layer constraints (top,
 * bottom, same layer, above or below by a distance) and optional per-edge weights. Measure
 * collapses each original node into a representative node of a separate constraint graph, layers
 * that graph with the core layerer, inserts a helper node per original edge, then solves each
 * constraint-graph component with FlowSolver using minLengths and flowWeights. The solved values
 * are copied to the original nodes grouped under each representative and compacted by
 * GivenLayersLayerer. Constraints come from the nested ConstraintFactory, which registers its map
 * on the graph under LayerConstraintsKey. EdgeReversal turns around edges that point to a lower
 * layer, and GivenLayersLayerer also layers graphs from given integer ids.
 */
using System;
using GraphLayout;
using GraphAlgorithms;
using App.Maps;
using App.Grid.Layout;
using Algorithms;

namespace Hierarchic.Layering {
	internal class ConstraintLayerer : IDistanceCalculator, IRouter {
		/// <summary>
		/// ConstraintFactory registers a constant provider under this key, and Measure asks that
		/// provider for the value at the same key to get the map of per-node constraint lists.
		/// </summary>
		public static readonly object LayerConstraintsKey = "y.layout.hierarchic.ConstraintLayerer.ConstraintFactory.LAYER_CONSTRAINTS_MEMENTO_DPKEY";
		/// <summary>
		/// Representative of the first node seen with a Top constraint; later Top nodes are merged
		/// into it, and LayerComponents gives it layer -1.
		/// </summary>
		private Vertex topNode;
		/// <summary>
		/// Representative of the first Bottom-constrained node; later Bottom nodes are merged into
		/// it, and LayerComponents gives it the core layer count plus one.
		/// </summary>
		private Vertex bottomNode;
		/// <summary>
		/// One constraint-graph node per original edge that joins distinct representatives not
		/// already linked by a constraint edge.
		/// </summary>
		private NodeList helperNodes;
		private IDistanceCalculator coreLayerer = new TopologicalLayerer();
		private ITypedAccessor constraintsProvider;
		/// <summary>
		/// Maps a node id (or the node itself when no NodeIdKey provider exists) to its node, so
		/// constraint targets can be resolved; cleared at the end of Measure.
		/// </summary>
		private HashMap nodesById;
		private LayoutGraph constraintGraph;
		private IMutablePropertyStore flowWeights;
		private IMutablePropertyStore minLengths;
		/// <summary>
		/// Constraint-graph node to the NodeList of original nodes it stands for; helper nodes have
		/// no list.
		/// </summary>
		private IMutableStore groupedNodes;
		/// <summary>
		/// Layer that the core layerer gives each representative, used to decide which end of an
		/// edge its helper node treats as upper.
		/// </summary>
		private IMutableStore componentLayers;
		/// <summary>
		/// Original node to its constraint-graph representative; nodes forced into one layer share
		/// a representative.
		/// </summary>
		private IMutableStore representatives;
		public static readonly string EdgeWeightsKey = "y.layout.hierarchic.ConstraintLayerer.EDGE_WEIGHTS_DPKEY";
		/// <summary>
		/// Cleared as soon as any node has a constraint list, even an empty one.
		/// </summary>
		private bool noConstraints = true;
		private ITypedAccessor userEdgeWeights;
		/// <summary>
		/// Flow weight of the helper edges; counts the distance constraints and then grows by the
		/// edge count plus 10 in BuildHelperNodes.
		/// </summary>
		private int heavyWeight;
		private EdgeList2 crossComponentEdges;
		private EdgeList2 sameComponentEdges;
		/// <summary>
		/// When false, Measure runs a second solve that pushes the two ends of each same-layer edge
		/// into different layers.
		/// </summary>
		private bool allowSameLayerEdges;

		public ConstraintLayerer(IDistanceCalculator coreLayerer) {
			this.coreLayerer = coreLayerer;
			return;
		}

		/// <summary>
		/// The chained constructor installs the TopologicalLayerer, and this body then sets its
		/// ranking policy.
		/// </summary>
		public ConstraintLayerer() : this(new TopologicalLayerer()) {
			((TopologicalLayerer)coreLayerer).RankingPolicy = PlacementPriority.High;
			return;
		}

		public virtual IDistanceCalculator CoreLayerer {
			get => coreLayerer;
			set {
				coreLayerer = value;
				return;
			}
		}

		public virtual bool AllowSameLayerEdges {
			get => allowSameLayerEdges;
			set {
				allowSameLayerEdges = value;
				return;
			}
		}

		/// <summary>
		/// Returns the number of layers, writes each node's layer into layers, and appends to
		/// reversedEdges the edges it turned around so all edges point downward.
		/// </summary>
		public virtual int Measure(LayoutGraph graph, IMutableStore layers,
		EdgeList2 reversedEdges) {
			constraintGraph = new GraphBuilder();
			// The provider is asked for the value at its own key; with ConstraintFactory that
			// value is the whole constraint map.
			ITypedAccessor a = graph.GetDataProvider(LayerConstraintsKey);
			if (a != null) {
				constraintsProvider = (ITypedAccessor)(a.GetValue(LayerConstraintsKey));
			} else {
				constraintsProvider = null;
			}

			ITypedAccessor b = graph.GetDataProvider(LayouterKeys.NodeIdKey);
			nodesById = new HashMap();
			userEdgeWeights = graph.GetDataProvider(EdgeWeightsKey);
			representatives = graph.CreateNodeMap();
			groupedNodes = constraintGraph.CreateNodeMap();
			heavyWeight = 0;
			// Ids from the NodeIdKey provider become the lookup keys for constraint targets;
			// without it nodes serve as their own keys.
			if (b != null) {
				INodeCursor c = graph.GetNodeCursor();
				while (c.IsValid) {
					Vertex d = c.Node;
					object e = b.GetValue(d);
					nodesById.Put(e, d);
					c.Advance();
				}
			} else {
				INodeCursor g = graph.GetNodeCursor();
				while (g.IsValid) {
					Vertex h = g.Node;
					nodesById.Put(h, h);
					g.Advance();
				}
			}

			BuildConstraintGraph(graph);
			// Without constraints or edge weights the constraint graph is built but unused, and
			// layering falls back to the core layerer per component.
			if (noConstraints && userEdgeWeights == null) {
				graph.RegisterNodeMap(representatives);
				return LayerWithoutConstraints(graph, layers, reversedEdges);
			}

			ValidateNoCycles();
			// The steps below must run in this order: LayerComponents fills componentLayers and
			// the edge lists that BuildHelperNodes reads, and helper nodes must exist before
			// AssignLayers solves.
			LayerComponents(graph);
			BuildHelperNodes(graph);
			int k = AssignLayers(graph, layers);
			// The first solve may put both ends of an edge into one layer; the second solve runs
			// after SeparateSameLayerNodes has added extra ordering edges.
			if (!allowSameLayerEdges) {
				SeparateSameLayerNodes(graph, layers);
				k = AssignLayers(graph, layers);
			}

			ReverseBackwardEdges(graph, layers, reversedEdges);
			graph.RegisterNodeMap(representatives);
			nodesById.Clear();
			return k;
		}

		/// <summary>
		/// Replaces every helper node with direct edges that keep the layer gaps of the first
		/// solve, and adds unit-length edges between representatives that ended up in one layer.
		/// </summary>
		private void SeparateSameLayerNodes(LayoutGraph graph, IMutableStore layers) {
			NodeList a = new NodeList();
			int b = 0;
			HashMap c = new HashMap();
			HashMap d = new HashMap();
			// The two neighbors are read before the helpers are removed, since removal also
			// removes the helper edges.
			INodeCursor e = helperNodes.GetNodeCursor();
			while (e.IsValid) {
				Vertex g = e.Node;
				INodeCursor h = g.EnumerateNeighborNodes();
				Vertex i = h.Node;
				h.Advance();
				Vertex j = h.Node;
				c.Put(g, i);
				d.Put(g, j);
				e.Advance();
			}

			INodeCursor k = helperNodes.GetNodeCursor();
			while (k.IsValid) {
				Vertex m = k.Node;
				constraintGraph.RemoveNode(m);
				k.Advance();
			}

			INodeCursor n = helperNodes.GetNodeCursor();
			while (n.IsValid) {
				Vertex o = n.Node;
				Vertex p = (Vertex)(c.Get(o));
				Vertex q = (Vertex)(d.Get(o));
				// A representative's layer is read from the first original node in its group; all
				// grouped nodes got the same value in AssignLayers.
				int r = layers.GetIntValue(((NodeList)
				(groupedNodes.GetValue(p))).GetFirstNode());
				int s = layers.GetIntValue(((NodeList)
				(groupedNodes.GetValue(q))).GetFirstNode());
				if (((object)p) != ((object)q)) {
					if (r == s) {
						a.Add((object)(o));
					} else if (r < s) {
						// The gap from the first solve becomes a minimum length, e.g. layers 2 and
						// 5 give an edge p to q with minLengths 3 and weight 1.
						if (p.FindOutEdgeTo(q) == null) {
							Edge t = constraintGraph.CreateEdge(p, q);
							minLengths.SetInt(t, s - r);
							flowWeights.SetInt(t, 1);
							b++;
						}
					} else {
						if (p.FindInEdgeFrom(q) == null) {
							Edge u = constraintGraph.CreateEdge(q, p);
							minLengths.SetInt(u, r - s);
							flowWeights.SetInt(u, 1);
							b++;
						}
					}
				}

				n.Advance();
			}

			// Positions in a topological order of the constraint graph decide which same-layer end
			// goes above, so the new edges follow that order.
			IMutableStore v = constraintGraph.CreateNodeMap();
			GraphSorting.SetValuesByPosition(GraphSorting.TopologicalSort(constraintGraph), v);
			INodeCursor w = a.GetNodeCursor();
			while (w.IsValid) {
				Vertex y = w.Node;
				Vertex z = (Vertex)(c.Get(y));
				int @as = v.GetIntValue(z);
				Vertex by = (Vertex)(d.Get(y));
				int ca = v.GetIntValue(by);
				if (@as <= ca) {
					if (z.FindOutEdgeTo(by) == null) {
						Edge cb = constraintGraph.CreateEdge(z, by);
						minLengths.SetInt(cb, 1);
						// Weight 100 against weight 1 on the gap-keeping edges makes the solver
						// favor keeping these pairs only one layer apart.
						flowWeights.SetInt(cb, 100);
						b++;
					}
				} else {
					if (z.FindInEdgeFrom(by) == null) {
						Edge cc = constraintGraph.CreateEdge(by, z);
						minLengths.SetInt(cc, 1);
						flowWeights.SetInt(cc, 100);
						b++;
					}
				}

				w.Advance();
			}

			constraintGraph.RegisterNodeMap(v);
			return;
		}

		private void ReverseBackwardEdges(LayoutGraph graph, IMutableStore layers,
		EdgeList2 reversedEdges) {
			reversedEdges.AddAll(EdgeReversal.RemoveBackwardEdges(graph, layers));
			return;
		}

		private void BuildHelperNodes(LayoutGraph graph) {
			helperNodes = new NodeList();
			// heavyWeight already counts the Above and Below constraints; adding the edge count
			// plus 10 makes it exceed the count of all edges.
			heavyWeight += graph.EdgeTally + 10;
			IEdgeCursor a = sameComponentEdges.GetCursor2();
			while (a.IsValid) {
				Edge b = a.Edge;
				Vertex c = (Vertex)(representatives.GetValue(b.Source));
				Vertex d = (Vertex)(representatives.GetValue(b.Target));
				// Same-component edges get their helpers before cross-component edges, so repeated
				// pairs first raise weights of existing edges.
				AddEdgeConstraint(c, d, b, false);
				a.Advance();
			}

			IEdgeCursor h = crossComponentEdges.GetCursor2();
			while (h.IsValid) {
				Edge i = h.Edge;
				Vertex j = (Vertex)(representatives.GetValue(i.Source));
				Vertex k = (Vertex)(representatives.GetValue(i.Target));
				AddEdgeConstraint(j, k, i, true);
				h.Advance();
			}

			return;
		}

		/// <summary>
		/// Turns one original edge into a constraint between the representatives of its ends,
		/// oriented by componentLayers.
		/// </summary>
		private void AddEdgeConstraint(Vertex source, Vertex target,
		Edge originalEdge, bool crossComponent) {
			int a = componentLayers.GetIntValue(source);
			int b = componentLayers.GetIntValue(target);
			Edge c = source.FindEdgeBetween(target);
			// If any edge already joins the two representatives in either direction, only its flow
			// weight is raised to the larger of the current weight and this edge's weight (1
			// without user weights).
			if (c != null) {
				int d = Math.Max(userEdgeWeights == null ? 1 : userEdgeWeights.GetIntValue(originalEdge),
				flowWeights.GetIntValue(c));
				flowWeights.SetInt(c, d);
				return;
			}

			// Both ends share a representative and so a layer, which needs no constraint.
			if (((object)source) == ((object)target)) {
				return;
			}

			// Lower componentLayers value goes first as upper; equal values produce a same-layer
			// helper with zero-length, heavy-weight edges to both ends.
			if (a < b) {
				AddHelperNode(source, target, originalEdge, false, false);
			} else if (a == b) {
				AddHelperNode(source, target, originalEdge, true, true);
			} else {
				AddHelperNode(target, source, originalEdge, false, true);
			}

			return;
		}

		/// <summary>
		/// Creates a helper node with an edge to upper and one to lower; the upper edge always has
		/// length at least 0 and weight heavyWeight.
		/// </summary>
		private void AddHelperNode(Vertex upper, Vertex lower,
		Edge originalEdge, bool sameLayer, bool reversed) {
			Vertex a = constraintGraph.CreateNode();
			helperNodes.Add((object)(a));
			Edge b = constraintGraph.CreateEdge(a, upper);
			int c = userEdgeWeights == null ? 1 : userEdgeWeights.GetIntValue(originalEdge);
			flowWeights.SetInt(b, heavyWeight);
			minLengths.SetInt(b, 0);
			Edge d = constraintGraph.CreateEdge(a, lower);
			flowWeights.SetInt(d, sameLayer ? heavyWeight : c);
			// For different layers the lower edge demands at least one more layer than the upper
			// edge and carries the edge's own weight.
			minLengths.SetInt(d, sameLayer ? 0 : 1);
			return;
		}

		/// <summary>
		/// Runs the core layerer on the constraint graph, temporarily joined by one edge per
		/// original edge and by edges linking its components, to get componentLayers, then removes
		/// those temporary edges.
		/// </summary>
		private void LayerComponents(Graph2 graph) {
			componentLayers = constraintGraph.CreateNodeMap();
			crossComponentEdges = new EdgeList2();
			sameComponentEdges = new EdgeList2();
			EdgeList2 a = new EdgeList2();
			EdgeList2 b = new EdgeList2();
			GraphMutator c = new GraphMutator(constraintGraph);
			// Edges at the top and bottom nodes are queued with a GraphMutator here and handled by
			// ProcessPending after the core layering.
			if (topNode != null) {
				c.AddEdgeCursor(topNode.EnumerateIncidentEdges());
			}

			if (bottomNode != null) {
				c.AddEdgeCursor(bottomNode.EnumerateIncidentEdges());
			}

			IMutableStore d = constraintGraph.CreateNodeMap();
			ComponentAlgorithms.AssignComponents(constraintGraph, d);
			// Component ids are taken before the original edges are added, so an edge is
			// cross-component when its ends lie in different constraint components.
			IEdgeCursor e = graph.GetEdgeCursor();
			while (e.IsValid) {
				Edge g = e.Edge;
				Vertex h = (Vertex)(representatives.GetValue(g.Source));
				Vertex i = (Vertex)(representatives.GetValue(g.Target));
				if (((object)h) != ((object)i)) {
					int j = d.GetIntValue(h);
					int k = d.GetIntValue(i);
					Edge m = constraintGraph.CreateEdge(h, i);
					b.Add((object)(m));
					if (j != k) {
						crossComponentEdges.Add((object)g);
					} else {
						sameComponentEdges.Add((object)g);
					}
				}

				e.Advance();
			}

			b.AddAll(ComponentAlgorithms.ConnectComponents(constraintGraph));
			// The core layerer may reverse edges; those listed in a are reversed back so the
			// constraint edges keep their direction.
			int n = coreLayerer.Measure(constraintGraph, componentLayers, a);
			IEdgeCursor o = a.GetCursor2();
			while (o.IsValid) {
				Edge p = o.Edge;
				constraintGraph.ReverseEdge(p);
				o.Advance();
			}

			IEdgeCursor q = b.GetCursor2();
			while (q.IsValid) {
				Edge r = q.Edge;
				constraintGraph.RemoveEdge(r);
				q.Advance();
			}

			c.ProcessPending();
			if (topNode != null) {
				componentLayers.SetInt(topNode, -1);
			}

			// The bottom node is placed one layer past the core layer count and the top node one
			// layer before 0.
			if (bottomNode != null) {
				componentLayers.SetInt(bottomNode, n + 1);
			}

			constraintGraph.RegisterNodeMap(d);
			return;
		}

		/// <summary>
		/// Solves each constraint-graph component separately with FlowSolver, copies the value of
		/// each representative to its grouped original nodes, and compacts the values into
		/// consecutive layers.
		/// </summary>
		private int AssignLayers(LayoutGraph graph, IMutableStore layers) {
			IMutableStore a = constraintGraph.CreateNodeMap();
			IMutableStore b = graph.CreateNodeMap();
			IMutableStore c = constraintGraph.CreateNodeMap();
			int d = ComponentAlgorithms.AssignComponents(constraintGraph, c);
			PartitionIndex e = new PartitionIndex(constraintGraph, c);
			for (int g = 0; g < d; g++) {
				e.HideOtherPartitions((object)(g));
				FlowSolver.ComputeMaxFlow(constraintGraph, a, flowWeights, minLengths);
				INodeCursor h = constraintGraph.GetNodeCursor();
				while (h.IsValid) {
					Vertex i = h.Node;
					int j = a.GetIntValue(i);
					NodeList k = (NodeList)(groupedNodes.GetValue(i));
					// Helper nodes have no grouped list and get no layer.
					if (k != null) {
						INodeCursor m = k.GetNodeCursor();
						while (m.IsValid) {
							Vertex n = m.Node;
							b.SetInt(n, j);
							m.Advance();
						}
					}

					h.Advance();
				}
			}

			// Gaps left by helper nodes or unused values are closed here, so layers become 0-based
			// and consecutive.
			int p = new GivenLayersLayerer().CompactLayers(graph, b, layers);
			graph.RegisterNodeMap(b);
			constraintGraph.RegisterNodeMap(a);
			constraintGraph.RegisterNodeMap(c);
			e.RestoreAll();
			return p;
		}

		/// <summary>
		/// Runs the core layerer on each connected component with the other components hidden, all
		/// writing into the same layers map, and returns the largest layer count seen.
		/// </summary>
		private int LayerWithoutConstraints(LayoutGraph graph, IMutableStore layers,
		EdgeList2 reversedEdges) {
			IMutableStore a = graph.CreateNodeMap();
			int b = ComponentAlgorithms.AssignComponents(graph, a);
			PartitionIndex c = new PartitionIndex(graph, a);
			int d = 0;
			for (int e = 0; e < b; e++) {
				c.HideOtherPartitions((object)(e));
				d = Math.Max(d,
				coreLayerer.Measure(graph, layers, reversedEdges));
			}

			c.RestoreAll();
			graph.RegisterNodeMap(a);
			return d;
		}

		/// <summary>
		/// Throws ArgumentException when GraphPredicates.IsConnected reports false for the
		/// constraint graph; subclasses may override this check.
		/// </summary>
		protected virtual void ValidateNoCycles() {
			if (!GraphPredicates.IsConnected(constraintGraph)) {
				throw new ArgumentException("Circular constraints detected");
			}

			return;
		}

		/// <summary>
		/// Creates representatives for all original nodes, turns every constraint record into edges
		/// with minLengths and flowWeights, links top and bottom nodes to all others, then merges
		/// nodes joined by same-layer, extra-top or extra-bottom edges.
		/// </summary>
		private void BuildConstraintGraph(LayoutGraph graph) {
			// Marks the edges in c as merge edges, which are removed instead of kept as
			// constraints.
			IMutablePropertyStore a = constraintGraph.CreateEdgeMap();
			flowWeights = constraintGraph.CreateEdgeMap();
			minLengths = constraintGraph.CreateEdgeMap();
			ITypedAccessor b = graph.GetDataProvider(LayouterKeys.NodeIdKey);
			EdgeList2 c = new EdgeList2();
			// d marks Bottom-constrained representatives and e marks Top-constrained ones.
			IMutableStore d = constraintGraph.CreateNodeMap();
			IMutableStore e = constraintGraph.CreateNodeMap();
			IMutableStore h = constraintGraph.CreateNodeMap();
			topNode = null;
			bottomNode = null;
			noConstraints = true;
			INodeCursor i = graph.GetNodeCursor();
			while (i.IsValid) {
				Vertex j = i.Node;
				Vertex k = GetRepresentative(j);
				if (constraintsProvider != null) {
					// Constraint lists are keyed by node id when a NodeIdKey provider exists,
					// otherwise by the node.
					ObjectLinkedList n = (ObjectLinkedList)(constraintsProvider
					.GetValue(b != null ? b.GetValue(j) : j));
					if (n != null) {
						noConstraints = false;
						GraphAlgorithms.ICursor p = n.GetCursor();
						while (p.IsValid) {
							object q = p.Current;
							if (q is ConstraintRecord) {
								ConstraintRecord r = (ConstraintRecord)(q);
								object t = r.Target();
								// A target that maps to no node gives a null representative, and
								// the distance and same-layer cases then skip the record.
								Vertex u = (Vertex)(nodesById.Get(t));
								Vertex v = GetRepresentative(u);
								int w = 0;
								switch (r.Kind()) {
								case ConstraintRecord.Bottom:
									if (k != null) {
										if (bottomNode == null) {
											bottomNode = k;
										} else {
											Edge x = constraintGraph.CreateEdge(k, bottomNode);
											c.Add((object)(x));
											a.SetBool(x, true);
										}

										d.SetBool(k, true);
									}

									break;
								case ConstraintRecord.Above:
									if (k != null && v != null) {
										w = r.Amount();
										// The constrained node k precedes the reference v by at
										// least Amount layers; weight 0 leaves the distance beyond
										// that minimum unweighted.
										Edge y = constraintGraph.CreateEdge(k, v);
										minLengths.SetInt(y, w);
										flowWeights.SetInt(y, 0);
										heavyWeight++;
									}

									break;
								case ConstraintRecord.SameLayer:
									if (k != null && v != null) {
										Edge z = constraintGraph.CreateEdge(k, v);
										c.Add((object)(z));
										a.SetBool(z, true);
									}

									break;
								case ConstraintRecord.Below:
									if (k != null && v != null) {
										w = r.Amount();
										// The reference v precedes k by at least Amount layers,
										// and SecondAmount (0 unless given a weight) sets the
										// edge's flow weight.
										Edge @as = constraintGraph.CreateEdge(v, k);
										minLengths.SetInt(@as, w);
										flowWeights.SetInt(@as, r.SecondAmount());
										heavyWeight++;
									}

									break;
								case ConstraintRecord.Top:
									if (k != null) {
										if (topNode == null) {
											topNode = k;
										} else {
											Edge by = constraintGraph.CreateEdge(k, topNode);
											c.Add((object)(by));
											a.SetBool(by, true);
										}

										e.SetBool(k, true);
									}

									break;
								}
							}

							p.Advance();
						}
					}
				}

				i.Advance();
			}

			// Every node not marked as top gets an edge of minimum length 1 from the top node, so
			// it lies strictly below it.
			if (topNode != null) {
				INodeCursor ca = constraintGraph.GetNodeCursor();
				while (ca.IsValid) {
					Vertex cb = ca.Node;
					if (!e.GetBoolValue(cb) && !h.GetBoolValue(cb)) {
						Edge cc = constraintGraph.CreateEdge(topNode, cb);
						minLengths.SetInt(cc, 1);
						flowWeights.SetInt(cc, 0);
					}

					ca.Advance();
				}
			}

			// Every node not marked as bottom gets an edge of minimum length 1 to the bottom node.
			if (bottomNode != null) {
				INodeCursor cd = constraintGraph.GetNodeCursor();
				while (cd.IsValid) {
					Vertex ce = cd.Node;
					if (!d.GetBoolValue(ce) && !h.GetBoolValue(ce)) {
						Edge cf = constraintGraph.CreateEdge(ce, bottomNode);
						minLengths.SetInt(cf, 1);
						flowWeights.SetInt(cf, 0);
					}

					cd.Advance();
				}
			}

			IEdgeCursor cg = c.GetCursor2();
			while (cg.IsValid) {
				Edge ch = cg.Edge;
				Vertex ci = ch.Source;
				Vertex cj = ch.Target;
				constraintGraph.RemoveEdge(ch);
				// Earlier merges can make a merge edge's ends the same node; such an edge is only
				// removed.
				if (((object)ci) != ((object)cj) || !a.GetBoolValue(ch)) {
					EdgeList2 ck = new EdgeList2(cj.EnumerateInEdgeList());
					IEdgeCursor cl = ck.GetCursor2();
					while (cl.IsValid) {
						Edge cm = cl.Edge;
						constraintGraph.SetEdgeEnds(cm, ci, cm.Target);
						cl.Advance();
					}

					EdgeList2 cn = new EdgeList2(cj.EnumerateOutEdgeList());
					IEdgeCursor co = cn.GetCursor2();
					while (co.IsValid) {
						Edge cp = co.Edge;
						constraintGraph.SetEdgeEnds(cp, cp.Source, ci);
						co.Advance();
					}

					// The original nodes of cj move to ci and are pointed at ci as their
					// representative.
					NodeList cq = (NodeList)(groupedNodes.GetValue(cj));
					NodeList cr = (NodeList)(groupedNodes.GetValue(ci));
					if (cq != null) {
						INodeCursor cs = cq.GetNodeCursor();
						while (cs.IsValid) {
							Vertex ct = cs.Node;
							cr.Add((object)(ct));
							representatives.SetObject(ct, ci);
							cs.Advance();
						}
					}

					// Top and bottom references follow the merge so they never name a removed
					// node.
					if (((object)cj) == ((object)bottomNode)) {
						bottomNode = ci;
					}

					if (((object)cj) == ((object)topNode)) {
						topNode = ci;
					}

					constraintGraph.RemoveNode(cj);
				}

				cg.Advance();
			}

			constraintGraph.RegisterEdgeMap(a);
			constraintGraph.RegisterNodeMap(d);
			constraintGraph.RegisterNodeMap(h);
			constraintGraph.RegisterNodeMap(e);
			return;
		}

		/// <summary>
		/// Returns null for null input; otherwise creates the representative on first use with a
		/// group holding just this node.
		/// </summary>
		private Vertex GetRepresentative(Vertex node) {
			if (node == null) {
				return null;
			}

			Vertex a = (Vertex)(representatives.GetValue(node));
			if (a == null) {
				a = constraintGraph.CreateNode();
				representatives.SetObject(node, a);
				NodeList b = new NodeList();
				b.Add((object)(node));
				groupedNodes.SetObject(a, b);
			}

			return a;
		}

		public virtual void Layer2(LayoutGraph graph, ILayerCollection layers,
		App.Grid.Layout.INodeLookup lookup) {
			// Adapts this layerer to the Layer2 interface by wrapping it in LegacyLayerer.
			new LegacyLayerer(this).Layer2(graph, layers, lookup);
			return;
		}

		public static IConstraintFactory CreateConstraintFactory(Graph2 graph) {
			return new ConstraintFactory(graph);
		}

		/// <summary>
		/// Collects constraints per node key in a map and registers it on the graph under
		/// LayerConstraintsKey until Dispose removes it.
		/// </summary>
		private class ConstraintFactory : ConstraintLayerer.IConstraintFactory {
			private Graph2 graph;
			private IBackingMap constraints;
			public ConstraintFactory(Graph2 graph) {
				this.graph = graph;
				constraints = MapFactory.CreateDefaultMap();
				if (graph != null) {
					graph.SetDataProvider(ConstraintLayerer.LayerConstraintsKey, ProviderFactory.Constant(constraints));
				}

				return;
			}

			public virtual object Memento {
				get => constraints;
			}

			public virtual void Dispose() {
				if (graph != null) {
					graph.RemoveDataProvider(ConstraintLayerer.LayerConstraintsKey);
					graph = null;
				}

				constraints = null;
				return;
			}

			/// <summary>
			/// Keys passed here must match Measure's lookup: node ids when a NodeIdKey provider
			/// exists, otherwise the nodes.
			/// </summary>
			public virtual void AddBelow(object reference, object node) {
				AddConstraint(node, new ConstraintRecord(ConstraintRecord.Below, reference, 1));
				return;
			}

			public virtual void AddBelowBy(object reference, object node, int amount) {
				AddConstraint(node, new ConstraintRecord(ConstraintRecord.Below, reference, amount));
				return;
			}

			public virtual void AddBelowRange(object reference, object node, int amount, int weight) {
				AddConstraint(node, new ConstraintRecord(ConstraintRecord.Below, reference, amount, weight));
				return;
			}

			public virtual void AddAbove(object reference, object node) {
				AddConstraint(node, new ConstraintRecord(ConstraintRecord.Above, reference, 1));
				return;
			}

			public virtual void AddAboveBy(object reference, object node, int amount) {
				AddConstraint(node, new ConstraintRecord(ConstraintRecord.Above, reference, amount));
				return;
			}

			public virtual void AddAboveRange(object reference, object node, int amount,
			int weight) {
				AddConstraint(node, new ConstraintRecord(ConstraintRecord.Above, reference, amount, weight));
				return;
			}

			/// <summary>
			/// Same-layer records carry amount 0; the reference is merged with the node in
			/// BuildConstraintGraph.
			/// </summary>
			public virtual void AddSameLayer(object reference, object node) {
				AddConstraint(node, new ConstraintRecord(ConstraintRecord.SameLayer, reference, 0));
				return;
			}

			public virtual void AddTopLayer(object node) {
				AddConstraint(node, new ConstraintRecord(ConstraintRecord.Top, null, 0));
				return;
			}

			public virtual void AddBottomLayer(object node) {
				AddConstraint(node, new ConstraintRecord(ConstraintRecord.Bottom, null, 0));
				return;
			}

			/// <summary>
			/// Drops every constraint recorded for node.
			/// </summary>
			public virtual void Remove(object node) {
				constraints.SetObject(node, null);
				return;
			}

			/// <summary>
			/// Appends to the node's list, creating the list on first use, so several constraints
			/// per node accumulate.
			/// </summary>
			private void AddConstraint(object node, ConstraintLayerer.ConstraintRecord record) {
				ObjectLinkedList a = (ObjectLinkedList)(constraints.GetValue(node));
				if (a == null) {
					a = new ObjectLinkedList();
					constraints.SetObject(node, a);
				}

				a.Add((object)(record));
				return;
			}
		}

		/// <summary>
		/// One constraint on a node: kind, reference target, minimum layer distance and a secondary
		/// weight defaulting to 0.
		/// </summary>
		private class ConstraintRecord {
			internal const sbyte SameLayer = 0;
			internal const sbyte Above = -1;
			internal const sbyte Below = 1;
			internal const sbyte Top = 2;
			internal const sbyte Bottom = -2;
			private object target;
			private int amount;
			private sbyte kind;
			private int secondAmount;
			public virtual int SecondAmount() => secondAmount;
			public virtual sbyte Kind() => kind;

			public ConstraintRecord(sbyte kind, object target, int amount) : this(kind, target, amount, 0) {
			}

			public ConstraintRecord(sbyte kind, object target, int amount, int secondAmount) {
				this.target = target;
				this.amount = amount;
				this.kind = kind;
				this.secondAmount = secondAmount;
				return;
			}

			public virtual object Target() => target;

			public virtual int Amount() => amount;
		}

		public interface IConstraintFactory {
			object Memento {
				get;
			}
			void Dispose();
			void AddBelow(object reference, object node);
			void AddBelowBy(object reference, object node, int amount);
			void AddBelowRange(object reference, object node, int amount, int weight);
			void AddAbove(object reference, object node);
			void AddAboveBy(object reference, object node, int amount);
			void AddAboveRange(object reference, object node, int amount, int weight);
			void AddSameLayer(object reference, object node);
			void AddTopLayer(object node);
			void AddBottomLayer(object node);
			void Remove(object node);
		}
	}

	/// <summary>
	/// Turns edges around according to a layering.
	/// </summary>
	internal class EdgeReversal {
		public static EdgeList2 RemoveBackwardEdges(Graph2 graph,
		IMutableStore layers) {
			// Each edge whose source layer is greater than its target layer is reversed and pushed
			// to the front of the result; same-layer edges are left alone.
			EdgeList2 a = new EdgeList2();
			IEdgeCursor b = graph.GetEdgeCursor();
			while (b.IsValid) {
				Edge c = b.Edge;
				if (layers.GetIntValue(c.Source) > layers.GetIntValue(c.Target)) {
					graph.ReverseEdge(c);
					a.PushFirst(c);
				}

				b.Advance();
			}

			return a;
		}

		/// <summary>
		/// Reverses every edge in the list once more.
		/// </summary>
		public virtual void RemoveEdges(Graph2 graph, EdgeList2 edges) {
			IEdgeCursor a = edges.GetCursor2();
			while (a.IsValid) {
				graph.ReverseEdge(a.Edge);
				a.Advance();
			}

			return;
		}
	}

	/// <summary>
	/// Layers nodes from integer ids supplied under LayerIdKey.
	/// </summary>
	internal class GivenLayersLayerer : IDistanceCalculator, IRouter {
		public static readonly object LayerIdKey = "y.layout.hierarchic.GivenLayersLayerer.LAYER_ID_KEY";

		/// <summary>
		/// Nodes are sorted by the comparer built from layerIds, and each jump of more than 1
		/// between neighboring ids is removed; e.g. ids 3,3,5,9 give layers 0,0,1,2 and a result of
		/// 3.
		/// </summary>
		public virtual int CompactLayers(Graph2 graph, ITypedAccessor layerIds,
		IMutableStore layers) {
			// An empty graph has no layers.
			if (graph.Empty) {
				return 0;
			}

			Vertex[] a = graph.GetNodeArray();
			ArraySorter.Sort(a, ComparerFactory.ForEdgeIndex(layerIds));
			int b = layerIds.GetIntValue(a[0]);
			int c = b;
			int d = b;
			for (int l = 0; l < a.Length; l++) {
				int e = layerIds.GetIntValue(a[l]);
				if (e - c > 1) {
					d += e - c - 1;
				}

				layers.SetInt(a[l], e - d);
				c = e;
			}

			return c - d + 1;
		}

		/// <summary>
		/// Throws ArgumentException if no LayerIdKey provider is registered, then compacts the ids
		/// and appends the edges it reversed.
		/// </summary>
		public virtual int Measure(LayoutGraph graph, IMutableStore layers,
		EdgeList2 reversedEdges) {
			if (graph.Empty) {
				return 0;
			}

			ITypedAccessor a = graph.GetDataProvider(LayerIdKey);
			if (a == null) {
				throw new ArgumentException(
					"Given graph does not yield LAYER_ID_KEY DataProvider");
			}

			int b = CompactLayers(graph, a, layers);
			reversedEdges.AppendList(EdgeReversal.RemoveBackwardEdges(graph, layers));
			return b;
		}

		public virtual void Layer2(LayoutGraph graph, ILayerCollection layers,
		App.Grid.Layout.INodeLookup lookup) {
			new LegacyLayerer(this).Layer2(graph, layers, lookup);
			return;
		}

		public GivenLayersLayerer() {
		}
	}
}
