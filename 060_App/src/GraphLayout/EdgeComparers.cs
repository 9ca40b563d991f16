/*
 * Orders the edges of a layered graph through a family of non-generic IComparer objects.
 * CreateFromGraph walks every layer and writes each node's layer number and position into caller
 * arrays. It also derives per-edge side codes (1, -1, 0, or -2 for unset) and port ranks from the
 * source and target port constraints. Create then picks side and port comparers by two policy
 * values and keeps them with layer and position comparers over the node arrays. The Create*Order
 * methods combine these into composite edge comparers that use a sibling edge in place of any node
 * whose key is negative. The offset and endpoint comparers instead order edges by a float built
 * from node position and port coordinates.
 */
using App.Geometry;
using App.Grid.Layout;
using App.Maps;
using GraphAlgorithms;
using System;
using System.Collections;

namespace GraphLayout;

/// <summary>
/// Holds the node key array and six comparers, fixed after construction; each Create*Order call
/// builds a fresh composite over this same shared state, and all arrays are kept by reference and
/// read only when Compare runs.
/// </summary>
internal sealed class EdgeComparers
{
	/// <summary>
	/// Orders edges by their source node, and edges leaving the same source by TieComparer then
	/// FinalComparer. CreateNodeOrder(true) supplies the position, source side and source port
	/// comparers for these roles.
	/// </summary>
	internal sealed class SourceOutEdgeComparer : IComparer
	{
		/// <summary>
		/// Indexed by Vertex.Index; a negative entry makes Compare reason about the node's
		/// neighbouring out-edge instead of the node's own place.
		/// </summary>
		internal readonly int[] NodeKeys;

		/// <summary>
		/// Vertex comparer used both for the two sources and for the targets of sibling edges.
		/// </summary>
		internal readonly IComparer TargetComparer;

		internal readonly IComparer TieComparer;

		internal readonly IComparer FinalComparer;

		internal SourceOutEdgeComparer(int[] nodeKeys, IComparer targetComparer, IComparer tieComparer, IComparer finalComparer)
		{
			NodeKeys = nodeKeys;
			TargetComparer = targetComparer;
			TieComparer = tieComparer;
			FinalComparer = finalComparer;
		}

		int IComparer.Compare(object x, object y)
		{
			Edge edge = (Edge)x;
			Edge edge2 = (Edge)y;
			Vertex source = edge.Source;
			Vertex source2 = edge2.Source;
			// Shared source: the vertex order cannot separate the edges, so the per-edge comparers
			// decide.
			if (source == source2)
			{
				int tieOrder = TieComparer.Compare(edge, edge2);
				if (tieOrder != 0)
				{
					return tieOrder;
				}
				return FinalComparer.Compare(edge, edge2);
			}
			// For a negative-key source, the next edge in its out-edge list (or the previous one
			// when this edge is last) stands in; it is dereferenced, so such a source is expected
			// to have at least two out-edges.
			if (NodeKeys[source.Index] < 0)
			{
				Edge sibling = ((edge.NextOutEdge == null) ? edge.PrevOutEdge : edge.NextOutEdge);
				Vertex siblingTarget = sibling.Target;
				if (NodeKeys[source2.Index] < 0)
				{
					Edge sibling2 = ((edge2.NextOutEdge == null) ? edge2.PrevOutEdge : edge2.NextOutEdge);
					Vertex siblingTarget2 = sibling2.Target;
					// A direction is negative when an edge's target lies before its sibling's
					// target, positive when after, and 0 when the comparer ties them.
					int direction = TargetComparer.Compare(edge.Target, siblingTarget);
					int direction2 = TargetComparer.Compare(edge2.Target, siblingTarget2);
					// Only a negative direction facing a positive one (returns 1, edge sorts
					// later) or a non-negative one facing a negative one (returns -1) decides
					// here; every other pair goes on to the sibling comparison.
					if (direction < 0)
					{
						if (direction2 > 0)
						{
							return 1;
						}
					}
					else if (direction2 < 0)
					{
						return -1;
					}
					// Arguments are swapped, so edges follow their siblings' targets in reverse: a
					// sibling target further along puts its edge earlier. Ties then fall to the
					// siblings' side and port, also reversed.
					int siblingOrder = TargetComparer.Compare(siblingTarget2, siblingTarget);
					if (siblingOrder == 0)
					{
						int siblingTie = TieComparer.Compare(sibling2, sibling);
						if (siblingTie == 0)
						{
							int siblingFinal = FinalComparer.Compare(sibling2, sibling);
							if (siblingFinal == 0)
							{
								// Last resort scales the source index difference by direction,
								// e.g. source indices 5 and 3 with direction -1 give -2 so edge
								// sorts first; with direction 0 the edges compare equal.
								return (source.Index - source2.Index) * direction;
							}
							return siblingFinal;
						}
						return siblingTie;
					}
					return siblingOrder;
				}
				// Only the first source has a negative key: the result comes from this edge and
				// its sibling alone, without looking at edge2.
				return TargetComparer.Compare(siblingTarget, edge.Target);
			}
			if (NodeKeys[source2.Index] < 0)
			{
				// Mirror case: only the second source has a negative key, so edge2's target
				// against its sibling's target decides.
				Vertex otherTarget = ((edge2.NextOutEdge == null) ? edge2.PrevOutEdge.Target : edge2.NextOutEdge.Target);
				return TargetComparer.Compare(edge2.Target, otherTarget);
			}
			// Two distinct ordinary sources: their position order decides, whatever the targets
			// are.
			return TargetComparer.Compare(source, source2);
		}
	}

	/// <summary>
	/// Orders edges first by the primary side and port comparers, then by target node (with in-edge
	/// siblings standing in for negative-key targets), then by the secondary side and port
	/// comparers, and finally by edge index. CreateSourceOrder(true) wires source side and port as
	/// primary and target side and port as secondary.
	/// </summary>
	internal sealed class SourceInEdgeComparer : IComparer
	{
		private readonly IComparer LayerComparer;

		private readonly IComparer PositionComparer;

		/// <summary>
		/// The primary pair is consulted before any node; the secondary pair only once two ordinary
		/// targets tie.
		/// </summary>
		private readonly IComparer PrimarySideComparer;

		private readonly IComparer PrimaryOrderComparer;

		private readonly IComparer SecondarySideComparer;

		private readonly IComparer SecondaryOrderComparer;

		private readonly int[] NodeKeys;

		internal SourceInEdgeComparer(int[] nodeKeys, IComparer layerComparer, IComparer positionComparer, IComparer primarySideComparer, IComparer primaryOrderComparer, IComparer secondarySideComparer, IComparer secondaryOrderComparer)
		{
			NodeKeys = nodeKeys;
			LayerComparer = layerComparer;
			PositionComparer = positionComparer;
			PrimarySideComparer = primarySideComparer;
			PrimaryOrderComparer = primaryOrderComparer;
			SecondaryOrderComparer = secondaryOrderComparer;
			SecondarySideComparer = secondarySideComparer;
		}

