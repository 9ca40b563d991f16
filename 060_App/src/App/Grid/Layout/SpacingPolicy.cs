/*
 * Computes the minimum horizontal gap between two neighbouring entries of a layer.
 * GetMinimumDistance reads each entry's descriptor type from the INodeLookup and folds it into a
 * small kind code. It also picks up any associated edge and, for types 2 and 3 next to their own
 * node, a minimum first or last segment length. The gap is then chosen from the kind pair, group
 * minimum sizes and insets, and per-edge or per-group minimum distances, with the three
 * configurable spacings as base values. Initialize and Dispose do nothing.
 */
using System;
using GraphLayout;
using Collections;
using App.Maps;
using GraphAlgorithms;
using App.Geometry;
using Geometry;
using Ranking;
namespace App.Grid.Layout
{
	internal class SpacingPolicy : IRouteCostModel
	{
		private double nodeToNodeDistance;

		private double nodeToEdgeDistance;

		private double edgeToEdgeDistance;

		private double minimumFirstSegmentLength;

		/// <summary>
		/// Defaults: 30 between nodes, 15 between a node and an edge, 10 between edges, and 15 for
		/// the first segment.
		/// </summary>
		public SpacingPolicy()
		{
			nodeToNodeDistance = 30.0;
			nodeToEdgeDistance = 15.0;
			edgeToEdgeDistance = 10.0;
			minimumFirstSegmentLength = 15.0;
		}

