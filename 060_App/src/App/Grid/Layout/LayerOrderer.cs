/*
 * Reorders the nodes inside each layer of an already layered graph to reduce edge crossings, then
 * writes the chosen order back to the layering. Sequence first replaces each same-layer edge by
 * two edges to a temporary dummy node, which it marks with a negative layer id. It then fills
 * per-node positions and layer lists and pre-sorts the layers by constraints or swim lanes when
 * present. A depth-first pass builds a start order. Sift then repeats sweeps from a random start
 * layer, placing nodes by barycenter or median values, optionally swapping neighbours through the
 * transposition routines, and scoring each result with CountCrossings. Randomized rounds follow
 * until the round count or time limit is reached or no crossing is left, and the best positions
 * are kept; the array and list fields are shared state that lives only for one Sequence call and
 * is cleared in its finally block.
 */
using System;
using System.Collections;

using Algorithms;
using App.Maps;
using Collections;
using GraphAlgorithms;
using GraphLayout;
using Hierarchic.Layering;

namespace App.Grid.Layout
{
	/// <summary>
	/// Orders the nodes within the layers of a hierarchic layout so that few edges cross.
	/// </summary>
	///
	/// <remarks>
	/// <para>
	/// The layers are swept one after the other and each node is placed at the barycenter
	/// or the median of its neighbours in the adjacent layer, see <see cref="WeightHeuristic"/>.
	/// A transposition phase then swaps two adjacent nodes if this swap reduces the crossing number.
	/// Further rounds start from randomized orders and the order with the fewest crossings is kept.
	/// </para>
	/// <para>
	/// The randomized rounds stop once the period given by
	/// <see cref="MaximalDuration"/> has elapsed.
	/// </para>
	/// </remarks>
	internal class LayerOrderer : IRouteFinisher
	{
		/// <summary>
		/// Edge marks kept in primaryTypes and secondaryTypes; adding 2 to a mark gives its slot in
		/// edgeKindCounts, so UnsetMark maps to 0, BackwardMark to 1, NeutralMark to 2 and
		/// ForwardMark to 3.
		/// </summary>
		internal const sbyte BackwardMark = -1;
		internal const sbyte NeutralMark = 0;
		internal const sbyte ForwardMark = 1;
		/// <summary>
		/// Fill value of both mark arrays before EdgeComparers.CreateFromGraph runs; the crossing
		/// counters skip the mark tie-break whenever either edge still carries it.
		/// </summary>
		internal const sbyte UnsetMark = -2;

		/// <summary>
		/// Node descriptor types that block a swap in TransposeForward and TransposeBackward when
		/// group layout is active and either node of the pair has one of them.
		/// </summary>
		private const sbyte GroupBorderBegin = 12;
		private const sbyte GroupBorderEnd = 13;

		private bool transpositionEnabled = true;
		private long maximalDuration = 10000;
		private bool groupTranspositionEnabled = false;

		/// <summary>
		/// Specifies whether the Transposition heuristics should be active.
		/// </summary>
		/// <remarks>Default is true.</remarks>
		public virtual bool TranspositionEnabled {
			set {
				transpositionEnabled = value;
			}
			get {
				return transpositionEnabled;
			}
		}

		/// <summary>
		/// Specifies whether the Transposition heuristics also runs during the sweeps
		/// when groups are laid out.
		/// </summary>
		/// <remarks>Default is false.</remarks>
		public virtual bool GroupTranspositionEnabled {
			set {
				groupTranspositionEnabled = value;
			}
			get {
				return groupTranspositionEnabled;
			}
		}

		/// <summary>
		/// Stored as sbyte; the sweeps call ComputeBarycenter when it holds 0 and ComputeMedian
		/// when it holds 1.
		/// </summary>
		private sbyte weightHeuristic = 0;

		/// <summary>
		/// Selects how the value of a node is derived from the positions of its neighbours
		/// in the adjacent layer. With <see cref="PlacementMode.Disabled"/>, which is the default,
		/// the average of the positions (the barycenter) is used.
		/// With <see cref="PlacementMode.Enabled"/> the median of the positions is used.
		/// </summary>
		public virtual PlacementMode WeightHeuristic {
			set {
				// Any other enum value throws ArgumentException and leaves the stored heuristic
				// unchanged.
				switch (value) {
					case PlacementMode.Disabled:
					case PlacementMode.Enabled:
						weightHeuristic =
							(sbyte) value;
						break;
					default:
						throw new ArgumentException();
				}
			}
			get {
				return (PlacementMode) weightHeuristic;
			}
		}

		/// <summary>
		/// Sort key per node index: the sweep value of a node in the layer being placed, or a
		/// random key in the randomized rounds; NodeValueComparer and the coordinate comparers read
		/// this same array.
		/// </summary>
		private float[] nodeValues = null;

		/// <summary>
		/// Scratch buffer for ComputeMedian, sized in Sequence from the largest degree seen.
		/// </summary>
		private float[] neighborValues = null;

		/// <summary>
		/// Scratch array indexed by position, used by SortLayer and ApplyPositions; it is sized to
		/// the node count so any layer fits.
		/// </summary>
		private Vertex[] nodeBuffer = null;

		/// <summary>
		/// With constraints, per-node factor and offset filled by constraints.Collect; sweep and
		/// random values are mapped onto value * scale + offset.
		/// </summary>
		private int[] constraintScales = null;

		private int[] constraintOffsets = null;

		/// <summary>
		/// The maximum duration in milliseconds after which no further randomized rounds are started.
		/// </summary>
		/// <remarks>
		/// Please note that this parameter just restricts the maximum duration of the iteration,
		/// it does not guarantee that the complete layout calculation will stop earlier or
		/// takes never more time.
		/// Default is 10000ms.
		/// </remarks>
		public virtual long MaximalDuration {
			set {
				maximalDuration = value;
			}
			get {
				return maximalDuration;
			}
		}

		private int randomizationRounds = 50;

		/// <summary>
		/// The number of randomization runs to reduce the number of crossings.
		/// </summary>
		/// <remarks>
		/// Default value is 50.
		/// Please note that this parameter restricts the maximum number of iterations,
		/// but does not imply that all iterations are finally performed.
		/// </remarks>
		public virtual int RandomizationRounds {
			set {
				randomizationRounds = value;
			}
			get {
				return randomizationRounds;
			}
		}

		/// <summary>
		/// One cell per edge index, reused by the crossing count: a cell whose Info is null is in
		/// no list, otherwise Info holds the edge it stands for and the cell sits in one of the
		/// four lists below.
		/// </summary>
		private ChainLink[] edgeCells = null;

		/// <summary>
		/// Open-edge lists of CountCrossingsBetween. upperEdges holds edges opened from the lower
		/// layer that wait for their upper end, lowerEdges the reverse, and the dummy lists hold
		/// same-layer edges opened but not yet closed; all four are cleared for each layer pair.
		/// </summary>
		private ObjectLinkedList upperEdges = null;

		private ObjectLinkedList lowerEdges = null;

		private ObjectLinkedList upperDummyEdges = null;

		private ObjectLinkedList lowerDummyEdges = null;

		/// <summary>
		/// Per-edge marks and weights handed to EdgeComparers.CreateFromGraph; CountUpperCrossings
		/// reads the primary pair at an edge's source end and CountLowerCrossings the secondary
		/// pair at its target end.
		/// </summary>
		private sbyte[] primaryTypes = null;

		private sbyte[] secondaryTypes = null;

		private int[] primaryWeights = null;

		private int[] secondaryWeights = null;

		private IComparer nodeValueComparer = null;

		private IComparer sourceOrder = null;

		private IComparer sourceOrderReversed = null;

		private IComparer targetOrderReversed = null;

		private IComparer targetOrder = null;

		private IComparer inEdgeOrder = null;

		private IComparer outEdgeOrder = null;

		private LayoutGraph currentGraph = null;

		private ObjectLinkedList[] layers = null;

		/// <summary>
		/// Layer index per node index; dummy nodes made for same-layer edges get -(layer + 1), so
		/// any negative value marks a dummy and a dummy in layer 0 gets -1.
		/// </summary>
		private int[] layerIds = null;

		/// <summary>
		/// Index of each node within its layer, kept in step with the layer lists by SortLayer,
		/// AssignPositions and the swaps; dummy nodes are set to -1.
		/// </summary>
		private int[] positions = null;

		/// <summary>
		/// Lane index per node, -1 for a node without lane; null unless AssignSwimLanes found a
		/// lane index above 0.
		/// </summary>
		internal int[] swimLaneIndices = null;

		/// <summary>
		/// Highest lane index per layer; AssignSwimLanes fills every entry with the same overall
		/// maximum.
		/// </summary>
		internal int[] laneMaxIndex = null;

		internal IComparer laneComparer = null;

		private IPathFinder constraints = null;

		private IComparer constraintComparer = null;

		private SwimLaneLayouter groupLayouter = null;

		private INodeDescriptor[] nodeDescriptors = null;

		/// <summary>
		/// Counts of edges opened by the node being processed, one slot per mark + 2; both counters
		/// reset it at their start.
		/// </summary>
		internal readonly int[] edgeKindCounts;

		public LayerOrderer() {
			edgeKindCounts = new int[4];
		}

		/// <summary>
		/// Allocates the four per-edge mark and weight arrays, fills both mark arrays with
		/// UnsetMark and passes them, with positions and layer ids, to
		/// EdgeComparers.CreateFromGraph; Sequence builds the source and target order comparers
		/// from the returned object.
		/// </summary>
		private EdgeComparers CreateEdgeComparers(LayoutGraph graph, ILayerCollection layering, INodeLookup nodeLookup, int[] order, int[] nodeLayers) {
			primaryTypes =
				new sbyte[graph.EdgeCount];
			ArraySorter.Fill(primaryTypes, (sbyte) -2);
			primaryWeights =
				new int[graph.EdgeCount];

			secondaryTypes =
				new sbyte[graph.EdgeCount];
			ArraySorter.Fill(secondaryTypes, (sbyte) -2);
			secondaryWeights =
				new int[graph.EdgeCount];

			return EdgeComparers.CreateFromGraph(graph, layering, nodeLookup, nodeLayers, order, primaryTypes, primaryWeights, secondaryTypes, secondaryWeights, 1, 0);
		}

		/// <summary>
		/// Gives each node a random integer in nodeValues and sorts the graph's edges by the value
		/// at their source and target, so the following depth-first search meets edges in a
		/// different order.
		/// </summary>
		private void ShuffleEdgeOrder(Graph2 graph, RandomSampler random) {
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance()) {
				nodeValues[cursor.Node.Index] = random.NextInt();
			}

			graph.SortNodesAndEdges(new SourceCoordinateComparer(this), new TargetCoordinateComparer(this));
		}