		int IComparer.Compare(object x, object y)
		{
			Edge edge = (Edge)x;
			Edge edge2 = (Edge)y;
			Vertex source = edge.Source;
			Vertex source2 = edge2.Source;
			// Side and port are tested before any node is looked at, so two edges with different
			// primary sides never reach the target comparison.
			int sideOrder = PrimarySideComparer.Compare(edge, edge2);
			if (sideOrder != 0)
			{
				return sideOrder;
			}
			int portOrder = PrimaryOrderComparer.Compare(edge, edge2);
			if (portOrder != 0)
			{
				return portOrder;
			}
			Vertex target = edge.Target;
			Vertex target2 = edge2.Target;
			// A negative-key target is represented by its neighbouring in-edge (next, else
			// previous); the direction comes from this edge's source against that sibling's
			// source, so the target needs a second in-edge.
			if (NodeKeys[target.Index] < 0)
			{
				Edge sibling = ((edge.NextInEdge == null) ? edge.PrevInEdge : edge.NextInEdge);
				Vertex siblingSource = sibling.Source;
				if (NodeKeys[target2.Index] < 0)
				{
					Edge sibling2 = ((edge2.NextInEdge == null) ? edge2.PrevInEdge : edge2.NextInEdge);
					Vertex siblingSource2 = sibling2.Source;
					int direction = PositionComparer.Compare(source, siblingSource);
					int direction2 = PositionComparer.Compare(source2, siblingSource2);
					if (direction < 0)
					{
						if (direction2 > 0)
						{
							return 1;
						}
					}
					else if (direction2 < 0)
					{
						return -1;
					}
					// Reversed arguments: a sibling whose source lies further along moves its edge
					// earlier; ties fall to the siblings' primary side and port, again reversed.
					int siblingOrder = PositionComparer.Compare(siblingSource2, siblingSource);
					if (siblingOrder == 0)
					{
						int siblingSide = PrimarySideComparer.Compare(sibling2, sibling);
						if (siblingSide == 0)
						{
							int siblingPort = PrimaryOrderComparer.Compare(sibling2, sibling);
							if (siblingPort == 0)
							{
								// Target index difference times direction; zero when the direction
								// is zero, so such edges compare equal.
								return (target.Index - target2.Index) * direction;
							}
							return siblingPort;
						}
						return siblingSide;
					}
					return siblingOrder;
				}
				// Only edge's target has a negative key; edge2 plays no part in this result.
				return PositionComparer.Compare(siblingSource, source);
			}
			if (NodeKeys[target2.Index] < 0)
			{
				Vertex otherSource = ((edge2.NextInEdge == null) ? edge2.PrevInEdge.Source : edge2.NextInEdge.Source);
				return PositionComparer.Compare(source2, otherSource);
			}
			// Plain case: targets by position, then secondary side and port, and finally edge
			// index, which keeps distinct edges from comparing equal.
			int targetOrder = PositionComparer.Compare(target, target2);
			if (targetOrder == 0)
			{
				int secondarySide = SecondarySideComparer.Compare(edge, edge2);
				if (secondarySide == 0)
				{
					int secondaryPort = SecondaryOrderComparer.Compare(edge, edge2);
					if (secondaryPort == 0)
					{
						return edge.Index - edge2.Index;
					}
					return secondaryPort;
				}
				return secondarySide;
			}
			return targetOrder;
		}
	}

	/// <summary>
	/// Same ordering as SourceInEdgeComparer but without the leading primary side and port test:
	/// target nodes decide first, and the primary comparers only break ties between siblings.
	/// CreateTargetOrder(true) builds it.
	/// </summary>
	internal sealed class TargetInEdgeComparer : IComparer
	{
		private readonly IComparer LayerComparer;

		private readonly IComparer PositionComparer;

		private readonly IComparer PrimarySideComparer;

		private readonly IComparer PrimaryOrderComparer;

		private readonly IComparer SecondarySideComparer;

		private readonly IComparer SecondaryOrderComparer;

		private readonly int[] NodeKeys;

		internal TargetInEdgeComparer(int[] nodeKeys, IComparer layerComparer, IComparer positionComparer, IComparer primarySideComparer, IComparer primaryOrderComparer, IComparer secondarySideComparer, IComparer secondaryOrderComparer)
		{
			NodeKeys = nodeKeys;
			LayerComparer = layerComparer;
			PositionComparer = positionComparer;
			PrimarySideComparer = primarySideComparer;
			PrimaryOrderComparer = primaryOrderComparer;
			SecondaryOrderComparer = secondaryOrderComparer;
			SecondarySideComparer = secondarySideComparer;
		}

		int IComparer.Compare(object x, object y)
		{
			Edge edge = (Edge)x;
			Edge edge2 = (Edge)y;
			Vertex source = edge.Source;
			Vertex source2 = edge2.Source;
			Vertex target = edge.Target;
			Vertex target2 = edge2.Target;
			// Negative-key targets are handled exactly as in SourceInEdgeComparer, using in-edge
			// siblings and their sources.
			if (NodeKeys[target.Index] < 0)
			{
				Edge sibling = ((edge.NextInEdge == null) ? edge.PrevInEdge : edge.NextInEdge);
				Vertex siblingSource = sibling.Source;
				if (NodeKeys[target2.Index] < 0)
				{
					Edge sibling2 = ((edge2.NextInEdge == null) ? edge2.PrevInEdge : edge2.NextInEdge);
					Vertex siblingSource2 = sibling2.Source;
					int direction = PositionComparer.Compare(source, siblingSource);
					int direction2 = PositionComparer.Compare(source2, siblingSource2);
					if (direction < 0)
					{
						if (direction2 > 0)
						{
							return 1;
						}
					}
					else if (direction2 < 0)
					{
						return -1;
					}
					int siblingOrder = PositionComparer.Compare(siblingSource2, siblingSource);
					if (siblingOrder == 0)
					{
						int siblingSide = PrimarySideComparer.Compare(sibling2, sibling);
						if (siblingSide == 0)
						{
							int siblingPort = PrimaryOrderComparer.Compare(sibling2, sibling);
							if (siblingPort == 0)
							{
								return (target.Index - target2.Index) * direction;
							}
							return siblingPort;
						}
						return siblingSide;
					}
					return siblingOrder;
				}
				return PositionComparer.Compare(siblingSource, source);
			}
			if (NodeKeys[target2.Index] < 0)
			{
				Vertex otherSource = ((edge2.NextInEdge == null) ? edge2.PrevInEdge.Source : edge2.NextInEdge.Source);
				return PositionComparer.Compare(source2, otherSource);
			}
			int targetOrder = PositionComparer.Compare(target, target2);
			if (targetOrder == 0)
			{
				int secondarySide = SecondarySideComparer.Compare(edge, edge2);
				if (secondarySide == 0)
				{
					int secondaryPort = SecondaryOrderComparer.Compare(edge, edge2);
					if (secondaryPort == 0)
					{
						return edge.Index - edge2.Index;
					}
					return secondaryPort;
				}
				return secondarySide;
			}
			return targetOrder;
		}
	}

	/// <summary>
	/// In-edge counterpart of SourceOutEdgeComparer: edges are grouped by target node, and edges
	/// into one target are ordered by WeightComparer then TieComparer. CreateNodeOrder(false)
	/// passes the position comparer and the target side and port comparers, so the field named
	/// WeightComparer holds a side comparer here.
	/// </summary>
	internal sealed class TargetInEdgeSourceComparer : IComparer
	{
		internal readonly IComparer NodeIndexComparer;