		public virtual double GetMinimumDistance(LayoutGraph graph, ILayerList layer, INodeLookup lookup, Vertex left, Vertex right)
		{
			// If either neighbour is missing, 0 is returned.
			if (left != null && right != null)
			{
				INodeDescriptor leftInfo = lookup.GetNodeInfo(left);
				INodeDescriptor rightInfo = lookup.GetNodeInfo(right);
				sbyte leftType = (sbyte)leftInfo.Type;
				sbyte rightType = (sbyte)rightInfo.Type;
				double result = 0.0;
				Edge leftEdge = null;
				sbyte leftKind;
				// Only the kind codes drive the decisions below. leftEdge is set for types 1, 2,
				// 3, 8, 9 and 10; it stays null for types 6 and 7 even though they share kind 1,
				// so those skip the per-edge minimum distances.
				switch (leftType)
				{
				default:
					leftKind = 0;
					break;
				case 2:
				{
					leftEdge = leftInfo.AssociatedEdge;
					// When the entry's node is the right neighbour, result takes the minimum first
					// segment length if exactly one of "left has no in-edges" and "edge is
					// reversed" holds, otherwise the minimum last segment length. result later
					// acts as a floor for kind-1 and mixed gaps.
					if (leftInfo.AssociatedNode == right)
					{
						OrthogonalRoutingSettings leftSourceSettings = lookup.GetEdgeInfo(leftEdge).EdgeLayoutDescriptor;
						if (leftSourceSettings != null)
						{
							result = ((left.InDegree == 0 ^ lookup.GetEdgeInfo(leftEdge).Reversed) ? leftSourceSettings.MinimumFirstSegmentLength : leftSourceSettings.MinimumLastSegmentLength);
						}
					}
					leftKind = 1;
					break;
				}
				case 3:
				{
					leftEdge = leftInfo.AssociatedEdge;
					OrthogonalRoutingSettings leftPortSettings = lookup.GetEdgeInfo(leftEdge).EdgeLayoutDescriptor;
					if (leftPortSettings != null && leftInfo.AssociatedNode == right)
					{
						// Here the first or last length is chosen by whether the edge starts at
						// the right neighbour, again flipped for a reversed edge.
						result = (((leftEdge.Source == right) ^ lookup.GetEdgeInfo(leftEdge).Reversed) ? leftPortSettings.MinimumFirstSegmentLength : leftPortSettings.MinimumLastSegmentLength);
					}
					leftKind = 1;
					break;
				}
				case 11:
					leftKind = 3;
					break;
				case 12:
					leftKind = 4;
					break;
				case 13:
					leftKind = 5;
					break;
				case 4:
					leftKind = 2;
					break;
				case 1:
				case 8:
				case 9:
				case 10:
					leftEdge = leftInfo.AssociatedEdge;
					leftKind = 1;
					break;
				case 6:
				case 7:
					leftKind = 1;
					break;
				case 15:
					leftKind = 6;
					break;
				case 0:
					leftKind = 0;
					break;
				}
				Edge rightEdge = null;
				sbyte rightKind;
				// Same scheme for the right entry, tested against left. Here code 13 maps to kind
				// 4 and code 12 to kind 5.
				switch (rightType)
				{
				default:
					rightKind = 0;
					break;
				case 3:
				{
					rightEdge = rightInfo.AssociatedEdge;
					OrthogonalRoutingSettings rightPortSettings = lookup.GetEdgeInfo(rightEdge).EdgeLayoutDescriptor;
					if (rightPortSettings != null && rightInfo.AssociatedNode == left)
					{
						result = (((rightEdge.Source == left) ^ lookup.GetEdgeInfo(rightEdge).Reversed) ? rightPortSettings.MinimumFirstSegmentLength : rightPortSettings.MinimumLastSegmentLength);
					}
					rightKind = 1;
					break;
				}
				case 2:
				{
					rightEdge = rightInfo.AssociatedEdge;
					if (rightInfo.AssociatedNode == left)
					{
						OrthogonalRoutingSettings rightSourceSettings = lookup.GetEdgeInfo(rightEdge).EdgeLayoutDescriptor;
						if (rightSourceSettings != null)
						{
							result = ((right.InDegree == 0 ^ lookup.GetEdgeInfo(rightEdge).Reversed) ? rightSourceSettings.MinimumFirstSegmentLength : rightSourceSettings.MinimumLastSegmentLength);
						}
					}
					rightKind = 1;
					break;
				}
				case 13:
					rightKind = 4;
					break;
				case 11:
					rightKind = 3;
					break;
				case 12:
					rightKind = 5;
					break;
				case 4:
					rightKind = 2;
					break;
				case 1:
				case 8:
				case 9:
				case 10:
					rightEdge = rightInfo.AssociatedEdge;
					rightKind = 1;
					break;
				case 6:
				case 7:
					rightKind = 1;
					break;
				case 15:
					rightKind = 6;
					break;
				case 0:
					rightKind = 0;
					break;
				}
				// Two kind-4 entries take the larger of the left group's minimum width (0 if none)
				// and its left plus right insets, with nodeToNodeDistance used instead when there
				// is no insets provider. For example, minimum width 40 and insets 5 and 8 give 40.
				if (leftKind == 4 && rightKind == 4)
				{
					ITypedAccessor sizeProvider = graph.GetDataProvider(DataKeys.MinimumNodeSizeDpKey);
					ITypedAccessor insetsProvider = graph.GetDataProvider(DataKeys.GroupNodeInsetsDpKey);
					Extent minimumSize = null;
					if (sizeProvider != null)
					{
						minimumSize = (Extent)sizeProvider.GetValue(leftInfo.GroupNode);
					}
					Insets groupInsets = null;
					if (insetsProvider != null)
					{
						groupInsets = UtilityHelpers.AsSyncToken(insetsProvider.GetValue(leftInfo.GroupNode));
					}
					return Math.Max((minimumSize != null) ? minimumSize.widthValue : 0.0, (groupInsets != null) ? (groupInsets.left + groupInsets.right) : nodeToNodeDistance);
				}
				// With one kind-4 entry, the gap is its group's left inset when that entry is on
				// the left, otherwise its right inset. Without insets, the rules below apply.
				if (leftKind == 4 || rightKind == 4)
				{
					ITypedAccessor borderInsetsProvider = graph.GetDataProvider(DataKeys.GroupNodeInsetsDpKey);
					if (borderInsetsProvider != null)
					{
						if (leftKind == 4)
						{
							Insets leftInsets = UtilityHelpers.AsSyncToken(borderInsetsProvider.GetValue(leftInfo.GroupNode));
							if (leftInsets != null)
							{
								return leftInsets.left;
							}
						}
						if (rightKind == 4)
						{
							Insets rightInsets = UtilityHelpers.AsSyncToken(borderInsetsProvider.GetValue(rightInfo.GroupNode));
							if (rightInsets != null)
							{
								return rightInsets.right;
							}
						}
					}
				}
				double distance;
				// A kind-5 entry uses its group's MinimumDistance (0 without settings). That value
				// is raised to nodeToEdgeDistance against kind 1, or to nodeToNodeDistance against
				// kind 0 or 2 on the right or kind 0 on the left; other pairs fall through.
				if (leftKind == 5 || rightKind == 5)
				{
					LayeringSettings groupSettings;
					if (leftKind == 5)
					{
						groupSettings = lookup.GetNodeInfo(leftInfo.GroupNode).NodeLayoutDescriptor;
					}
					else
					{
						groupSettings = lookup.GetNodeInfo(rightInfo.GroupNode).NodeLayoutDescriptor;
					}
					distance = ((groupSettings != null) ? groupSettings.MinimumDistance : 0.0);
					if (rightKind == 1 || leftKind == 1)
					{
						return Math.Max(nodeToEdgeDistance, distance);
					}
					if (rightKind == 2 || rightKind == 0 || leftKind == 0)
					{
						return Math.Max(nodeToNodeDistance, distance);
					}
				}
				// Kind 6 next to any kind other than 0 gets edgeToEdgeDistance; next to kind 0 it
				// gets nodeToEdgeDistance.
				if (leftKind == 6 || rightKind == 6)
				{
					if (leftKind != 0 && rightKind != 0)
					{
						return edgeToEdgeDistance;
					}
					return nodeToEdgeDistance;
				}
				if (leftKind == rightKind)
				{
					// Among equal kinds, kind-1 pairs get edgeToEdgeDistance raised by either
					// edge's MinimumDistance and by result. Kinds 2 and 3 get no gap, and others
					// get nodeToNodeDistance. Example: edge minimums 12 and none with result 15
					// give max(15, max(10, 12)) = 15.
					switch (leftKind)
					{
					default:
						return nodeToNodeDistance;
					case 1:
					{
						distance = edgeToEdgeDistance;
						if (leftEdge != null)
						{
							IEdgeDescriptor leftEdgeInfo = lookup.GetEdgeInfo(leftEdge);
							if (leftEdgeInfo != null)
							{
								OrthogonalRoutingSettings leftEdgeSettings = leftEdgeInfo.EdgeLayoutDescriptor;
								if (leftEdgeSettings != null)
								{
									distance = Math.Max(distance, leftEdgeSettings.MinimumDistance);
								}
							}
						}
						if (rightEdge != null)
						{
							IEdgeDescriptor rightEdgeInfo = lookup.GetEdgeInfo(rightEdge);
							if (rightEdgeInfo != null)
							{
								OrthogonalRoutingSettings rightEdgeSettings = rightEdgeInfo.EdgeLayoutDescriptor;
								if (rightEdgeSettings != null)
								{
									distance = Math.Max(distance, rightEdgeSettings.MinimumDistance);
								}
							}
						}
						return Math.Max(result, distance);
					}
					case 2:
					case 3:
						return 0.0;
					}
				}
				// Any remaining pair with a kind-2 entry gets no gap.
				if (leftKind == 2 || rightKind == 2)
				{
					return 0.0;
				}
				// Remaining mixed pairs start at nodeToEdgeDistance and are raised by each
				// associated edge's MinimumDistance and by result.
				distance = nodeToEdgeDistance;
				if (leftEdge != null)
				{
					IEdgeDescriptor leftMixedInfo = lookup.GetEdgeInfo(leftEdge);
					if (leftMixedInfo != null)
					{
						OrthogonalRoutingSettings leftMixedSettings = leftMixedInfo.EdgeLayoutDescriptor;
						if (leftMixedSettings != null)
						{
							distance = Math.Max(distance, leftMixedSettings.MinimumDistance);
						}
					}
				}
				if (rightEdge != null)
				{
					IEdgeDescriptor rightMixedInfo = lookup.GetEdgeInfo(rightEdge);
					if (rightMixedInfo != null)
					{
						OrthogonalRoutingSettings rightMixedSettings = rightMixedInfo.EdgeLayoutDescriptor;
						if (rightMixedSettings != null)
						{
							distance = Math.Max(distance, rightMixedSettings.MinimumDistance);
						}
					}
				}
				return Math.Max(result, distance);
			}
			return 0.0;
		}

		public virtual double Node2NodeDistance
		{
			get
			{
				return nodeToNodeDistance;
			}
			set
			{
				nodeToNodeDistance = value;
			}
		}

		public virtual double Node2EdgeDistance
		{
			get
			{
				return nodeToEdgeDistance;
			}
			set
			{
				nodeToEdgeDistance = value;
			}
		}

		public virtual double Edge2EdgeDistance
		{
			get
			{
				return edgeToEdgeDistance;
			}
			set
			{
				edgeToEdgeDistance = value;
			}
		}

		public virtual void Dispose(LayoutGraph graph, ILayerCollection layers, INodeLookup lookup)
		{
		}

		public virtual void Initialize(LayoutGraph graph, ILayerCollection layers, INodeLookup lookup)
		{
		}

		public virtual double MinimumFirstSegmentLength
		{
			get
			{
				return minimumFirstSegmentLength;
			}
			set
			{
				minimumFirstSegmentLength = value;
			}
		}
	}
}