		/// <summary>
		/// Sorts the edge lists with inEdgeOrder and outEdgeOrder first, since the per-layer
		/// counters walk each node's edges in list order, then sums the crossings of each adjacent
		/// layer pair from the bottom pair upward.
		/// </summary>
		private int CountCrossings() {
			SortGraphEdges(currentGraph, inEdgeOrder, outEdgeOrder);

			int crossings = 0;
			for (int layerIndex = layers.Length - 1; layerIndex > 0; layerIndex--) {
				crossings += CountCrossingsBetween(layers[layerIndex - 1], layers[layerIndex]);
			}
			return crossings;
		}

		/// <summary>
		/// Walks both layers from their first cell at the same pace, one upper node then one lower
		/// node per step, and finishes the longer layer alone. Each node closes the edges opened
		/// earlier from the other layer and opens the rest, so an edge that closes while others are
		/// still open counts crossings. Example: upper A, B and lower X, Y with edges A-Y and B-X:
		/// A opens A-Y, X opens B-X, and when B closes B-X the still open A-Y adds 1.
		/// </summary>
		private int CountCrossingsBetween(ObjectLinkedList upperLayer, ObjectLinkedList lowerLayer) {
			ChainLink upperCell = upperLayer.FirstCell;
			ChainLink lowerCell = lowerLayer.FirstCell;

			upperEdges.Clear();
			lowerEdges.Clear();
			upperDummyEdges.Clear();
			lowerDummyEdges.Clear();

			int crossings = 0;
			while (upperCell != null && lowerCell != null) {
				crossings += CountUpperCrossings((Vertex) upperCell.Info, upperEdges, upperDummyEdges, lowerEdges);
				crossings += CountLowerCrossings((Vertex) lowerCell.Info, lowerEdges, lowerDummyEdges, upperEdges);
				upperCell = upperCell.GetPrevious();
				lowerCell = lowerCell.GetPrevious();
			}

			for (; upperCell != null; upperCell = upperCell.GetPrevious()) {
				crossings += CountUpperCrossings((Vertex) upperCell.Info, upperEdges, upperDummyEdges, lowerEdges);
			}

			for (; lowerCell != null; lowerCell = lowerCell.GetPrevious()) {
				crossings += CountLowerCrossings((Vertex) lowerCell.Info, lowerEdges, lowerDummyEdges, upperEdges);
			}

			return crossings;
		}