		internal readonly IComparer WeightComparer;

		internal readonly IComparer TieComparer;

		internal readonly int[] NodeKeys;

		internal TargetInEdgeSourceComparer(int[] nodeKeys, IComparer nodeIndexComparer, IComparer weightComparer, IComparer tieComparer)
		{
			NodeKeys = nodeKeys;
			NodeIndexComparer = nodeIndexComparer;
			WeightComparer = weightComparer;
			TieComparer = tieComparer;
		}

		int IComparer.Compare(object x, object y)
		{
			Edge edge = (Edge)x;
			Edge edge2 = (Edge)y;
			Vertex target = edge.Target;
			Vertex target2 = edge2.Target;
			// Shared target: side code first, then port rank.
			if (target == target2)
			{
				int weightOrder = WeightComparer.Compare(edge, edge2);
				if (weightOrder != 0)
				{
					return weightOrder;
				}
				return TieComparer.Compare(edge, edge2);
			}
			// Negative-key target: the neighbouring in-edge's source replaces the target, with the
			// same direction rules as the out-edge version.
			if (NodeKeys[target.Index] < 0)
			{
				Edge sibling = ((edge.NextInEdge == null) ? edge.PrevInEdge : edge.NextInEdge);
				Vertex siblingSource = sibling.Source;
				if (NodeKeys[target2.Index] < 0)
				{
					Edge sibling2 = ((edge2.NextInEdge == null) ? edge2.PrevInEdge : edge2.NextInEdge);
					Vertex siblingSource2 = sibling2.Source;
					int direction = NodeIndexComparer.Compare(edge.Source, siblingSource);
					int direction2 = NodeIndexComparer.Compare(edge2.Source, siblingSource2);
					if (direction < 0)
					{
						if (direction2 > 0)
						{
							return 1;
						}
					}
					else if (direction2 < 0)
					{
						return -1;
					}
					int siblingOrder = NodeIndexComparer.Compare(siblingSource2, siblingSource);
					if (siblingOrder == 0)
					{
						int siblingWeight = WeightComparer.Compare(sibling2, sibling);
						if (siblingWeight == 0)
						{
							int siblingTie = TieComparer.Compare(sibling2, sibling);
							if (siblingTie == 0)
							{
								// e.g. target indices 2 and 7 with direction 1 give -5, so edge
								// sorts first.
								return (target.Index - target2.Index) * direction;
							}
							return siblingTie;
						}
						return siblingWeight;
					}
					return siblingOrder;
				}
				return NodeIndexComparer.Compare(siblingSource, edge.Source);
			}
			if (NodeKeys[target2.Index] < 0)
			{
				Vertex otherSource = ((edge2.NextInEdge == null) ? edge2.PrevInEdge.Source : edge2.NextInEdge.Source);
				return NodeIndexComparer.Compare(edge2.Source, otherSource);
			}
			// Two distinct ordinary targets: their position order decides.
			return NodeIndexComparer.Compare(target, target2);
		}
	}

	/// <summary>
	/// Mirror of SourceInEdgeComparer for out-edges: primary side and port first, then source nodes
	/// with out-edge siblings standing in for negative-key sources, then secondary side, port and
	/// edge index. CreateSourceOrder(false) passes target side and port as primary and source side
	/// and port as secondary.
	/// </summary>
	internal sealed class TargetOutEdgeComparer : IComparer
	{
		private readonly IComparer LayerComparer;

		private readonly IComparer PositionComparer;

		private readonly IComparer PrimarySideComparer;

		private readonly IComparer PrimaryOrderComparer;

		private readonly IComparer SecondarySideComparer;

		private readonly IComparer SecondaryOrderComparer;

		private readonly int[] NodeKeys;

		internal TargetOutEdgeComparer(int[] nodeKeys, IComparer layerComparer, IComparer positionComparer, IComparer primarySideComparer, IComparer primaryOrderComparer, IComparer secondarySideComparer, IComparer secondaryOrderComparer)
		{
			NodeKeys = nodeKeys;
			LayerComparer = layerComparer;
			PositionComparer = positionComparer;
			PrimarySideComparer = primarySideComparer;
			PrimaryOrderComparer = primaryOrderComparer;
			SecondaryOrderComparer = secondaryOrderComparer;
			SecondarySideComparer = secondarySideComparer;
		}

		int IComparer.Compare(object x, object y)
		{
			Edge edge = (Edge)x;
			Edge edge2 = (Edge)y;
			Vertex target = edge.Target;
			Vertex target2 = edge2.Target;
			int sideOrder = PrimarySideComparer.Compare(edge, edge2);
			if (sideOrder != 0)
			{
				return sideOrder;
			}
			int portOrder = PrimaryOrderComparer.Compare(edge, edge2);
			if (portOrder != 0)
			{
				return portOrder;
			}
			Vertex source = edge.Source;
			Vertex source2 = edge2.Source;
			// Negative-key source: the direction from this edge's target to its sibling's target
			// drives the order, as in SourceOutEdgeComparer.
			if (NodeKeys[source.Index] < 0)
			{
				Edge sibling = ((edge.NextOutEdge == null) ? edge.PrevOutEdge : edge.NextOutEdge);
				Vertex siblingTarget = sibling.Target;
				if (NodeKeys[source2.Index] < 0)
				{
					Edge sibling2 = ((edge2.NextOutEdge == null) ? edge2.PrevOutEdge : edge2.NextOutEdge);
					Vertex siblingTarget2 = sibling2.Target;
					int direction = PositionComparer.Compare(target, siblingTarget);
					int direction2 = PositionComparer.Compare(target2, siblingTarget2);
					if (direction < 0)
					{
						if (direction2 > 0)
						{
							return 1;
						}
					}
					else if (direction2 < 0)
					{
						return -1;
					}
					int siblingOrder = PositionComparer.Compare(siblingTarget2, siblingTarget);
					if (siblingOrder == 0)
					{
						int siblingSide = PrimarySideComparer.Compare(sibling2, sibling);
						if (siblingSide == 0)
						{
							int siblingPort = PrimaryOrderComparer.Compare(sibling2, sibling);
							if (siblingPort == 0)
							{
								return (source.Index - source2.Index) * direction;
							}
							return siblingPort;
						}
						return siblingSide;
					}
					return siblingOrder;
				}
				return PositionComparer.Compare(siblingTarget, target);
			}
			if (NodeKeys[source2.Index] < 0)
			{
				Vertex otherTarget = ((edge2.NextOutEdge == null) ? edge2.PrevOutEdge.Target : edge2.NextOutEdge.Target);
				return PositionComparer.Compare(target2, otherTarget);
			}
			// Ordinary sources: position order, then the secondary comparers, then edge index.
			int sourceOrder = PositionComparer.Compare(source, source2);
			if (sourceOrder == 0)
			{
				int secondarySide = SecondarySideComparer.Compare(edge, edge2);
				if (secondarySide == 0)
				{
					int secondaryPort = SecondaryOrderComparer.Compare(edge, edge2);
					if (secondaryPort == 0)
					{
						return edge.Index - edge2.Index;
					}
					return secondaryPort;
				}
				return secondarySide;
			}
			return sourceOrder;
		}
	}