		/// <summary>
		/// Handles the out-edges of one upper-layer node and returns the crossings they close.
		/// ownEdges holds edges opened from the lower layer that end here, otherEdges receives the
		/// edges this node opens, and dummyEdges tracks same-layer edges of this layer.
		/// </summary>
		private int CountUpperCrossings(Vertex node, ObjectLinkedList ownEdges, ObjectLinkedList dummyEdges, ObjectLinkedList otherEdges) {
			int position = positions[node.Index];

			// The counts are per node, so edges this node opened earlier in the loop can be
			// discounted below.
			edgeKindCounts[3] = 0;
			edgeKindCounts[2] = 0;
			edgeKindCounts[1] = 0;
			edgeKindCounts[0] = 0;

			int crossings = 0;
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
				int edgeIndex = edge.Index;
				ChainLink cell = edgeCells[edgeIndex];

				// Null Info means the lower end of this edge was not reached yet, so the edge is
				// opened.
				if (cell.Info == null) {
					// Out-edge into a dummy: the dummy's other in-edge comes from the second end
					// of the same-layer edge in this layer, so that partner is put into dummyEdges
					// and closes when that node is reached.
					if (layerIds[edge.Target.Index] < 0) {
						Edge partner = edge.NextInEdge == null ? edge.PrevInEdge : edge.NextInEdge;
						ChainLink partnerCell = edgeCells[partner.Index];
						dummyEdges.RelinkLast(partnerCell);
						partnerCell.Info = partner;
					} else {
						// Each same-layer edge still open spans this node, so the new edge crosses
						// every one of them.
						crossings += dummyEdges.Count;
						otherEdges.RelinkLast(cell);
						cell.Info = edge;
					}
					// Counts the opened edge under its mark so a later edge of this node with the
					// same mark can discount it.
					edgeKindCounts[primaryTypes[edgeIndex] + 2]++;
				} else if (layerIds[edge.Target.Index] < 0) {
					dummyEdges.RemoveCell(cell);
					cell.Info = null;
					for (ChainLink following = cell.GetPrevious(); following != null; following = following.GetPrevious()) {
						crossings++;
					}
				} else {
					ownEdges.RemoveCell(cell);
					cell.Info = null;

					// A weighted edge counts each cell reached through GetNext, all edges opened
					// toward the lower layer and all open same-layer edges, with no exception for
					// a shared source.
					if (primaryWeights[edgeIndex] > 0) {
						for (ChainLink preceding = cell.GetNext(); preceding != null; preceding = preceding.GetNext()) {
							crossings++;
						}
						crossings += otherEdges.Count;
						crossings += dummyEdges.Count;
					} else {
						// Unweighted edge: an earlier open edge counts only if its source has a
						// larger position or, when this edge has a mark, if its mark is larger.
						int type = primaryTypes[edgeIndex];
						for (ChainLink preceding = cell.GetNext(); preceding != null; preceding = preceding.GetNext()) {
							Edge other = (Edge) preceding.Info;
							if (positions[other.Source.Index] > position || type != UnsetMark && primaryTypes[other.Index] > type) {
								crossings++;
							}
						}
						crossings += otherEdges.Count + dummyEdges.Count;

						// otherEdges.Count included this node's own newly opened edges, so those
						// with the same mark are taken off again: with three edges already opened
						// here, two of them ForwardMark, a ForwardMark edge subtracts 2. An
						// UnsetMark edge subtracts nothing.
						switch (type) {
							case BackwardMark:
								crossings -= edgeKindCounts[1];
								break;
							case NeutralMark:
								crossings -= edgeKindCounts[2];
								break;
							case ForwardMark:
								crossings -= edgeKindCounts[3];
								break;
						}
					}
				}
			}
			return crossings;
		}

		/// <summary>
		/// Mirror of CountUpperCrossings for the in-edges of a lower-layer node: a dummy source
		/// leads through the dummy's other out-edge to the second end of the same-layer edge, and
		/// the secondary marks and weights replace the primary ones.
		/// </summary>
		private int CountLowerCrossings(Vertex node, ObjectLinkedList ownEdges, ObjectLinkedList dummyEdges, ObjectLinkedList otherEdges) {
			int position = positions[node.Index];

			edgeKindCounts[3] = 0;
			edgeKindCounts[2] = 0;
			edgeKindCounts[1] = 0;
			edgeKindCounts[0] = 0;

			int crossings = 0;
			for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge) {
				int edgeIndex = edge.Index;
				ChainLink cell = edgeCells[edgeIndex];

				if (cell.Info == null) {
					if (layerIds[edge.Source.Index] < 0) {
						Edge partner = edge.NextOutEdge == null ? edge.PrevOutEdge : edge.NextOutEdge;
						ChainLink partnerCell = edgeCells[partner.Index];
						dummyEdges.RelinkLast(partnerCell);
						partnerCell.Info = partner;
					} else {
						crossings += dummyEdges.Count;
						otherEdges.RelinkLast(cell);
						cell.Info = edge;
					}
					edgeKindCounts[secondaryTypes[edgeIndex] + 2]++;
				} else if (layerIds[edge.Source.Index] < 0) {
					dummyEdges.RemoveCell(cell);
					cell.Info = null;
					for (ChainLink following = cell.GetPrevious(); following != null; following = following.GetPrevious()) {
						crossings++;
					}
				} else {
					ownEdges.RemoveCell(cell);
					cell.Info = null;

					if (secondaryWeights[edgeIndex] > 0) {
						for (ChainLink preceding = cell.GetNext(); preceding != null; preceding = preceding.GetNext()) {
							crossings++;
						}
						crossings += otherEdges.Count + dummyEdges.Count;
					} else {
						int type = secondaryTypes[edgeIndex];
						for (ChainLink preceding = cell.GetNext(); preceding != null; preceding = preceding.GetNext()) {
							Edge other = (Edge) preceding.Info;
							if (positions[other.Target.Index] > position || type != UnsetMark && secondaryTypes[other.Index] > type) {
								crossings++;
							}
						}
						crossings += otherEdges.Count + dummyEdges.Count;

						switch (type) {
							case BackwardMark:
								crossings -= edgeKindCounts[1];
								break;
							case NeutralMark:
								crossings -= edgeKindCounts[2];
								break;
							case ForwardMark:
								crossings -= edgeKindCounts[3];
								break;
						}
					}
				}
			}
			return crossings;
		}

		/// <summary>
		/// Transposes every layer from the first to the last and returns the union of the per-layer
		/// flags.
		/// </summary>
		private sbyte Transpose(int[] order) {
			return TransposeRange(0, layers.Length - 1, order);
		}

		/// <summary>
		/// Repeats TransposeLayer over the layers from..to, ascending when from &lt;= to and
		/// descending otherwise. Result bits: 4 some swap lowered crossings, 2 a swapped node has
		/// in-edges, 1 a swapped node has out-edges.
		/// </summary>
		private sbyte TransposeRange(int from, int to, int[] order) {
			sbyte result = 0;

			if (from <= to) {
				bool changed = true;
				// With a start of 20, --rounds > 0 allows at most 19 passes; the loop also stops
				// once a pass ends with changed false.
				int rounds = 20;
				while (changed && --rounds > 0) {
					changed = false;
					for (int layerIndex = from; layerIndex <= to; layerIndex++) {
						ObjectLinkedList layer = layers[layerIndex];
						// Each layer's edges are re-sorted before its swaps because the crossing
						// counters merge edge lists in list order.
						SortLayerEdges(layer, targetOrder, targetOrderReversed);
						sbyte flags = TransposeLayer(layer, true, true, order);
						changed = (flags & 4) != 0;
						result |= flags;
					}
				}
				return result;
			}

			// Descending variant for from > to, with the same limit of 19 passes.
			bool backChanged = true;
			int backRounds = 20;
			while (backChanged && --backRounds > 0) {
				backChanged = false;
				for (int layerIndex = from; layerIndex >= to; layerIndex--) {
					ObjectLinkedList layer = layers[layerIndex];
					SortLayerEdges(layer, targetOrder, targetOrderReversed);
					sbyte flags = TransposeLayer(layer, true, true, order);
					backChanged = (flags & 4) != 0;
					result |= flags;
				}
			}
			return result;
		}

		/// <summary>
		/// One forward and one backward pass over adjacent pairs of the layer, combining their
		/// flags; useInEdges and useOutEdges choose which neighbouring layer is counted.
		/// </summary>
		private sbyte TransposeLayer(ObjectLinkedList layer, bool useInEdges, bool useOutEdges, int[] order) {
			sbyte forward = TransposeForward(layer, useInEdges, useOutEdges, order);
			sbyte backward = TransposeBackward(layer, useInEdges, useOutEdges, order);
			return (sbyte) (forward | backward);
		}

		/// <summary>
		/// Walks adjacent pairs from the first cell; after a swap the moved node is the left node
		/// of the next pair, so one pass can carry a node several places.
		/// </summary>
		private sbyte TransposeForward(ObjectLinkedList layer, bool useInEdges, bool useOutEdges, int[] order) {
			bool improved = false;
			bool outChanged = false;
			bool inChanged = false;

			ChainLink rightCell = layer.FirstCell;
			for (int step = 0; step < layer.Count - 1; step++) {
				ChainLink leftCell = rightCell;
				rightCell = leftCell.GetPrevious();
				Vertex left = (Vertex) leftCell.Info;
				Vertex right = (Vertex) rightCell.Info;

				// Pairs the constraints connect, or pairs in two different assigned lanes, are not
				// swapped; the lane test applies only without constraints.
				if (constraints != null) {
					if (constraints.IsConnected(currentGraph, left, right)) {
						continue;
					}
				} else if (swimLaneIndices != null) {
					int leftLane = swimLaneIndices[left.Index];
					int rightLane = swimLaneIndices[right.Index];
					if (leftLane >= 0 && rightLane >= 0 && leftLane != rightLane) {
						continue;
					}
				}

				// With group layout, only nodes that both have descriptors and share a group node
				// are swapped, and not when either has a group border type.
				if (groupLayouter.Active) {
					INodeDescriptor leftInfo = nodeDescriptors[left.Index];
					INodeDescriptor rightInfo = nodeDescriptors[right.Index];
					if (rightInfo == null || leftInfo == null || leftInfo.GroupNode != rightInfo.GroupNode) {
						continue;
					}
					sbyte leftType = (sbyte) leftInfo.Type;
					sbyte rightType = (sbyte) rightInfo.Type;
					if (leftType == GroupBorderBegin || leftType == GroupBorderEnd ||
					    rightType == GroupBorderBegin || rightType == GroupBorderEnd) {
						continue;
					}
				}

				// current counts crossings with left before right, swapped with the two exchanged.
				// With only one edge side in use the swapped count is skipped when current is 0,
				// since no swap can lower it.
				int current = 0;
				int swapped = 0;
				if (useInEdges) {
					current = CountInCrossings(left, right, order);
					if (useOutEdges || current > 0) {
						swapped = CountInCrossings(right, left, order);
					}
				}
				if (useOutEdges) {
					current += CountOutCrossings(left, right, order);
					if (useInEdges || current > 0) {
						swapped += CountOutCrossings(right, left, order);
					}
				}

				// A strict gain swaps and sets improved. On a tie the same-layer offset sums
				// decide, and equal sums still swap when both edge sides are used; tie swaps never
				// set improved, so they alone do not keep TransposeRange looping.
				bool swap = false;
				if (current > swapped) {
					improved = true;
					swap = true;
				} else if (current == swapped) {
					int sameLayerCurrent = CountSameLayerCrossings(left, right, true, true, order);
					int sameLayerSwapped = CountSameLayerCrossings(right, left, true, true, order);
					swap = sameLayerSwapped < sameLayerCurrent || sameLayerSwapped == sameLayerCurrent && useInEdges && useOutEdges;
				}

				// The swap exchanges both the order entries and the cell contents, so positions
				// and the layer list stay in step; RestoreEdgeOrder then reorders the ends of each
				// node's edge lists.
				if (swap) {
					int position = order[left.Index];
					order[left.Index] = order[right.Index];
					order[right.Index] = position;
					rightCell.Info = left;
					leftCell.Info = right;
					outChanged |= left.OutDegree > 0 || right.OutDegree > 0;
					inChanged |= left.InDegree > 0 || right.InDegree > 0;
					RestoreEdgeOrder(left, useInEdges ? targetOrder : null, useOutEdges ? targetOrderReversed : null, true);
					RestoreEdgeOrder(right, useInEdges ? targetOrder : null, useOutEdges ? targetOrderReversed : null, false);
				}
			}
			// Packed as in TransposeRange: 4 improved, 2 in-edges touched, 1 out-edges touched.
			return (sbyte) ((improved ? 4 : 0) | (inChanged ? 2 : 0) | (outChanged ? 1 : 0));
		}

		/// <summary>
		/// Same tests and swap as TransposeForward, but walking pairs from the last cell toward the
		/// first, so a node can travel several places toward the start in one pass.
		/// </summary>
		private sbyte TransposeBackward(ObjectLinkedList layer, bool useInEdges, bool useOutEdges, int[] order) {
			bool improved = false;
			bool outChanged = false;
			bool inChanged = false;

			ChainLink leftCell = layer.LastCell;
			for (int step = layer.Count - 2; step >= 0; step--) {
				ChainLink rightCell = leftCell;
				leftCell = leftCell.GetNext();
				Vertex left = (Vertex) leftCell.Info;
				Vertex right = (Vertex) rightCell.Info;

				if (constraints != null) {
					if (constraints.IsConnected(currentGraph, left, right)) {
						continue;
					}
				} else if (swimLaneIndices != null) {
					int leftLane = swimLaneIndices[left.Index];
					int rightLane = swimLaneIndices[right.Index];
					if (leftLane >= 0 && rightLane >= 0 && leftLane != rightLane) {
						continue;
					}
				}

				if (groupLayouter.Active) {
					INodeDescriptor leftInfo = nodeDescriptors[left.Index];
					INodeDescriptor rightInfo = nodeDescriptors[right.Index];
					if (rightInfo == null || leftInfo == null || rightInfo.GroupNode != leftInfo.GroupNode) {
						continue;
					}
					sbyte leftType = (sbyte) leftInfo.Type;
					sbyte rightType = (sbyte) rightInfo.Type;
					if (leftType == GroupBorderBegin || leftType == GroupBorderEnd ||
					    rightType == GroupBorderBegin || rightType == GroupBorderEnd) {
						continue;
					}
				}

				int current = 0;
				int swapped = 0;
				if (useInEdges) {
					current = CountInCrossings(left, right, order);
					if (useOutEdges || current > 0) {
						swapped = CountInCrossings(right, left, order);
					}
				}
				if (useOutEdges) {
					current += CountOutCrossings(left, right, order);
					if (useInEdges || current > 0) {
						swapped += CountOutCrossings(right, left, order);
					}
				}

				bool swap = false;
				if (current > swapped) {
					improved = true;
					swap = true;
				} else if (current == swapped) {
					int sameLayerCurrent = CountSameLayerCrossings(left, right, true, true, order);
					int sameLayerSwapped = CountSameLayerCrossings(right, left, true, true, order);
					swap = sameLayerSwapped < sameLayerCurrent || sameLayerSwapped == sameLayerCurrent && useInEdges && useOutEdges;
				}

				if (swap) {
					int position = order[left.Index];
					order[left.Index] = order[right.Index];
					order[right.Index] = position;
					rightCell.Info = left;
					leftCell.Info = right;
					outChanged |= left.OutDegree > 0 || right.OutDegree > 0;
					inChanged |= left.InDegree > 0 || right.InDegree > 0;
					RestoreEdgeOrder(left, useInEdges ? targetOrder : null, useOutEdges ? targetOrderReversed : null, true);
					RestoreEdgeOrder(right, useInEdges ? targetOrder : null, useOutEdges ? targetOrderReversed : null, false);
				}
			}
			return (sbyte) ((improved ? 4 : 0) | (inChanged ? 2 : 0) | (outChanged ? 1 : 0));
		}

		/// <summary>
		/// After a swap, relinks end edges of the node until the comparer no longer ranks its first
		/// edge after its last. For the node now at the higher position (isLeft true) the last edge
		/// is relinked next to the first; for the other node the first is relinked next to the
		/// last. A null comparer or fewer than two edges skips that side.
		/// </summary>
		private void RestoreEdgeOrder(Vertex node, IComparer inComparer, IComparer outComparer, bool isLeft) {
			if (isLeft) {
				if (inComparer != null && node.InDegree > 1) {
					Edge first = node.FirstInEdge;
					// The edge keeps its place in the opposite node's list by being anchored at
					// its next neighbour there, or at its previous one when it has no next.
					for (Edge last = node.LastInEdge; inComparer.Compare(first, last) > 0; last = node.LastInEdge) {
						if (last.NextOutEdge != null) {
							currentGraph.ReassignEdge(last, last.NextOutEdge, first, Toggle.Off, Toggle.Off);
						} else {
							currentGraph.ReassignEdge(last, last.PrevOutEdge, first, Toggle.On, Toggle.Off);
						}
					}
				}
				if (outComparer != null && node.OutDegree > 1) {
					Edge first = node.FirstOutEdge;
					for (Edge last = node.LastOutEdge; outComparer.Compare(first, last) > 0; last = node.LastOutEdge) {
						if (last.NextInEdge != null) {
							currentGraph.ReassignEdge(last, first, last.NextInEdge, Toggle.Off, Toggle.Off);
						} else {
							currentGraph.ReassignEdge(last, first, last.PrevInEdge, Toggle.Off, Toggle.On);
						}
					}
				}
				return;
			}

			if (inComparer != null && node.InDegree > 1) {
				Edge last = node.LastInEdge;
				for (Edge first = node.FirstInEdge; inComparer.Compare(first, last) > 0; first = node.FirstInEdge) {
					if (first.NextOutEdge != null) {
						currentGraph.ReassignEdge(first, first.NextOutEdge, last, Toggle.Off, Toggle.On);
					} else {
						currentGraph.ReassignEdge(first, first.PrevOutEdge, last, Toggle.On, Toggle.On);
					}
				}
			}
			if (outComparer != null && node.OutDegree > 1) {
				Edge last = node.LastOutEdge;
				for (Edge first = node.FirstOutEdge; outComparer.Compare(first, last) > 0; first = node.FirstOutEdge) {
					if (first.NextInEdge != null) {
						currentGraph.ReassignEdge(first, last, first.NextInEdge, Toggle.On, Toggle.Off);
					} else {
						currentGraph.ReassignEdge(first, last, first.PrevInEdge, Toggle.On, Toggle.On);
					}
				}
			}
		}

		/// <summary>
		/// Sum of CountInSameLayerOffsets and CountOutSameLayerOffsets for the chosen sides.
		/// </summary>
		private int CountSameLayerCrossings(Vertex node, Vertex other, bool useInEdges, bool useOutEdges, int[] order) {
			int result = 0;
			if (useInEdges) {
				result = CountInSameLayerOffsets(node, other, order);
			}
			if (useOutEdges) {
				result += CountOutSameLayerOffsets(node, other, order);
			}
			return result;
		}

		/// <summary>
		/// For each same-layer edge reached through an in-edge from a dummy, adds +1 when the other
		/// end has a higher position and -1 when lower, ignoring the swap partner. Example: a node
		/// at 3 with same-layer ends at 1 and 5 gives -1 + 1 = 0.
		/// </summary>
		private int CountInSameLayerOffsets(Vertex node, Vertex other, int[] order) {
			int result = 0;
			int position = order[node.Index];
			for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge) {
				if (layerIds[edge.Source.Index] < 0) {
					// The dummy has two out-edges; the one that is not this edge leads to the
					// other end.
					Vertex opposite = edge.NextOutEdge == null ? edge.PrevOutEdge.Target : edge.NextOutEdge.Target;
					if (opposite != other) {
						result += Math.Sign(order[opposite.Index] - position);
					}
				}
			}
			return result;
		}

		private int CountOutSameLayerOffsets(Vertex node, Vertex other, int[] order) {
			int result = 0;
			int position = order[node.Index];
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
				if (layerIds[edge.Target.Index] < 0) {
					Vertex opposite = edge.NextInEdge == null ? edge.PrevInEdge.Source : edge.NextInEdge.Source;
					if (opposite != other) {
						result += Math.Sign(order[opposite.Index] - position);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Counts crossings between the out-edges of left and right with left kept before right,
		/// merging both sorted lists as in counting inversions: passed counts right edges that come
		/// first, and each left edge adds passed. Example: left targets at 1 and 4, right targets
		/// at 2 and 3: 1 goes first (+0), 2 and 3 pass (passed 2), then the edge to 4 adds 2, total
		/// 2.
		/// </summary>
		private int CountOutCrossings(Vertex left, Vertex right, int[] order) {
			Edge leftEdge = left.FirstOutEdge;
			Edge rightEdge = right.FirstOutEdge;
			int passed = 0;
			int crossings = 0;

			while (leftEdge != null && rightEdge != null) {
				bool leftFirst = true;

				// Left edge into a dummy: a same-layer edge joining left and right directly is
				// skipped, since the swap does not change it; leftBefore tells whether its other
				// end lies before left.
				if (layerIds[leftEdge.Target.Index] < 0) {
					Edge leftPartner = leftEdge.NextInEdge == null ? leftEdge.PrevInEdge : leftEdge.NextInEdge;
					Vertex leftOpposite = leftPartner.Source;
					if (leftOpposite == right) {
						leftEdge = leftEdge.NextOutEdge;
						continue;
					}
					bool leftBefore = order[leftOpposite.Index] < order[left.Index];

					if (layerIds[rightEdge.Target.Index] < 0) {
						Edge rightPartner = rightEdge.NextInEdge == null ? rightEdge.PrevInEdge : rightEdge.NextInEdge;
						Vertex rightOpposite = rightPartner.Source;
						if (rightOpposite == left) {
							rightEdge = rightEdge.NextOutEdge;
							continue;
						}
						bool rightBefore = order[rightOpposite.Index] < order[right.Index];

						// Two same-layer edges toward the same side: the one whose other end has
						// the higher position goes first; equal ends put the larger partner mark
						// first, then the larger partner weight, when both marks are set and both
						// weights nonzero.
						if (rightBefore == leftBefore) {
							int delta = order[leftOpposite.Index] - order[rightOpposite.Index];
							if (delta == 0) {
								int leftIndex = leftPartner.Index;
								int rightIndex = rightPartner.Index;
								sbyte leftType = primaryTypes[leftIndex];
								sbyte rightType = primaryTypes[rightIndex];
								if (leftType != UnsetMark && rightType != UnsetMark) {
									if (leftType < rightType) {
										leftFirst = false;
									} else if (leftType == rightType) {
										int leftWeight = primaryWeights[leftIndex];
										int rightWeight = primaryWeights[rightIndex];
										if (leftWeight != 0 && rightWeight != 0 && leftWeight < rightWeight) {
											leftFirst = false;
										}
									}
								}
							} else {
								leftFirst = delta > 0;
							}
						} else {
							// Opposite sides: the edge whose other end lies before its node goes
							// first.
							leftFirst = leftBefore;
						}
					} else {
						leftFirst = leftBefore;
					}
				} else if (layerIds[rightEdge.Target.Index] < 0) {
					Vertex rightOpposite = rightEdge.NextInEdge == null ? rightEdge.PrevInEdge.Source : rightEdge.NextInEdge.Source;
					if (rightOpposite == left) {
						rightEdge = rightEdge.NextOutEdge;
						continue;
					}
					leftFirst = order[rightOpposite.Index] >= order[left.Index];
				} else {
					int leftPosition = order[leftEdge.Target.Index];
					int rightPosition = order[rightEdge.Target.Index];
					if (leftPosition == rightPosition) {
						int leftIndex = leftEdge.Index;
						int rightIndex = rightEdge.Index;
						sbyte leftType = secondaryTypes[leftIndex];
						sbyte rightType = secondaryTypes[rightIndex];
						if (leftType != UnsetMark && rightType != UnsetMark) {
							if (leftType > rightType) {
								leftFirst = false;
							} else if (leftType == rightType) {
								int leftWeight = secondaryWeights[leftIndex];
								int rightWeight = secondaryWeights[rightIndex];
								if (leftWeight != 0 && rightWeight != 0 && leftWeight > rightWeight) {
									leftFirst = false;
								}
							}
						}
					} else {
						leftFirst = leftPosition < rightPosition;
					}
				}

				if (leftFirst) {
					crossings += passed;
					leftEdge = leftEdge.NextOutEdge;
				} else {
					passed++;
					rightEdge = rightEdge.NextOutEdge;
				}
			}

			// Remaining left edges each cross every passed right edge, except a same-layer edge
			// back to right; leftover right edges add nothing because no left edge is still open.
			if (passed > 0) {
				for (; leftEdge != null; leftEdge = leftEdge.NextOutEdge) {
					if (layerIds[leftEdge.Target.Index] < 0) {
						Vertex opposite = leftEdge.NextInEdge == null ? leftEdge.PrevInEdge.Source : leftEdge.NextInEdge.Source;
						if (opposite != right) {
							crossings += passed;
						}
					} else {
						crossings += passed;
					}
				}
			}
			return crossings;
		}

		/// <summary>
		/// Mirror of CountOutCrossings over in-edges, with sources in place of targets and the
		/// primary and secondary arrays exchanged.
		/// </summary>
		private int CountInCrossings(Vertex left, Vertex right, int[] order) {
			Edge leftEdge = left.FirstInEdge;
			Edge rightEdge = right.FirstInEdge;
			int passed = 0;
			int crossings = 0;

			while (leftEdge != null && rightEdge != null) {
				bool leftFirst = true;

				if (layerIds[leftEdge.Source.Index] < 0) {
					Edge leftPartner = leftEdge.NextOutEdge == null ? leftEdge.PrevOutEdge : leftEdge.NextOutEdge;
					Vertex leftOpposite = leftPartner.Target;
					if (leftOpposite == right) {
						leftEdge = leftEdge.NextInEdge;
						continue;
					}
					bool leftBefore = order[leftOpposite.Index] < order[left.Index];

					if (layerIds[rightEdge.Source.Index] < 0) {
						Edge rightPartner = rightEdge.NextOutEdge == null ? rightEdge.PrevOutEdge : rightEdge.NextOutEdge;
						Vertex rightOpposite = rightPartner.Target;
						if (rightOpposite == left) {
							rightEdge = rightEdge.NextInEdge;
							continue;
						}
						bool rightBefore = order[rightOpposite.Index] < order[right.Index];

						if (rightBefore == leftBefore) {
							int delta = order[leftOpposite.Index] - order[rightOpposite.Index];
							if (delta == 0) {
								int leftIndex = leftPartner.Index;
								int rightIndex = rightPartner.Index;
								sbyte leftType = secondaryTypes[leftIndex];
								sbyte rightType = secondaryTypes[rightIndex];
								if (leftType != UnsetMark && rightType != UnsetMark) {
									if (leftType < rightType) {
										leftFirst = false;
									} else if (leftType == rightType) {
										int leftWeight = secondaryWeights[leftIndex];
										int rightWeight = secondaryWeights[rightIndex];
										if (leftWeight != 0 && rightWeight != 0 && leftWeight < rightWeight) {
											leftFirst = false;
										}
									}
								}
							} else {
								leftFirst = delta > 0;
							}
						} else {
							leftFirst = leftBefore;
						}
					} else {
						leftFirst = leftBefore;
					}
				} else if (layerIds[rightEdge.Source.Index] < 0) {
					Vertex rightOpposite = rightEdge.NextOutEdge == null ? rightEdge.PrevOutEdge.Target : rightEdge.NextOutEdge.Target;
					if (rightOpposite == left) {
						rightEdge = rightEdge.NextInEdge;
						continue;
					}
					leftFirst = order[rightOpposite.Index] >= order[left.Index];
				} else {
					int leftPosition = order[leftEdge.Source.Index];
					int rightPosition = order[rightEdge.Source.Index];
					if (leftPosition == rightPosition) {
						int leftIndex = leftEdge.Index;
						int rightIndex = rightEdge.Index;
						sbyte leftType = primaryTypes[leftIndex];
						sbyte rightType = primaryTypes[rightIndex];
						if (leftType != UnsetMark && rightType != UnsetMark) {
							if (leftType > rightType) {
								leftFirst = false;
							} else if (leftType == rightType) {
								int leftWeight = primaryWeights[leftIndex];
								int rightWeight = primaryWeights[rightIndex];
								if (leftWeight != 0 && rightWeight != 0 && leftWeight > rightWeight) {
									leftFirst = false;
								}
							}
						}
					} else {
						leftFirst = leftPosition < rightPosition;
					}
				}

				if (leftFirst) {
					crossings += passed;
					leftEdge = leftEdge.NextInEdge;
				} else {
					passed++;
					rightEdge = rightEdge.NextInEdge;
				}
			}

			if (passed > 0) {
				for (; leftEdge != null; leftEdge = leftEdge.NextInEdge) {
					if (layerIds[leftEdge.Source.Index] < 0) {
						Vertex opposite = leftEdge.NextOutEdge == null ? leftEdge.PrevOutEdge.Target : leftEdge.NextOutEdge.Target;
						if (opposite != right) {
							crossings += passed;
						}
					} else {
						crossings += passed;
					}
				}
			}
			return crossings;
		}

		/// <summary>
		/// Orders the nodes within their layers so that few edges cross.
		/// </summary>
		/// <param name="graph">the graph to be laid out.</param>
		/// <param name="layering">interface to the layering assigned in the previous
		/// layering phase.</param>
		/// <param name="nodeLookup">interface to the descriptors of nodes and edges.</param>
		/// <param name="editor">interface to create the temporary edges.</param>
		public virtual void Sequence(LayoutGraph graph, ILayerCollection layering, INodeLookup nodeLookup, IGraphEditor editor) {
			//initialize
			groupLayouter = (SwimLaneLayouter) graph.GetDataProvider(HierarchicLayouter.GroupingSupportDpKey).GetValue(graph);

			//layering constraints
			constraints = (IPathFinder) graph.GetDataProvider(HierarchicLayouter.ConstraintSupportDpKey).GetValue(graph);

			//order of nodes within each layer
			layers = new ObjectLinkedList[layering.GetLayerCount()];

			// Largest in- or out-degree seen, counting the dummy edges; it sizes neighborValues
			// for ComputeMedian.
			int maxDegree = 0;

			IObjectList dummyNodes = new ObjectList();

			//count the same layer edges
			int sameLayerEdgeCount = 0;
			for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance()) {
				sameLayerEdgeCount += nodeLookup.GetNodeInfo(cursor.Node).CountSameLayerEdges();
			}

			// The same-layer count is halved here, which leaves one extra slot per dummy when each
			// same-layer edge is listed at both of its nodes.
			layerIds = new int[graph.NodeTally + sameLayerEdgeCount / 2];
			positions = new int[graph.NodeTally + sameLayerEdgeCount / 2];

			// Descriptors are cached by node index only for group layout, whose transposition
			// checks read them.
			if (groupLayouter.Active) {
				nodeDescriptors = new INodeDescriptor[graph.NodeTally + sameLayerEdgeCount / 2];
				for (INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance()) {
					nodeDescriptors[nodeCursor.Node.Index] =
						nodeLookup.GetNodeInfo(nodeCursor.Node);
				}
			}

			// Walks each layer in list order, registering every node with its position and layer
			// id and replacing same-layer edges on the way.
			for (int layerIndex = 0; layerIndex < layering.GetLayerCount(); layerIndex++) {
				layers[layerIndex] = new ObjectLinkedList();

				int position = 0;

				for (ChainLink cell = layering.GetLayer(layerIndex).List.FirstCell; cell != null;
				     cell = cell.GetPrevious()) {
					Vertex node = (Vertex) cell.Info;

					INodeDescriptor info =
						nodeLookup.GetNodeInfo(node);

					if (info.CountSameLayerEdges() > 0) {
						//each same layer edge is replaced by a pair of edges
						//to a new dummy node in the adjacent layer
						for (ChainLink edgeCell = info.FirstSameLayerEdgeCell;
						     edgeCell != null;
						     edgeCell = edgeCell.GetPrevious()) {
							Edge edge = (Edge) edgeCell.Info;

							IEdgeDescriptor edgeInfo =
								nodeLookup.GetEdgeInfo(edge);
							// A dummy is created once per same-layer edge, when the edge is met at
							// its source.
							if (edge.Source == node) {
								//create a new dummy node
								Vertex dummy = graph.CreateNode();

								//store it for later deletion
								dummyNodes.Add(dummy);

								// An upper same-layer edge gets a dummy with out-edges to both
								// ends; any other gets a dummy with in-edges from both ends.
								// Everywhere else the partner of an edge is found as the dummy's
								// other edge of the same direction.
								if (edgeInfo.UpperSameLayerEdge) {
									editor.CreateSameLayerEdge(dummy, node, edge, false, true);
									editor.CreateEdge(dummy, edge.Target, edge, false, true);

									maxDegree = Math.Max(maxDegree, edge.Target.InDegree);
								} else {
									editor.CreateEdge(node, dummy, edge, true, false);
									editor.CreateSameLayerEdge(edge.Target, dummy, edge, true, false);

									maxDegree = Math.Max(maxDegree, edge.Target.OutDegree);
								}

								maxDegree = Math.Max(2, maxDegree);

								// Dummies are put into no layer list; the negative layer id is
								// what the rest of the class tests.
								positions[dummy.Index] = -1;

								//dummy nodes get a negative layer id
								layerIds[dummy.Index] = -(layerIndex + 1);
							}
						}
					}
					maxDegree = Math.Max(maxDegree,
						Math.Max(node.InDegree, node.OutDegree));

					// insert node into layer
					layers[layerIndex].AddLast(node);

					positions[node.Index] = position;

					layerIds[node.Index] = layerIndex;

					position++;
				}
			}

			upperEdges = new ObjectLinkedList();
			lowerEdges = new ObjectLinkedList();
			upperDummyEdges = new ObjectLinkedList();
			lowerDummyEdges = new ObjectLinkedList();

			// Sized after the dummy nodes and edges are created.
			nodeBuffer = new Vertex[graph.NodeCount];
			nodeValues = new float[graph.NodeCount];
			edgeCells = new ChainLink[graph.EdgeTally];

			ObjectLinkedList cellPool = new ObjectLinkedList();
			// Creates one cell per edge index through a throwaway list: AddFirst returns the new
			// cell with null Info and PopFirst takes it off cellPool again.
			for (int edgeIndex = graph.EdgeTally - 1; edgeIndex >= 0; edgeIndex--) {
				edgeCells[edgeIndex] = cellPool.AddFirst(null);
				cellPool.PopFirst();
			}

			// Two slots of headroom over the largest degree.
			neighborValues = new float[maxDegree + 2];
			nodeValueComparer = new NodeValueComparer(nodeValues);

			// With constraints, layers start in constraint order; otherwise, when more than one
			// lane is in use, in lane order. laneComparer stays null when AssignSwimLanes returns
			// false, which selects plain positions in RunSearchPass.
			if (constraints != null) {
				constraintScales = new int[graph.NodeCount];
				constraintOffsets = new int[graph.NodeCount];
				constraints.SetVisible(graph, nodeLookup, false);
				constraints.Collect(graph, constraintOffsets, constraintScales);
				constraintComparer = constraints.GetComparer(graph, layers, positions);

				for (int layerIndex = 0; layerIndex < layers.Length; layerIndex++) {
					SortLayer(layers[layerIndex], positions, constraintComparer);
				}
			} else if (AssignSwimLanes(graph, layers, nodeLookup)) {
				laneComparer = new EdgeComparers.SourceOrderComparer(swimLaneIndices);

				for (int layerIndex = 0; layerIndex < layers.Length; layerIndex++) {
					SortLayer(layers[layerIndex], positions, laneComparer);
				}
			}

			currentGraph = graph;

			try {
				EdgeComparers edgeComparers = CreateEdgeComparers(graph, layering, nodeLookup, positions, layerIds);
				sourceOrder = edgeComparers.CreateSourceOrder(false);
				sourceOrderReversed = edgeComparers.CreateSourceOrder(true);
				targetOrderReversed = edgeComparers.CreateTargetOrder(true);
				targetOrder = edgeComparers.CreateTargetOrder(false);
				// Crossing counts sort in-edges by sourceOrder and out-edges by
				// sourceOrderReversed.
				inEdgeOrder = sourceOrder;
				outEdgeOrder = sourceOrderReversed;
				// Deadline for starting randomized rounds, in Unix milliseconds; a round already
				// started runs to its end.
				long start = UtilityHelpers.GetUnixTimeMilliseconds();
				long limit = start + MaximalDuration;

				RandomSampler random = new RandomSampler(666L);

				// First, non-random start: depth-first order from the first node of the first
				// layer that has one.
				RunSearchPass(graph, layers, positions, null);

				// Each new order goes through groupLayouter.ApplyLayerOrder before Sift refines
				// and scores it.
				groupLayouter.ApplyLayerOrder(layers, positions, true);

				//keep the best order found
				int[] bestPositions =
					new int[positions.Length];
				// The first Sift result is the baseline and its positions are saved as the best so
				// far.
				int bestCrossings = Sift(random);
				CopyPositions(positions, bestPositions);

				// Randomized rounds run only while time remains and crossings exist, and each
				// round checks both again before it starts.
				if (UtilityHelpers.GetUnixTimeMilliseconds() < limit && bestCrossings > 0) {
					for (int round = 0; round < randomizationRounds; round++) {
						if (bestCrossings <= 0 || UtilityHelpers.GetUnixTimeMilliseconds() >= limit) {
							break;
						}

						// Rounds cycle in groups of four: rounds 0 and 1 of each group use a
						// randomized depth-first pass, rounds 2 and 3 a random key per node.
						if ((round & 3) < 2) {
							RunSearchPass(graph, layers, positions, random);
						} else {
							if (swimLaneIndices == null && constraints == null) {
								for (int nodeIndex = 0; nodeIndex < nodeValues.Length; nodeIndex++) {
									nodeValues[nodeIndex] = random.NextFloat();
								}
							} else if (swimLaneIndices != null) {
								for (int layerIndex = 0; layerIndex < layers.Length; layerIndex++) {
									for (ChainLink cell = layers[layerIndex].FirstCell; cell != null; cell = cell.GetPrevious()) {
										int nodeIndex = ((Vertex) cell.Info).Index;
										int lane = swimLaneIndices[nodeIndex];
										if (lane < 0) {
											nodeValues[nodeIndex] = random.NextFloat() * (laneMaxIndex[layerIndex] + 1) * 2f;
										} else {
											nodeValues[nodeIndex] = random.NextFloat() + (lane + 1) * 2;
										}
									}
								}
							} else {
								// Constrained case: the random key is mapped by scale and offset,
								// as in the sweeps.
								for (int nodeIndex = 0; nodeIndex < nodeValues.Length; nodeIndex++) {
									nodeValues[nodeIndex] = random.NextFloat() * constraintScales[nodeIndex] + constraintOffsets[nodeIndex];
								}
							}

							// Sorting by the keys also rewrites positions to match.
							for (int layerIndex = 0; layerIndex < layers.Length; layerIndex++) {
								SortLayer(layers[layerIndex], positions, nodeValueComparer);
							}
						}

						groupLayouter.ApplyLayerOrder(layers, positions, true);
						int crossings = Sift(random);
						// Only a strictly better round replaces the saved positions.
						if (crossings < bestCrossings) {
							CopyPositions(positions, bestPositions);
							bestCrossings = crossings;
						}
					}

					// Layers are rebuilt from the best saved positions, whichever round produced
					// them.
					RestorePositions(bestPositions);
				}

				// A final transposition over all layers on the chosen order.
				if (transpositionEnabled) {
					Transpose(positions);
				}
			} finally {
				// Runs even when a step throws: re-sorts by constraint or lane order so the result
				// keeps it, deletes the dummy nodes and drops the per-call state.
				if (constraints != null) {
					constraintComparer = constraints.GetComparer(graph, layers, positions);

					for (int layerIndex = 0; layerIndex < layers.Length; layerIndex++) {
						SortLayer(layers[layerIndex], positions, constraintComparer);
					}
					constraints.SetEnabled(graph, nodeLookup, false);
				} else if (laneComparer != null) {
					for (int layerIndex = 0; layerIndex < layers.Length; layerIndex++) {
						SortLayer(layers[layerIndex], positions, laneComparer);
					}
				}

				// Deletes each dummy created for a same-layer edge.
				for (int dummyIndex = 0; dummyIndex < dummyNodes.Count; dummyIndex++) {
					graph.RemoveNode((Vertex) dummyNodes.GetElementAt(dummyIndex));
				}

				currentGraph = null;
				positions = null;
				upperDummyEdges = null;
				lowerDummyEdges = null;
				upperEdges = null;
				lowerEdges = null;
				nodeValues = null;
				edgeCells = null;
				neighborValues = null;
				nodeBuffer = null;
				primaryTypes = null;
				secondaryTypes = null;
				nodeValueComparer = null;
				primaryWeights = null;
				secondaryWeights = null;
				sourceOrder = null;
				sourceOrderReversed = null;
				targetOrderReversed = null;
				targetOrder = null;
				inEdgeOrder = null;
				outEdgeOrder = null;
				laneComparer = null;
				swimLaneIndices = null;
			}

			// Copies the final order of each layer list into the layering and lets the group
			// layouter apply its coordinates.
			if (layers != null) {
				for (int layerIndex = 0; layerIndex < layering.GetLayerCount(); layerIndex++) {
					layering.GetLayer(layerIndex).ReorderTo(layers[layerIndex]);
				}
				groupLayouter.ApplyLayerCoordinates(layering);
			}

			layers = null;
		}

		/// <summary>
		/// Reads each layered node's lane descriptor into a per-node lane index, -1 when absent,
		/// and tracks the highest index. Lanes are used only if some node has a lane and the
		/// highest index exceeds 0, so a layout whose nodes all sit in lane 0 returns false with
		/// both lane fields null.
		/// </summary>
		internal virtual bool AssignSwimLanes(Graph2 graph, ObjectLinkedList[] layerLists, INodeLookup nodeLookup) {
			int[] lanes = new int[graph.NodeTally];

			for (int nodeIndex = 0; nodeIndex < lanes.Length; nodeIndex++) {
				lanes[nodeIndex] = -1;
			}

			int laneNodeCount = 0;
			int maxLane = -1;

			for (int layerIndex = 0; layerIndex < layerLists.Length; layerIndex++) {
				ObjectLinkedList layer = layerLists[layerIndex];
				for (ChainLink cell = layer.FirstCell; cell != null; cell = cell.GetPrevious()) {
					Vertex node = (Vertex) cell.Info;
					SwimlaneLane lane =
						nodeLookup.GetNodeInfo(node).SwimLaneDescriptor;

					if (lane != null) {
						laneNodeCount++;

						int laneIndex = lane.ComputedLaneIndex;
						lanes[node.Index] = laneIndex;
						maxLane = Math.Max(maxLane, laneIndex);
					}
				}
			}

			if (laneNodeCount > 0 && maxLane > 0) {
				swimLaneIndices = lanes;
				laneMaxIndex = new int[layerLists.Length];

				for (int layerIndex = 0; layerIndex < laneMaxIndex.Length; layerIndex++) {
					laneMaxIndex[layerIndex] = maxLane;
				}

				// With group layout active, the lane assignment is also handed to the group
				// layouter.
				if (groupLayouter != null && groupLayouter.Active) {
					groupLayouter.ComputeEdgeOrder(layerLists, lanes, laneMaxIndex);
				}
				return true;
			}
			swimLaneIndices = null;
			laneMaxIndex = null;
			return false;
		}

		/// <summary>
		/// Builds a layer order from an undirected depth-first search: each node entered moves to
		/// the end of its layer, so nodes end up in discovery order. With random, the start node
		/// and edge order are randomized; the order is then rewritten by constraints, lanes or
		/// plain sequential positions.
		/// </summary>
		internal virtual void RunSearchPass(Graph2 graph, ObjectLinkedList[] layerLists, int[] order, RandomSampler random) {
			Vertex start = null;
			ChainLink[] cells = new ChainLink[graph.NodeTally];
			// Layer numbers are stored plus one so that 0 marks nodes in no layer, such as
			// dummies, which CellMoveTraversal leaves in place.
			int[] layerNumbers = new int[graph.NodeTally];

			for (int layerIndex = 0; layerIndex < layerLists.Length; layerIndex++) {
				ObjectLinkedList layer = layerLists[layerIndex];

				if (start == null) {
					start = (Vertex) layer.First;
				}

				for (ChainLink cell = layer.FirstCell; cell != null; cell = cell.GetPrevious()) {
					Vertex node = (Vertex) cell.Info;
					cells[node.Index] = cell;
					layerNumbers[node.Index] = layerIndex + 1;
				}
			}

			// Skips a random number of nodes in cursor order to pick the start node.
			if (random != null) {
				//start the search at a random node
				int skip = random.NextInt(graph.NodeTally);
				for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance()) {
					if (skip == 0) {
						start = cursor.Node;
						break;
					}
					skip--;
				}

				ShuffleEdgeOrder(graph, random);
				// Zeroes every position; they are rewritten after the search.
				ArraySorter.Fill(order, 0);
			}

			// Sorts the edge lists by the unset-negated comparers over the secondary and primary
			// marks before the search walks them.
			graph.SortNodesAndEdges(new EdgeComparers.UnsetNegatedComparer(secondaryTypes),
				new EdgeComparers.UnsetNegatedComparer(primaryTypes));

			DepthFirstVisitor graphSearch = new CellMoveTraversal(cells, layerNumbers, layerLists);
			graphSearch.DirectedMode = false;
			graphSearch.LookFurtherMode = true;
			graphSearch.RunFrom(graph, start);

			// Constraint and lane comparers set positions themselves through SortLayer; otherwise
			// positions follow the list order.
			if (constraints != null) {
				constraintComparer = constraints.GetComparer(graph, layerLists, order);

				for (int layerIndex = 0; layerIndex < layerLists.Length; layerIndex++) {
					SortLayer(layerLists[layerIndex], order, constraintComparer);
				}
				return;
			}

			if (laneComparer != null) {
				for (int layerIndex = 0; layerIndex < layerLists.Length; layerIndex++) {
					SortLayer(layerLists[layerIndex], order, laneComparer);
				}
				return;
			}

			for (int layerIndex = 0; layerIndex < layerLists.Length; layerIndex++) {
				AssignPositions(layerLists[layerIndex], order);
			}
		}

		/// <summary>
		/// Alternates sweeps started in the first and second half of the layers, beginning with a
		/// random half, and returns the fewest crossings seen. It stops after 2 worse sweeps, 6
		/// unchanged sweeps or a sweep with 0 crossings.
		/// </summary>
		private int Sift(RandomSampler random) {
			zaldaNia.yFiles.Algorithms.AlgorithmAbortedException.ThrowIfAborted();
			bool improved = false;
			int bestCrossings = int.MaxValue;
			int crossings = int.MaxValue;

			int[] bestPositions = new int[positions.Length];

			int mode = random.NextInt(2);

			int unchangedCount = 0;
			int worseCount = 0;
			while (worseCount < 2 && unchangedCount < 6 && bestCrossings > 0) {
				crossings = SweepFrom(mode, random);

				if (crossings < bestCrossings) {
					bestCrossings = crossings;
					improved = true;

					CopyPositions(positions, bestPositions);
				} else if (crossings > bestCrossings) {
					worseCount++;
				} else {
					unchangedCount++;
				}

				mode = (mode + 1) % 2;
			}

			// Restores the best positions only when the last sweep was worse; an equal last sweep
			// keeps its own order.
			if (improved && crossings > bestCrossings) {
				RestorePositions(bestPositions);
			}

			return bestCrossings;
		}

		/// <summary>
		/// Sorts the in-edges, the out-edges or both of each node in the layer; a null comparer
		/// leaves that side as it is.
		/// </summary>
		private void SortLayerEdges(ObjectLinkedList layer, IComparer inComparer, IComparer outComparer) {
			if (inComparer != null || outComparer != null) {
				for (ChainLink cell = layer.FirstCell;
				     cell != null;
				     cell = cell.GetPrevious()) {
					Vertex node = (Vertex) cell.Info;
					if (inComparer != null) {
						node.SortInEdges(inComparer);
					}

					if (outComparer != null) {
						node.SortOutEdges(outComparer);
					}
				}
			}
		}

		/// <summary>
		/// Graph-wide variant: sorts all nodes' edges at once.
		/// </summary>
		private void SortGraphEdges(Graph2 graph, IComparer inComparer, IComparer outComparer) {
			if (inComparer != null || outComparer != null) {
				graph.SortNodesAndEdges(inComparer, outComparer);
			}
		}

		/// <summary>
		/// Keeps the start layer fixed, places layers from it up to layer 0 and down to the last,
		/// each against its already placed neighbour, then optionally transposes and counts
		/// crossings. Mode 0 draws the start layer from the first half, mode 1 from the second:
		/// with 6 layers, mode 0 gives 0 to 2 and mode 1 gives 3 to 5.
		/// </summary>
		private int SweepFrom(int mode, LcgRandom random) {
			int startLayer = 0;

			if (mode == 0) {
				startLayer = random.NextInt(layers.Length) / 2;
			} else if (mode == 1) {
				startLayer = (layers.Length +
				              random.NextInt(layers.Length)) /
				             2;
			} else if (mode == 2) {
				startLayer = random.NextInt(layers.Length);
			}

			// Tells the group layouter which layer stays fixed.
			groupLayouter.UpdateLayer(startLayer);
			for (int layerIndex = startLayer - 1; layerIndex >= 0; layerIndex--) {
				SweepUpLayer(layers, layerIndex, positions);
			}

			for (int layerIndex = startLayer + 1;
			     layerIndex < layers.Length; layerIndex++) {
				SweepDownLayer(layers, layerIndex, positions);
			}

			// With group layout, transposition runs only when GroupTranspositionEnabled is set.
			if (transpositionEnabled) {
				if (!groupLayouter.Active || groupTranspositionEnabled) {
					Transpose(positions);
				}
			}

			return CountCrossings();
		}

		/// <summary>
		/// Places a layer against the fixed layer above it: each node's value comes from its
		/// in-edges, lanes and constraints shift the values, and the layer is sorted by them or
		/// handed to the group layouter.
		/// </summary>
		internal virtual void SweepDownLayer(ObjectLinkedList[] layerLists, int layerIndex, int[] order) {
			ObjectLinkedList fixedLayer = layerLists[layerIndex - 1];
			ObjectLinkedList layer = layerLists[layerIndex];

			int fixedCount = fixedLayer.Count;
			int count = layer.Count;

			float maxValue = 1f;

			for (ChainLink cell = layer.FirstCell;
			     cell != null; cell = cell.GetPrevious()) {
				Vertex node = (Vertex) cell.Info;
				int nodeIndex = node.Index;

				switch (weightHeuristic) {
					case 0:
						nodeValues[nodeIndex] = ComputeBarycenter(
							node, count, false,
							fixedCount, order);
						break;
					case 1:
						nodeValues[nodeIndex] = ComputeMedian(
							node, count, false,
							fixedCount, order);
						break;
				}

				// Tie-break keeping the current order: position / (fixedCount * 200), e.g. 3 /
				// 1000 = 0.003 for position 3 with 5 fixed nodes.
				nodeValues[nodeIndex] += (float) order[nodeIndex]/
				                         (float) (fixedCount*200);

				// Lane nodes move into a band per lane, adding (lane + 1) * (fixedCount + 1) * 2,
				// so with 4 fixed nodes lane 0 adds 10 and lane 1 adds 20; nodes without lane are
				// stretched by 2 * (laneMax + 1) across those bands.
				if (swimLaneIndices != null) {
					//apply swimlanes
					int lane = swimLaneIndices[nodeIndex];
					if (lane < 0) {
						nodeValues[nodeIndex] = 2f*nodeValues[nodeIndex]*(laneMaxIndex[layerIndex] + 1);
					} else {
						nodeValues[nodeIndex] += (lane + 1)*((fixedCount + 1)*2);
					}
				}

				// maxValue starts at 1, so the constraint mapping below divides by at least 1 and
				// scales values to at most 1 before scale and offset.
				if (maxValue < nodeValues[nodeIndex]) {
					maxValue = nodeValues[nodeIndex];
				}
			}

			if (constraints != null) {
				for (ChainLink cell = layer.FirstCell;
				     cell != null;
				     cell = cell.GetPrevious()) {
					int nodeIndex =
						((Vertex) cell.Info).Index;
					nodeValues[nodeIndex] =
						nodeValues[nodeIndex]/maxValue*
						constraintScales[nodeIndex] + constraintOffsets[nodeIndex];
				}
			}

			if (groupLayouter.Active) {
				groupLayouter.ApplyLayerSlice(layer, layerIndex, nodeValues, order);
			} else {
				SortLayer(layer, order, nodeValueComparer);
			}

			// Transposition here uses only the in-edges toward the fixed layer; the fixed layer's
			// out-edges are re-sorted afterwards because swaps moved their targets.
			if (transpositionEnabled) {
				if (!groupLayouter.Active || groupTranspositionEnabled) {
					SortLayerEdges(layer, targetOrder, null);
					TransposeLayer(layer, true, false, order);
					SortLayerEdges(fixedLayer, null, sourceOrderReversed);
				}
			}
		}

		/// <summary>
		/// Mirror of SweepDownLayer against the fixed layer below: values come from out-edges,
		/// transposition uses out-edges, and the fixed layer's in-edges are re-sorted afterwards.
		/// </summary>
		internal virtual void SweepUpLayer(ObjectLinkedList[] layerLists, int layerIndex, int[] order) {
			ObjectLinkedList fixedLayer = layerLists[layerIndex + 1];
			ObjectLinkedList layer = layerLists[layerIndex];

			int fixedCount = fixedLayer.Count;
			int count = layer.Count;

			float maxValue = 1f;

			for (ChainLink cell = layer.FirstCell;
			     cell != null; cell = cell.GetPrevious()) {
				Vertex node = (Vertex) cell.Info;
				int nodeIndex = node.Index;

				switch (weightHeuristic) {
					case 0:
						nodeValues[nodeIndex] = ComputeBarycenter(
							node, count, true,
							fixedCount, order);
						break;
					case 1:
						nodeValues[nodeIndex] = ComputeMedian(
							node, count, true,
							fixedCount, order);
						break;
				}

				nodeValues[nodeIndex] += (float) order[nodeIndex]/
				                         (float) (fixedCount*200);

				if (swimLaneIndices != null) {
					//apply swimlanes
					int lane = swimLaneIndices[nodeIndex];
					if (lane < 0) {
						nodeValues[nodeIndex] = 2f*nodeValues[nodeIndex]*(laneMaxIndex[layerIndex] + 1);
					} else {
						nodeValues[nodeIndex] += (lane + 1)*((fixedCount + 1)*2);
					}
				}

				if (maxValue < nodeValues[nodeIndex]) {
					maxValue = nodeValues[nodeIndex];
				}
			}

			if (constraints != null) {
				for (ChainLink cell = layer.FirstCell;
				     cell != null;
				     cell = cell.GetPrevious()) {
					int nodeIndex =
						((Vertex) cell.Info).Index;
					nodeValues[nodeIndex] =
						nodeValues[nodeIndex]/maxValue*
						constraintScales[nodeIndex] + constraintOffsets[nodeIndex];
				}
			}

			if (groupLayouter.Active) {
				groupLayouter.ApplyLayerSlice(layer, layerIndex, nodeValues, order);
			} else {
				SortLayer(layer, order, nodeValueComparer);
			}

			if (transpositionEnabled) {
				if (!groupLayouter.Active || groupTranspositionEnabled) {
					SortLayerEdges(layer, null, targetOrderReversed);
					TransposeLayer(layer, false, true, order);
					SortLayerEdges(fixedLayer, sourceOrder, null);
				}
			}
		}

		/// <summary>
		/// Collects one value per edge toward the fixed layer: the neighbour's position, or for a
		/// same-layer edge the position of its other end, lowered by 0.3 for BackwardMark, raised
		/// by 0.3 for ForwardMark, plus weight * 0.01. Returns the median, interpolated for even
		/// counts above 2.
		/// </summary>
		private float ComputeMedian(Vertex node, int count, bool useOutEdges, int fixedCount, int[] order) {
			int neighborCount = 0;

			if (useOutEdges) {
				Edge edge = node.FirstOutEdge;
				while (edge != null) {
					int targetIndex = edge.Target.Index;

					float value;
					// For a dummy target the value comes from the node at the dummy's other end,
					// which is in this same layer.
					if (layerIds[targetIndex] < 0) {
						Vertex opposite = edge.NextInEdge == null
							? edge.PrevInEdge.Source
							: edge.NextInEdge.Source;
						value = order[opposite.Index];
					} else {
						value = order[targetIndex];
					}

					//weighted median
					if (secondaryTypes != null) {
						int edgeIndex = edge.Index;
						switch (secondaryTypes[edgeIndex]) {
							case BackwardMark:
								value -= 0.3f;
								break;
							case ForwardMark:
								value += 0.3f;
								break;
						}
						value += secondaryWeights[edgeIndex]*0.01f;
					}

					neighborValues[neighborCount] = value;
					edge = edge.NextOutEdge;
					neighborCount++;
				}
			} else {
				Edge edge = node.FirstInEdge;
				while (edge != null) {
					int sourceIndex = edge.Source.Index;

					float value;
					if (layerIds[sourceIndex] < 0) {
						Vertex opposite = edge.NextOutEdge == null
							? edge.PrevOutEdge.Target
							: edge.NextOutEdge.Target;
						value = order[opposite.Index];
					} else {
						value = order[sourceIndex];
					}

					//weighted median
					if (primaryTypes != null) {
						int edgeIndex = edge.Index;
						switch (primaryTypes[edgeIndex]) {
							case BackwardMark:
								value -= 0.3f;
								break;
							case ForwardMark:
								value += 0.3f;
								break;
						}
						value += primaryWeights[edgeIndex]*0.01f;
					}

					neighborValues[neighborCount] = value;
					edge = edge.NextInEdge;
					neighborCount++;
				}
			}

			// No edge toward the fixed layer: the node's own position is rescaled to the fixed
			// layer's range, (fixedCount - 1) * position / (count - 1); position 2 in a layer of 5
			// against 3 fixed nodes gives 2 * 2 / 4 = 1.
			if (neighborCount == 0) {
				return (float) ((fixedCount - 1)*
				                order[node.Index])/
				       (float) (count - 1);
			}

			ArraySorter.Sort(neighborValues, 0, neighborCount, null);
			int middle = neighborCount >> 1;

			if ((neighborCount & 1) == 1) {
				return neighborValues[middle];
			}
			if (neighborCount == 2) {
				return (neighborValues[0] + neighborValues[1])*0.5f;
			}
			// Even counts above 2 interpolate between the two middle values, pulled toward the one
			// on the tighter side: for 0, 1, 2, 6, lowerSpan 1 and upperSpan 4 give (1 * 4 + 2 *
			// 1) / 5 = 1.2.
			float lowerSpan = neighborValues[middle - 1] - neighborValues[0];
			float upperSpan = neighborValues[neighborCount - 1] - neighborValues[middle];
			// Both spans 0 averages the middle pair; lowerSpan 0 alone yields the lower middle
			// value through the formula below, upperSpan 0 alone the upper one.
			if (lowerSpan == 0.0f) {
				if (upperSpan == 0f) {
					return (neighborValues[middle - 1] +
					        neighborValues[middle])*0.5f;
				}
			}

			return ((neighborValues[middle - 1]*upperSpan) +
			        (neighborValues[middle]*lowerSpan))/
			       (lowerSpan + upperSpan);
		}

		/// <summary>
		/// Averages positions over the edges toward the fixed layer, shifting each by its mark
		/// (0.3) and weight (0.01 per unit). A same-layer edge uses its other end's position in
		/// this layer, rescaled to the fixed layer's range, and the partner's mark and weight shift
		/// it in the opposite direction.
		/// </summary>
		private float ComputeBarycenter(Vertex node, int count, bool useOutEdges, int fixedCount, int[] order) {
			float sum = 0.0f;

			int degree = (useOutEdges
				? node.OutDegree
				: node.InDegree);

			if (degree == 0) {
				return (float) ((fixedCount - 1)*
				                order[node.Index])/
				       (float) (count - 1);
			}

			if (useOutEdges) {
				for (Edge edge = node.FirstOutEdge;
				     edge != null;
				     edge = edge.NextOutEdge) {
					int targetIndex = edge.Target.Index;

					if (layerIds[targetIndex] < 0) {
						Edge partner = edge.NextInEdge != null
							? edge.NextInEdge
							: edge.PrevInEdge;
						Vertex opposite = partner.Source;
						sum += (float) ((fixedCount - 1)*
						                order[opposite.Index])/
						       (float) (count - 1);

						//weighted barycenter
						if (primaryTypes != null) {
							int edgeIndex = partner.Index;
							switch (primaryTypes[edgeIndex]) {
								case BackwardMark:
									sum += 0.3f;
									break;
								case ForwardMark:
									sum -= 0.3f;
									break;
							}
							sum -= primaryWeights[edgeIndex]*0.01f;
						}
					} else {
						sum += order[targetIndex];

						//weighted barycenter
						if (secondaryTypes != null) {
							int edgeIndex = edge.Index;
							switch (secondaryTypes[edgeIndex]) {
								case BackwardMark:
									sum -= 0.3f;
									break;
								case ForwardMark:
									sum += 0.3f;
									break;
							}
							sum += secondaryWeights[edgeIndex]*0.01f;
						}
					}
				}
			} else {
				for (Edge edge = node.FirstInEdge;
				     edge != null;
				     edge = edge.NextInEdge) {
					int sourceIndex = edge.Source.Index;

					if (layerIds[sourceIndex] < 0) {
						Edge partner = edge.NextOutEdge != null
							? edge.NextOutEdge
							: edge.PrevOutEdge;
						Vertex opposite = partner.Target;
						sum += (float) ((fixedCount - 1)*
						                order[opposite.Index])/
						       (float) (count - 1);

						//weighted barycenter
						if (secondaryTypes != null) {
							int edgeIndex = partner.Index;
							switch (secondaryTypes[edgeIndex]) {
								case BackwardMark:
									sum += 0.3f;
									break;
								case ForwardMark:
									sum -= 0.3f;
									break;
							}
							sum -= secondaryWeights[edgeIndex]*0.01f;
						}
					} else {
						sum += order[sourceIndex];

						//weighted barycenter
						if (primaryTypes != null) {
							int edgeIndex = edge.Index;
							switch (primaryTypes[edgeIndex]) {
								case BackwardMark:
									sum -= 0.3f;
									break;
								case ForwardMark:
									sum += 0.3f;
									break;
							}
							sum += primaryWeights[edgeIndex]*0.01f;
						}
					}
				}
			}

			// Divides by the full degree, which counts each dummy edge as one neighbour; in-edges
			// from positions 1 and 4 with UnsetMark and weight 0 give 2.5.
			return (sum/degree);
		}

		/// <summary>
		/// Numbers the layer's nodes 0, 1, 2 and so on in list order.
		/// </summary>
		private void AssignPositions(ObjectLinkedList layer, int[] order) {
			int position = 0;
			for (ChainLink cell = layer.FirstCell;
			     cell != null; cell = cell.GetPrevious()) {
				order[((Vertex) cell.Info).Index] =
					position++;
			}
		}

		private void CopyPositions(int[] source, int[] target) {
			Array.Copy(source, 0, target, 0, source.Length);
		}

		/// <summary>
		/// Copies the saved positions back and rearranges each layer list to match them.
		/// </summary>
		private void RestorePositions(int[] savedPositions) {
			CopyPositions(savedPositions, positions);
			for (int layerIndex = 0; layerIndex < layers.Length; layerIndex++) {
				ApplyPositions(layers[layerIndex],
					positions);
			}
		}

		/// <summary>
		/// Two-step reorder through nodeBuffer: each node is first put at its position, then the
		/// cells are refilled in that order. The positions in a layer must be exactly 0 to count -
		/// 1.
		/// </summary>
		private void ApplyPositions(ObjectLinkedList layer, int[] order) {
			ChainLink cell = layer.FirstCell;

			while (cell != null) {
				Vertex node = (Vertex) cell.Info;
				nodeBuffer[order[node.Index]] =
					node;
				cell = cell.GetPrevious();
			}

			int position = 0;

			for (ChainLink target = layer.FirstCell;
			     target != null;
			     position++, target = target.GetPrevious()) {
				target.Info = nodeBuffer[position];
			}
		}

		/// <summary>
		/// Sorts the layer's nodes with the comparer through nodeBuffer, writes them back into the
		/// existing cells and renumbers their positions from 0.
		/// </summary>
		private void SortLayer(ObjectLinkedList layer, int[] order, IComparer comparer) {
			int position = 0;

			for (ChainLink cell = layer.FirstCell;
			     cell != null; position++, cell = cell.GetPrevious()) {
				nodeBuffer[position] = (Vertex) cell.Info;
			}

			ArraySorter.Sort(nodeBuffer, 0, layer.Count, comparer);

			position = 0;
			for (ChainLink cell = layer.FirstCell;
			     cell != null; position++, cell = cell.GetPrevious()) {
				Vertex node = nodeBuffer[position];
				cell.Info = node;
				order[node.Index] = position;
			}
		}

		#region Nested type: CellMoveTraversal
		/// <summary>
		/// Depth-first visitor that moves a node's cell to the end of its layer when the node is
		/// entered, turning discovery order into layer order.
		/// </summary>
		private sealed class CellMoveTraversal : DepthFirstVisitor
		{
			public CellMoveTraversal(ChainLink[] cells, int[] layerNumbers, ObjectLinkedList[] layerLists) {
				this.cells = cells;
				this.layerNumbers = layerNumbers;
				this.layerLists = layerLists;
			}

			/// <summary>
			/// Moves the cell of the entered node to the end of its layer.
			/// </summary>
			protected override void OnNodeEntered(Vertex node, int dfsNumber) {
				ChainLink cell = cells[node.Index];
				int layerIndex =
					layerNumbers[node.Index] -
					1;

				// Nodes in no layer have layer number 0, giving -1 here, and are left alone.
				if (layerIndex >= 0) {
					ObjectLinkedList layer = layerLists[layerIndex];
					layer.RemoveCell(cell);
					layer.RelinkLast(cell);
				}
			}

			private readonly ChainLink[] cells;
			private readonly int[] layerNumbers;
			private readonly ObjectLinkedList[] layerLists;
		}
		#endregion

		#region Nested type: SourceCoordinateComparer
		/// <summary>
		/// Compares edges by the integer part of nodeValues at their sources, so 3.2 and 3.9
		/// compare equal.
		/// </summary>
		private sealed class SourceCoordinateComparer : IComparer
		{
			public SourceCoordinateComparer(LayerOrderer owner) {
				this.owner = owner;
			}

			int IComparer.Compare(object x, object y) {
				return (int) owner.nodeValues[((Edge) x).Source.Index] -
				       (int) owner.nodeValues[((Edge) y).Source.Index];
			}

			private readonly LayerOrderer owner;
		}
		#endregion

		#region Nested type: TargetCoordinateComparer
		/// <summary>
		/// Same as SourceCoordinateComparer, read at the edges' targets.
		/// </summary>
		private sealed class TargetCoordinateComparer : IComparer
		{
			public TargetCoordinateComparer(LayerOrderer owner) {
				this.owner = owner;
			}

			int IComparer.Compare(object x, object y) {
				return (int) owner.nodeValues[((Edge) x).Target.Index] -
				       (int) owner.nodeValues[((Edge) y).Target.Index];
			}

			private readonly LayerOrderer owner;
		}
		#endregion

		#region Nested type: NodeValueComparer
		/// <summary>
		/// Orders nodes by ascending value in the shared array, which the sweeps and the random
		/// rounds rewrite before each sort.
		/// </summary>
		internal sealed class NodeValueComparer : IComparer
		{
			internal readonly float[] values;

			internal NodeValueComparer(float[] values) {
				this.values = values;
			}

			#region IComparer interface

			int IComparer.Compare(object x, object y) {
				Vertex first = (Vertex) x;
				Vertex second = (Vertex) y;

				float difference = values[first.Index] - values[second.Index];

				if (difference > 0.0) {
					return 1;
				} else if (difference < 0.0) {
					return - 1;
				}

				return 0;
			}

			#endregion
		}
		#endregion

		#region Nested type: OutEdgeOrderComparer
		/// <summary>
		/// Orders edges by primary mark, puts positive primary weights before zero ones with
		/// weighted edges by ascending weight, then by target position, then by secondary mark and
		/// weight the same way. Example: equal marks with weights 3 and 0 put the weighted edge
		/// first.
		/// </summary>
		internal sealed class OutEdgeOrderComparer : IComparer
		{
			internal OutEdgeOrderComparer(int[] positions, sbyte[] primaryTypes, int[] primaryWeights, sbyte[] secondaryTypes, int[] secondaryWeights) {
				this.positions = positions;
				this.primaryTypes = primaryTypes;
				this.secondaryTypes = secondaryTypes;
				this.primaryWeights = primaryWeights;
				this.secondaryWeights = secondaryWeights;
			}

			#region IComparer interface

			int IComparer.Compare(object x, object y) {
				Edge first = (Edge) x;
				Edge second = (Edge) y;

				int firstIndex = first.Index;
				int secondIndex = second.Index;

				//edge types
				int typeDifference = primaryTypes[firstIndex] - primaryTypes[secondIndex];
				if (typeDifference != 0) {
					return typeDifference;
				}

				int firstWeight = primaryWeights[firstIndex];
				int secondWeight = primaryWeights[secondIndex];

				if (firstWeight > 0) {
					if (secondWeight > 0) {
						return firstWeight - secondWeight;
					}
					return - 1;
				}
				if (secondWeight > 0) {
					return 1;
				}

				int positionDifference = positions[first.Target.Index] - positions[second.Target.Index];
				if (positionDifference != 0) {
					return positionDifference;
				}

				int secondaryTypeDifference = secondaryTypes[firstIndex] - secondaryTypes[secondIndex];
				if (secondaryTypeDifference != 0) {
					return secondaryTypeDifference;
				}

				int firstSecondaryWeight = secondaryWeights[firstIndex];
				int secondSecondaryWeight = secondaryWeights[secondIndex];

				if (firstSecondaryWeight > 0) {
					if (secondSecondaryWeight > 0) {
						return firstSecondaryWeight - secondSecondaryWeight;
					}
					return - 1;
				}
				if (secondSecondaryWeight > 0) {
					return 1;
				}
				return 0;
			}

			#endregion

			internal readonly sbyte[] primaryTypes;
			internal readonly sbyte[] secondaryTypes;
			internal readonly int[] primaryWeights;
			internal readonly int[] secondaryWeights;
			internal readonly int[] positions;
		}
		#endregion

		#region Nested type: InEdgeOrderComparer
		/// <summary>
		/// Mirror of OutEdgeOrderComparer: secondary mark and weight first, then source position,
		/// then primary mark and weight.
		/// </summary>
		internal class InEdgeOrderComparer : IComparer
		{
			internal InEdgeOrderComparer(int[] positions, sbyte[] primaryTypes, int[] primaryWeights, sbyte[] secondaryTypes, int[] secondaryWeights) {
				this.positions = positions;
				this.primaryTypes = primaryTypes;
				this.secondaryTypes = secondaryTypes;
				this.primaryWeights = primaryWeights;
				this.secondaryWeights = secondaryWeights;
			}

			#region IComparer interface

			int IComparer.Compare(object x, object y) {
				Edge first = (Edge) x;
				Edge second = (Edge) y;

				int firstIndex = first.Index;
				int secondIndex = second.Index;

				//edge types
				int typeDifference = secondaryTypes[firstIndex] - secondaryTypes[secondIndex];
				if (typeDifference != 0) {
					return typeDifference;
				}

				int firstWeight = secondaryWeights[firstIndex];
				int secondWeight = secondaryWeights[secondIndex];

				if (firstWeight > 0) {
					if (secondWeight > 0) {
						return firstWeight - secondWeight;
					}
					return - 1;
				}
				if (secondWeight > 0) {
					return 1;
				}

				int positionDifference = positions[first.Source.Index] - positions[second.Source.Index];
				if (positionDifference != 0) {
					return positionDifference;
				}

				int primaryTypeDifference = primaryTypes[firstIndex] - primaryTypes[secondIndex];
				if (primaryTypeDifference != 0) {
					return primaryTypeDifference;
				}

				int firstPrimaryWeight = primaryWeights[firstIndex];
				int secondPrimaryWeight = primaryWeights[secondIndex];

				if (firstPrimaryWeight > 0) {
					if (secondPrimaryWeight > 0) {
						return firstPrimaryWeight - secondPrimaryWeight;
					}
					return - 1;
				}
				if (secondPrimaryWeight > 0) {
					return 1;
				}
				return 0;
			}

			#endregion

			internal readonly sbyte[] primaryTypes;
			internal readonly sbyte[] secondaryTypes;
			internal readonly int[] primaryWeights;
			internal readonly int[] secondaryWeights;
			internal readonly int[] positions;
		}
		#endregion
	}
}