	/// <summary>
	/// Same as TargetOutEdgeComparer without the leading primary side and port test; built by
	/// CreateTargetOrder(false), so the primary (target) comparers only break ties between
	/// siblings.
	/// </summary>
	internal sealed class SourceOutEdgeTargetComparer : IComparer
	{
		private readonly IComparer LayerComparer;

		private readonly IComparer PositionComparer;

		private readonly IComparer PrimarySideComparer;

		private readonly IComparer PrimaryOrderComparer;

		private readonly IComparer SecondarySideComparer;

		private readonly IComparer SecondaryOrderComparer;

		private readonly int[] NodeKeys;

		internal SourceOutEdgeTargetComparer(int[] nodeKeys, IComparer layerComparer, IComparer positionComparer, IComparer primarySideComparer, IComparer primaryOrderComparer, IComparer secondarySideComparer, IComparer secondaryOrderComparer)
		{
			NodeKeys = nodeKeys;
			LayerComparer = layerComparer;
			PositionComparer = positionComparer;
			PrimarySideComparer = primarySideComparer;
			PrimaryOrderComparer = primaryOrderComparer;
			SecondaryOrderComparer = secondaryOrderComparer;
			SecondarySideComparer = secondarySideComparer;
		}

		int IComparer.Compare(object x, object y)
		{
			Edge edge = (Edge)x;
			Edge edge2 = (Edge)y;
			Vertex target = edge.Target;
			Vertex target2 = edge2.Target;
			Vertex source = edge.Source;
			Vertex source2 = edge2.Source;
			if (NodeKeys[source.Index] < 0)
			{
				Edge sibling = ((edge.NextOutEdge == null) ? edge.PrevOutEdge : edge.NextOutEdge);
				Vertex siblingTarget = sibling.Target;
				if (NodeKeys[source2.Index] < 0)
				{
					Edge sibling2 = ((edge2.NextOutEdge == null) ? edge2.PrevOutEdge : edge2.NextOutEdge);
					Vertex siblingTarget2 = sibling2.Target;
					int direction = PositionComparer.Compare(target, siblingTarget);
					int direction2 = PositionComparer.Compare(target2, siblingTarget2);
					if (direction < 0)
					{
						if (direction2 > 0)
						{
							return 1;
						}
					}
					else if (direction2 < 0)
					{
						return -1;
					}
					int siblingOrder = PositionComparer.Compare(siblingTarget2, siblingTarget);
					if (siblingOrder == 0)
					{
						int siblingSide = PrimarySideComparer.Compare(sibling2, sibling);
						if (siblingSide == 0)
						{
							int siblingPort = PrimaryOrderComparer.Compare(sibling2, sibling);
							if (siblingPort == 0)
							{
								return (source.Index - source2.Index) * direction;
							}
							return siblingPort;
						}
						return siblingSide;
					}
					return siblingOrder;
				}
				return PositionComparer.Compare(siblingTarget, target);
			}
			if (NodeKeys[source2.Index] < 0)
			{
				Vertex otherTarget = ((edge2.NextOutEdge == null) ? edge2.PrevOutEdge.Target : edge2.NextOutEdge.Target);
				return PositionComparer.Compare(target2, otherTarget);
			}
			int sourceOrder = PositionComparer.Compare(source, source2);
			if (sourceOrder == 0)
			{
				int secondarySide = SecondarySideComparer.Compare(edge, edge2);
				if (secondarySide == 0)
				{
					int secondaryPort = SecondaryOrderComparer.Compare(edge, edge2);
					if (secondaryPort == 0)
					{
						return edge.Index - edge2.Index;
					}
					return secondaryPort;
				}
				return secondarySide;
			}
			return sourceOrder;
		}
	}

	/// <summary>
	/// Compares vertices by the integer stored for them in NodeKeys; Create builds it over the
	/// positions array, giving the order in which nodes appear in their layer's list.
	/// </summary>
	internal sealed class SourceOrderComparer : IComparer
	{
		internal readonly int[] NodeKeys;

		internal SourceOrderComparer(int[] nodeKeys)
		{
			NodeKeys = nodeKeys;
		}

		int IComparer.Compare(object x, object y)
		{
			// e.g. positions 4 and 1 give 3, so x sorts after y.
			return NodeKeys[((Vertex)x).Index] - NodeKeys[((Vertex)y).Index];
		}
	}

	/// <summary>
	/// Compares per-edge side codes by difference, but treats any pair involving the unset marker
	/// -2 as equal. Create uses it when sidePolicy is 3.
	/// </summary>
	internal sealed class SignedValueComparer : IComparer
	{
		internal readonly sbyte[] EdgeStates;

		internal SignedValueComparer(sbyte[] edgeStates)
		{
			EdgeStates = edgeStates;
		}

		int IComparer.Compare(object x, object y)
		{
			sbyte state = EdgeStates[((Edge)x).Index];
			sbyte state2 = EdgeStates[((Edge)y).Index];
			// e.g. codes 1 and -1 give 2; codes 1 and -2 give 0.
			if (state != -2)
			{
				if (state2 == -2)
				{
					return 0;
				}
				return state - state2;
			}
			return 0;
		}
	}

	/// <summary>
	/// Puts edges whose side code is -2 before all others, then orders the rest by code, so -1, 0,
	/// 1. This is Create's choice for any side policy other than 0, 2 or 3.
	/// </summary>
	internal sealed class UnsetFirstComparer : IComparer
	{
		internal readonly sbyte[] EdgeStates;

		internal UnsetFirstComparer(sbyte[] edgeStates)
		{
			EdgeStates = edgeStates;
		}

		int IComparer.Compare(object x, object y)
		{
			sbyte state = EdgeStates[((Edge)x).Index];
			sbyte state2 = EdgeStates[((Edge)y).Index];
			if (state == -2)
			{
				if (state2 == -2)
				{
					return 0;
				}
				return -1;
			}
			if (state2 == -2)
			{
				return 1;
			}
			return state - state2;
		}
	}

	/// <summary>
	/// Like UnsetFirstComparer but moves unset (-2) codes after all set codes; chosen for side
	/// policy 2.
	/// </summary>
	internal sealed class UnsetLastComparer : IComparer
	{
		internal readonly sbyte[] EdgeStates;

		internal UnsetLastComparer(sbyte[] edgeStates)
		{
			EdgeStates = edgeStates;
		}

		int IComparer.Compare(object x, object y)
		{
			sbyte state = EdgeStates[((Edge)x).Index];
			sbyte state2 = EdgeStates[((Edge)y).Index];
			if (state == -2)
			{
				if (state2 == -2)
				{
					return 0;
				}
				return 1;
			}
			if (state2 == -2)
			{
				return -1;
			}
			return state - state2;
		}
	}

	/// <summary>
	/// Treats an unset code as if it were 0: unset against 1 gives -1, unset against -1 gives 1,
	/// and unset against 0 or unset gives 0. Chosen for side policy 0.
	/// </summary>
	internal sealed class UnsetNegatedComparer : IComparer
	{
		internal readonly sbyte[] EdgeStates;

		internal UnsetNegatedComparer(sbyte[] edgeStates)
		{
			EdgeStates = edgeStates;
		}

		int IComparer.Compare(object x, object y)
		{
			sbyte state = EdgeStates[((Edge)x).Index];
			sbyte state2 = EdgeStates[((Edge)y).Index];
			if (state == -2)
			{
				if (state2 == -2)
				{
					return 0;
				}
				// -state2 equals 0 - state2, i.e. the unset edge is compared as side 0.
				return -state2;
			}
			if (state2 == -2)
			{
				return state;
			}
			return state - state2;
		}
	}

	/// <summary>
	/// Orders port ranks only when both are positive; any pair with a rank of 0 or below counts as
	/// equal. Chosen for port policy 3.
	/// </summary>
	internal sealed class PositiveValueComparer : IComparer
	{
		internal readonly int[] EdgeValues;

		internal PositiveValueComparer(int[] edgeValues)
		{
			EdgeValues = edgeValues;
		}

		int IComparer.Compare(object x, object y)
		{
			int firstPort = EdgeValues[((Edge)x).Index];
			int secondPort = EdgeValues[((Edge)y).Index];
			// e.g. ranks 8 and 4 give 4; ranks 8 and 0 give 0.
			if (firstPort > 0 && secondPort > 0)
			{
				return firstPort - secondPort;
			}
			return 0;
		}
	}

	/// <summary>
	/// Ranks of 0 or less come before positive ranks, which then sort ascending; in a port array
	/// newly allocated by CreateFromGraph, edges without a strong constraint hold 0. Chosen for any
	/// port policy other than 1 or 3.
	/// </summary>
	internal sealed class NonPositiveFirstComparer : IComparer
	{
		internal readonly int[] EdgeValues;

		internal NonPositiveFirstComparer(int[] edgeValues)
		{
			EdgeValues = edgeValues;
		}

		int IComparer.Compare(object x, object y)
		{
			int firstPort = EdgeValues[((Edge)x).Index];
			int secondPort = EdgeValues[((Edge)y).Index];
			if (firstPort <= 0)
			{
				if (secondPort <= 0)
				{
					return 0;
				}
				return -1;
			}
			if (secondPort <= 0)
			{
				return 1;
			}
			return firstPort - secondPort;
		}
	}

	/// <summary>
	/// Reverse placement: positive ranks first, ascending, and ranks of 0 or less last. Chosen for
	/// port policy 1.
	/// </summary>
	internal sealed class NonPositiveLastComparer : IComparer
	{
		internal readonly int[] EdgeValues;

		internal NonPositiveLastComparer(int[] edgeValues)
		{
			EdgeValues = edgeValues;
		}

		int IComparer.Compare(object x, object y)
		{
			int firstPort = EdgeValues[((Edge)x).Index];
			int secondPort = EdgeValues[((Edge)y).Index];
			if (firstPort <= 0)
			{
				if (secondPort <= 0)
				{
					return 0;
				}
				return 1;
			}
			if (secondPort <= 0)
			{
				return -1;
			}
			return firstPort - secondPort;
		}
	}

	/// <summary>
	/// Compares vertices by key after mapping a negative key k to -(k+1), so -1 counts as 0 and -3
	/// as 2; a negative key therefore ties with its complement, e.g. -1 and 0. Create builds it
	/// over the layer indices as the layer comparer.
	/// </summary>
	internal sealed class SourceIndexMagnitudeComparer : IComparer
	{
		internal readonly int[] NodeKeys;

		internal SourceIndexMagnitudeComparer(int[] nodeKeys)
		{
			NodeKeys = nodeKeys;
		}

		int IComparer.Compare(object x, object y)
		{
			int key = NodeKeys[((Vertex)x).Index];
			int key2 = NodeKeys[((Vertex)y).Index];
			if (key < 0)
			{
				key = -(key + 1);
			}
			if (key2 < 0)
			{
				key2 = -(key2 + 1);
			}
			return key - key2;
		}
	}

	/// <summary>
	/// Orders edges by one coordinate of a port point relative to its node: UseSource picks the
	/// source or the target point, UseFirstMetric picks X or Y.
	/// </summary>
	internal sealed class WeightComparer : IComparer
	{
		internal bool UseSource;

		internal bool UseFirstMetric;

		internal LayoutGraph Graph;

		internal WeightComparer(LayoutGraph graph, bool useSource, bool useFirstMetric)
		{
			UseSource = useSource;
			Graph = graph;
			UseFirstMetric = useFirstMetric;
		}

		int IComparer.Compare(object x, object y)
		{
			// x and y are read in swapped order, so the difference is y's coordinate minus x's and
			// larger coordinates sort first; e.g. x at Y 10 and y at Y 20 give 10 > 0, so x sorts
			// after y.
			Edge edge = (Edge)y;
			Edge edge2 = (Edge)x;
			double difference = (UseSource ? (UseFirstMetric ? (Graph.GetSourcePointRel(edge).XCoord - Graph.GetSourcePointRel(edge2).XCoord) : (Graph.GetSourcePointRel(edge).YCoord - Graph.GetSourcePointRel(edge2).YCoord)) : (UseFirstMetric ? (Graph.GetTargetPointRel(edge).XCoord - Graph.GetTargetPointRel(edge2).XCoord) : (Graph.GetTargetPointRel(edge).YCoord - Graph.GetTargetPointRel(edge2).YCoord)));
			// Only -1, 0 or 1 is returned; a NaN difference falls through to 0.
			if (difference > 0.0)
			{
				return 1;
			}
			if (difference < 0.0)
			{
				return -1;
			}
			return 0;
		}
	}

	/// <summary>
	/// Orders out-edges by a float computed once in the constructor: the source node's counted
	/// position in its layer plus a small port offset. Edges not reached by the layer walk keep 0.
	/// </summary>
	internal sealed class OutOffsetComparer : IComparer
	{
		private readonly float[] Offsets;

		public OutOffsetComparer(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup)
		{
			// Indexed by Edge.Index; each out-edge of a node in the layers is written when its
			// source node is visited.
			Offsets = new float[graph.EdgeCount];
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ILayerList layer = layers.GetLayer(i);
				// Counts nodes in the order the layer's chain is walked, restarting at 0 in each
				// layer.
				int position = 0;
				for (ChainLink link = layer.List.FirstCell; link != null; link = link.GetPrevious())
				{
					Vertex node = (Vertex)link.Info;
					for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						PortSide constraint = lookup.GetEdgeInfo(edge).SourcePortConstraint;
						Point2 point = graph.GetSourcePointRel(edge);
						float offset;
						// A constraint fixed to a side shifts the offset: east ports start at +0.3
						// and fall as Y grows, west ports start at -0.3 and rise with Y, other
						// sides use X. E.g. position 2, east port at Y 500: 2 + 0.3 - 0.05 = 2.25.
						if (constraint != null && !constraint.AtAnySide)
						{
							// (sbyte)constraint.Side is matched against the private constants
							// EastSide (4) and WestSide (8); any other value uses X.
							offset = (sbyte)constraint.Side switch
							{
								EastSide => 0.3f - (float)(point.YCoord / 10000.0), 
								WestSide => -0.3f + (float)(point.YCoord / 10000.0), 
								_ => (float)(point.XCoord / 10000.0), 
							};
						}
						else
						{
							offset = (float)(point.XCoord / 10000.0);
						}
						Offsets[edge.Index] = (float)position + offset;
					}
					position++;
				}
			}
		}

		int IComparer.Compare(object x, object y)
		{
			// Sign of the float difference; equal offsets or a NaN yield 0.
			float difference = Offsets[((Edge)x).Index] - Offsets[((Edge)y).Index];
			if (!(difference < 0f))
			{
				if (!(difference > 0f))
				{
					return 0;
				}
				return 1;
			}
			return -1;
		}
	}

	/// <summary>
	/// Computes the same source offset as OutOffsetComparer on every comparison, but adds the
	/// Position the lookup stores for the source node instead of a counted position.
	/// </summary>
	internal sealed class SourceEndpointComparer : IComparer
	{
		private readonly App.Grid.Layout.INodeLookup Lookup;

		private readonly LayoutGraph Graph;

		private readonly ILayerCollection Layers;

		public SourceEndpointComparer(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup)
		{
			Graph = graph;
			Lookup = lookup;
			Layers = layers;
		}

		internal float SourceEndpointPosition(Edge edge)
		{
			PortSide constraint = Lookup.GetEdgeInfo(edge).SourcePortConstraint;
			float offset;
			Point2 point = Graph.GetSourcePointRel(edge);
			if (constraint != null && !constraint.AtAnySide)
			{
				offset = (sbyte)constraint.Side switch
				{
					EastSide => 0.3f - (float)(point.YCoord / 10000.0), 
					WestSide => -0.3f + (float)(point.YCoord / 10000.0), 
					_ => (float)(point.XCoord / 10000.0), 
				};
			}
			else
			{
				offset = (float)(point.XCoord / 10000.0);
			}
			// e.g. node Position 3 and an unconstrained port at X -2000 give 3 - 0.2 = 2.8.
			return Lookup.GetNodeInfo(edge.Source).Position + offset;
		}

		int IComparer.Compare(object x, object y)
		{
			float difference = SourceEndpointPosition((Edge)x) - SourceEndpointPosition((Edge)y);
			if (!(difference < 0f))
			{
				if (!(difference > 0f))
				{
					return 0;
				}
				return 1;
			}
			return -1;
		}
	}

	/// <summary>
	/// In-edge counterpart of OutOffsetComparer using target constraints and target points. The Y
	/// term has the opposite sign: east ports rise with Y from +0.3 and west ports fall with Y from
	/// -0.3.
	/// </summary>
	internal sealed class InOffsetComparer : IComparer
	{
		private readonly float[] Offsets;

		public InOffsetComparer(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup)
		{
			Offsets = new float[graph.EdgeCount];
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ILayerList layer = layers.GetLayer(i);
				int position = 0;
				for (ChainLink link = layer.List.FirstCell; link != null; link = link.GetPrevious())
				{
					Vertex node = (Vertex)link.Info;
					for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						PortSide constraint = lookup.GetEdgeInfo(edge).TargetPortConstraint;
						Point2 point = graph.GetTargetPointRel(edge);
						float offset;
						if (constraint != null && !constraint.AtAnySide)
						{
							// e.g. position 1, west port at Y 1000: 1 - 0.3 - 0.1 = 0.6.
							offset = (sbyte)constraint.Side switch
							{
								EastSide => 0.3f + (float)(point.YCoord / 10000.0), 
								WestSide => -0.3f - (float)(point.YCoord / 10000.0), 
								_ => (float)(point.XCoord / 10000.0), 
							};
						}
						else
						{
							offset = (float)(point.XCoord / 10000.0);
						}
						Offsets[edge.Index] = (float)position + offset;
					}
					position++;
				}
			}
		}

		int IComparer.Compare(object x, object y)
		{
			float difference = Offsets[((Edge)x).Index] - Offsets[((Edge)y).Index];
			if (!(difference < 0f))
			{
				if (!(difference > 0f))
				{
					return 0;
				}
				return 1;
			}
			return -1;
		}
	}

	/// <summary>
	/// Target-side version of SourceEndpointComparer: InOffsetComparer's offset added to the lookup
	/// Position of the target node, computed anew per comparison.
	/// </summary>
	internal sealed class TargetEndpointComparer : IComparer
	{
		private readonly App.Grid.Layout.INodeLookup Lookup;

		private readonly LayoutGraph Graph;

		private readonly ILayerCollection Layers;

		public TargetEndpointComparer(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup)
		{
			Graph = graph;
			Lookup = lookup;
			Layers = layers;
		}

		internal float TargetEndpointPosition(Edge edge)
		{
			PortSide constraint = Lookup.GetEdgeInfo(edge).TargetPortConstraint;
			float offset;
			Point2 point = Graph.GetTargetPointRel(edge);
			if (constraint != null && !constraint.AtAnySide)
			{
				offset = (sbyte)constraint.Side switch
				{
					EastSide => 0.3f + (float)(point.YCoord / 10000.0), 
					WestSide => -0.3f - (float)(point.YCoord / 10000.0), 
					_ => (float)(point.XCoord / 10000.0), 
				};
			}
			else
			{
				offset = (float)(point.XCoord / 10000.0);
			}
			return Lookup.GetNodeInfo(edge.Target).Position + offset;
		}

		int IComparer.Compare(object x, object y)
		{
			float difference = TargetEndpointPosition((Edge)x) - TargetEndpointPosition((Edge)y);
			if (!(difference < 0f))
			{
				if (!(difference > 0f))
				{
					return 0;
				}
				return 1;
			}
			return -1;
		}
	}

	/// <summary>
	/// Side code for an edge with no fixed side; every side comparer tests for this value
	/// explicitly.
	/// </summary>
	public const sbyte UnsetMarker = -2;

	public const sbyte NegativeMarker = -1;

	public const sbyte ZeroState = 0;

	public const sbyte PositiveState = 1;

	public const sbyte ZeroSide = 0;

	public const sbyte OneSide = 1;

	public const sbyte TwoSide = 2;

	public const sbyte ThreeSide = 3;

	public const sbyte DefaultKind = 0;

	public const sbyte AltKind = 1;

	public const sbyte LastKind = 3;

	/// <summary>
	/// Values of PortSide.Side, cast to sbyte, that the offset switches match.
	/// </summary>
	private const sbyte EastSide = 4;

	private const sbyte WestSide = 8;

	/// <summary>
	/// Vertex comparer by layer key; Create supplies a SourceIndexMagnitudeComparer over the layer
	/// indices.
	/// </summary>
	private readonly IComparer LayerComparer;

	/// <summary>
	/// Vertex comparer by position within a layer; the main node order in every composite.
	/// </summary>
	private readonly IComparer PositionComparer;

	private readonly IComparer SourceSideComparer;

	private readonly IComparer TargetSideComparer;

	private readonly IComparer SourcePortComparer;

	private readonly IComparer TargetPortComparer;

	/// <summary>
	/// Per-vertex keys; Create passes the layer index array, so a negative entry there triggers the
	/// sibling handling in the composites.
	/// </summary>
	private readonly int[] NodeKeys;

	/// <summary>
	/// Picks side and port comparers from the two policies and pairs them with layer and position
	/// comparers. The same policy applies to the source and target arrays.
	/// </summary>
	public static EdgeComparers Create(int[] layerIndices, int[] positions, sbyte[] sourceSides, int[] sourcePorts, sbyte[] targetSides, int[] targetPorts, sbyte sidePolicy, sbyte portPolicy)
	{
		IComparer sourceSideComparer;
		// Side policy: 3 signed, 0 unset-as-zero, 2 unset-last, any other value unset-first.
		switch (sidePolicy)
		{
		default:
			sourceSideComparer = new UnsetFirstComparer(sourceSides);
			break;
		case 3:
			sourceSideComparer = new SignedValueComparer(sourceSides);
			break;
		case 0:
			sourceSideComparer = new UnsetNegatedComparer(sourceSides);
			break;
		case 2:
			sourceSideComparer = new UnsetLastComparer(sourceSides);
			break;
		}
		IComparer sourcePortComparer;
		// Port policy: 3 positive-only, 1 non-positive last, any other value non-positive first.
		switch (portPolicy)
		{
		default:
			sourcePortComparer = new NonPositiveFirstComparer(sourcePorts);
			break;
		case 3:
			sourcePortComparer = new PositiveValueComparer(sourcePorts);
			break;
		case 1:
			sourcePortComparer = new NonPositiveLastComparer(sourcePorts);
			break;
		}
		IComparer targetSideComparer;
		switch (sidePolicy)
		{
		default:
			targetSideComparer = new UnsetFirstComparer(targetSides);
			break;
		case 3:
			targetSideComparer = new SignedValueComparer(targetSides);
			break;
		case 0:
			targetSideComparer = new UnsetNegatedComparer(targetSides);
			break;
		case 2:
			targetSideComparer = new UnsetLastComparer(targetSides);
			break;
		}
		IComparer targetPortComparer;
		switch (portPolicy)
		{
		default:
			targetPortComparer = new NonPositiveFirstComparer(targetPorts);
			break;
		case 3:
			targetPortComparer = new PositiveValueComparer(targetPorts);
			break;
		case 1:
			targetPortComparer = new NonPositiveLastComparer(targetPorts);
			break;
		}
		return new EdgeComparers(layerIndices, new SourceIndexMagnitudeComparer(layerIndices), new SourceOrderComparer(positions), sourceSideComparer, sourcePortComparer, targetSideComparer, targetPortComparer);
	}

	/// <summary>
	/// Fills layerIndices and positions (indexed by node) from the layer walk, derives side codes
	/// and port ranks for the edges of each layered node, then delegates to Create. layerIndices
	/// and positions must come from the caller; side and port arrays are allocated with EdgeCount
	/// entries when null.
	/// </summary>
	public static EdgeComparers CreateFromGraph(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, int[] layerIndices, int[] positions, sbyte[] sourceSides, int[] sourcePorts, sbyte[] targetSides, int[] targetPorts, sbyte sidePolicy, sbyte portPolicy)
	{
		// Sorting buffer; each group of one node's edges is copied in at offset 0, and no group is
		// larger than the edge count.
		Edge[] scratch = new Edge[graph.EdgeCount];
		ObjectList eastEdges = new ObjectList(31);
		ObjectList westEdges = new ObjectList(31);
		ObjectList otherEdges = new ObjectList(31);
		// All four sort by descending coordinate, because WeightComparer swaps its arguments.
		IComparer sourceXComparer = new WeightComparer(graph, true, true);
		IComparer sourceYComparer = new WeightComparer(graph, true, false);
		IComparer targetXComparer = new WeightComparer(graph, false, true);
		IComparer targetYComparer = new WeightComparer(graph, false, false);
		// Side arrays are filled with -2, the unset marker; port arrays passed in are not cleared,
		// so entries not written below keep their earlier values.
		sourceSides = sourceSides ?? new sbyte[graph.EdgeCount];
		ArraySorter.Fill(sourceSides, (sbyte)-2);
		sourcePorts = sourcePorts ?? new int[graph.EdgeCount];
		targetSides = targetSides ?? new sbyte[graph.EdgeCount];
		ArraySorter.Fill(targetSides, (sbyte)-2);
		targetPorts = targetPorts ?? new int[graph.EdgeCount];
		for (int i = 0; i < layers.GetLayerCount(); i++)
		{
			ILayerList layer = layers.GetLayer(i);
			int position = 0;
			for (ChainLink link = layer.List.FirstCell; link != null; link = link.GetPrevious())
			{
				Vertex node = (Vertex)link.Info;
				int index = node.Index;
				// Layer index and in-layer position are recorded per node; the layer and position
				// comparers read these later.
				layerIndices[index] = i;
				positions[index] = position;
				eastEdges.Clear();
				westEdges.Clear();
				otherEdges.Clear();
				// Each new distinct coordinate adds Degree + 1, so the first rank is already
				// positive and distinct ports of one node differ by at least this step.
				int step = node.Degree + 1;
				for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
				{
					int outIndex = outEdge.Index;
					PortSide sourceConstraint = lookup.GetEdgeInfo(outEdge).SourcePortConstraint;
					// Only a constraint fixed to a side yields a side code; a strong one also
					// joins the east, west or other group that gets a port rank, while a weak one
					// leaves its port entry unchanged.
					if (sourceConstraint != null && !sourceConstraint.AtAnySide)
					{
						if (!sourceConstraint.Strong)
						{
							if (sourceConstraint.AtEast)
							{
								sourceSides[outIndex] = 1;
							}
							else if (sourceConstraint.AtWest)
							{
								sourceSides[outIndex] = -1;
							}
							else
							{
								sourceSides[outIndex] = 0;
							}
						}
						else if (sourceConstraint.AtEast)
						{
							sourceSides[outIndex] = 1;
							eastEdges.Add(outEdge);
						}
						else if (sourceConstraint.AtWest)
						{
							sourceSides[outIndex] = -1;
							westEdges.Add(outEdge);
						}
						else
						{
							sourceSides[outIndex] = 0;
							otherEdges.Add(outEdge);
						}
					}
					else
					{
						// No constraint, or one allowing any side: unset marker.
						sourceSides[outIndex] = -2;
					}
				}
				if (eastEdges.Count > 0)
				{
					eastEdges.CopyTo(scratch, 0);
					// East source ports are sorted by descending Y and ranked in that order, so
					// the highest Y gets the smallest rank; equal Y shares a rank, e.g. step 4 and
					// Y values 30, 10, 10 give ranks 4, 8, 8.
					ArraySorter.Sort(scratch, 0, eastEdges.Count, sourceYComparer);
					int rank = 0;
					// Starting at MinValue makes the first edge open a new rank, unless its
					// coordinate is MinValue itself.
					double lastCoord = double.MinValue;
					for (int j = 0; j < eastEdges.Count; j++)
					{
						Edge sorted = scratch[j];
						// The coordinate read here must be the one the group was sorted by, or
						// equal values would not sit next to each other and would get different
						// ranks.
						double coord = graph.GetSourcePointRel(sorted).YCoord;
						if (coord != lastCoord)
						{
							lastCoord = coord;
							rank += step;
						}
						sourcePorts[sorted.Index] = rank;
					}
				}
				if (westEdges.Count > 0)
				{
					westEdges.CopyTo(scratch, 0);
					ArraySorter.Sort(scratch, 0, westEdges.Count, sourceYComparer);
					int rank = 0;
					double lastCoord = double.MinValue;
					// West source ports are walked backwards, so ranks rise with Y instead.
					for (int j = westEdges.Count - 1; j >= 0; j--)
					{
						Edge sorted = scratch[j];
						double coord = graph.GetSourcePointRel(sorted).YCoord;
						if (coord != lastCoord)
						{
							lastCoord = coord;
							rank += step;
						}
						sourcePorts[sorted.Index] = rank;
					}
				}
				if (otherEdges.Count > 0)
				{
					otherEdges.CopyTo(scratch, 0);
					ArraySorter.Sort(scratch, 0, otherEdges.Count, sourceXComparer);
					int rank = 0;
					double lastCoord = double.MinValue;
					// Other sides are sorted by descending X and walked backwards, so ranks rise
					// with X.
					for (int j = otherEdges.Count - 1; j >= 0; j--)
					{
						Edge sorted = scratch[j];
						double coord = graph.GetSourcePointRel(sorted).XCoord;
						if (coord != lastCoord)
						{
							lastCoord = coord;
							rank += step;
						}
						sourcePorts[sorted.Index] = rank;
					}
				}
				// Groups are emptied before the in-edges reuse them; the out-edge ranks are
				// already written.
				eastEdges.Clear();
				westEdges.Clear();
				otherEdges.Clear();
				for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
				{
					int inIndex = inEdge.Index;
					PortSide targetConstraint = lookup.GetEdgeInfo(inEdge).TargetPortConstraint;
					if (targetConstraint != null && !targetConstraint.AtAnySide)
					{
						if (!targetConstraint.Strong)
						{
							if (targetConstraint.AtEast)
							{
								targetSides[inIndex] = 1;
							}
							else if (targetConstraint.AtWest)
							{
								targetSides[inIndex] = -1;
							}
							else
							{
								targetSides[inIndex] = 0;
							}
						}
						else if (targetConstraint.AtEast)
						{
							targetSides[inIndex] = 1;
							eastEdges.Add(inEdge);
						}
						else if (targetConstraint.AtWest)
						{
							targetSides[inIndex] = -1;
							westEdges.Add(inEdge);
						}
						else
						{
							targetSides[inIndex] = 0;
							otherEdges.Add(inEdge);
						}
					}
					else
					{
						targetSides[inIndex] = -2;
					}
				}
				if (eastEdges.Count > 0)
				{
					eastEdges.CopyTo(scratch, 0);
					ArraySorter.Sort(scratch, 0, eastEdges.Count, targetYComparer);
					int rank = 0;
					double lastCoord = double.MinValue;
					// Target east ports are walked backwards, ranking upward from the lowest Y,
					// which is the reverse of the source east ports.
					for (int j = eastEdges.Count - 1; j >= 0; j--)
					{
						Edge sorted = scratch[j];
						double coord = graph.GetTargetPointRel(sorted).YCoord;
						if (coord != lastCoord)
						{
							lastCoord = coord;
							rank += step;
						}
						targetPorts[sorted.Index] = rank;
					}
				}
				if (westEdges.Count > 0)
				{
					westEdges.CopyTo(scratch, 0);
					ArraySorter.Sort(scratch, 0, westEdges.Count, targetYComparer);
					int rank = 0;
					double lastCoord = double.MinValue;
					// Target west ports are walked forward, so the highest Y gets the smallest
					// rank.
					for (int j = 0; j < westEdges.Count; j++)
					{
						Edge sorted = scratch[j];
						double coord = graph.GetTargetPointRel(sorted).YCoord;
						if (coord != lastCoord)
						{
							lastCoord = coord;
							rank += step;
						}
						targetPorts[sorted.Index] = rank;
					}
				}
				if (otherEdges.Count > 0)
				{
					otherEdges.CopyTo(scratch, 0);
					ArraySorter.Sort(scratch, 0, otherEdges.Count, targetXComparer);
					int rank = 0;
					double lastCoord = double.MinValue;
					// Other target sides: ranks rise with X, as on the source side.
					for (int j = otherEdges.Count - 1; j >= 0; j--)
					{
						Edge sorted = scratch[j];
						double coord = graph.GetTargetPointRel(sorted).XCoord;
						if (coord != lastCoord)
						{
							lastCoord = coord;
							rank += step;
						}
						targetPorts[sorted.Index] = rank;
					}
				}
				position++;
			}
		}
		// All arrays are filled; Create wraps them in comparers.
		return Create(layerIndices, positions, sourceSides, sourcePorts, targetSides, targetPorts, sidePolicy, portPolicy);
	}

	/// <summary>
	/// Builds an instance from caller-supplied comparers; Wrap takes both side comparers before
	/// both port comparers and reorders them for the constructor.
	/// </summary>
	public static EdgeComparers Wrap(int[] nodeKeys, IComparer layerComparer, IComparer positionComparer, IComparer sourceSideComparer, IComparer targetSideComparer, IComparer sourcePortComparer, IComparer targetPortComparer)
	{
		return new EdgeComparers(nodeKeys, layerComparer, positionComparer, sourceSideComparer, sourcePortComparer, targetSideComparer, targetPortComparer);
	}

	private EdgeComparers(int[] nodeKeys, IComparer layerComparer, IComparer positionComparer, IComparer sourceSideComparer, IComparer sourcePortComparer, IComparer targetSideComparer, IComparer targetPortComparer)
	{
		LayerComparer = layerComparer;
		NodeKeys = nodeKeys;
		PositionComparer = positionComparer;
		SourceSideComparer = sourceSideComparer;
		TargetSideComparer = targetSideComparer;
		SourcePortComparer = sourcePortComparer;
		TargetPortComparer = targetPortComparer;
	}

	/// <summary>
	/// true: edges by source node, same-source ties by source side then source port; false: edges
	/// by target node, same-target ties by target side then target port.
	/// </summary>
	public IComparer CreateNodeOrder(bool outgoing)
	{
		if (outgoing)
		{
			return new SourceOutEdgeComparer(NodeKeys, PositionComparer, SourceSideComparer, SourcePortComparer);
		}
		return new TargetInEdgeSourceComparer(NodeKeys, PositionComparer, TargetSideComparer, TargetPortComparer);
	}

	/// <summary>
	/// true: source side and port lead, then target nodes, then target side and port; false: target
	/// side and port lead, then source nodes, then source side and port.
	/// </summary>
	public IComparer CreateSourceOrder(bool outgoing)
	{
		if (outgoing)
		{
			return new SourceInEdgeComparer(NodeKeys, LayerComparer, PositionComparer, SourceSideComparer, SourcePortComparer, TargetSideComparer, TargetPortComparer);
		}
		return new TargetOutEdgeComparer(NodeKeys, LayerComparer, PositionComparer, TargetSideComparer, TargetPortComparer, SourceSideComparer, SourcePortComparer);
	}

	/// <summary>
	/// Like CreateSourceOrder, but the node comparison comes first; the first side and port pair
	/// only separates sibling ties, and the second pair breaks ties between edges on the same node.
	/// </summary>
	public IComparer CreateTargetOrder(bool outgoing)
	{
		if (outgoing)
		{
			return new TargetInEdgeComparer(NodeKeys, LayerComparer, PositionComparer, SourceSideComparer, SourcePortComparer, TargetSideComparer, TargetPortComparer);
		}
		return new SourceOutEdgeTargetComparer(NodeKeys, LayerComparer, PositionComparer, TargetSideComparer, TargetPortComparer, SourceSideComparer, SourcePortComparer);
	}
}
