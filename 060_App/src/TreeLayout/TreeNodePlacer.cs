/*
 * Places a node's children in one row or column beside it, aligns the node against them, and
 * routes the connecting edges. PlaceSubtree takes the node's own shape and each child's already
 * computed subtree shape. It packs the children along a baseline at 0 with the configured spacing,
 * then shifts the node by the chosen alignment. It merges the children's outlines into the node's
 * shape, then adds bends for each child edge and for the parent edge. Side, alignment and routing
 * are kept as sbyte codes that these methods switch on, and the two comparers are static and
 * shared by all instances.
 */
using System;
using System.Collections;
using GraphLayout;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Geometry;
namespace TreeLayout {
	internal class TreeNodePlacer : NodePlacerBase, ICloneable, ILayoutStage {
		private double verticalSpacing;
		private double horizontalSpacing;
		/// <summary>
		/// Codes 0 and 2 place children in a row, with 0 taking the isUp branch. Any other value
		/// takes the column branch, with 1 as isFirstSide.
		/// </summary>
		private sbyte childSide;
		/// <summary>
		/// These initial values of 1 are always overwritten, since every constructor chains to the
		/// five-argument one.
		/// </summary>
		private sbyte alignmentMode = 1;
		private sbyte routingMode = 1;
		/// <summary>
		/// Static and shared: a direction set on either comparer affects every TreeNodePlacer.
		/// </summary>
		private static readonly IComparer horizontalPlacementComparer;
		private static readonly IComparer verticalPlacementComparer;
		/// <summary>
		/// Both spacings default to 40.0.
		/// </summary>
		public TreeNodePlacer()
			: this(Direction.Up, NodeAlignment.Slot2, PortSide.Right, 40.0, 40.0) {
		}
		public TreeNodePlacer(Direction childPlacement, double verticalDistance, double horizontalDistance)
			: this(childPlacement, NodeAlignment.Slot2, PortSide.Right, verticalDistance, horizontalDistance) {
		}
		public TreeNodePlacer(Direction childPlacement, NodeAlignment rootAlignment, double verticalDistance, double horizontalDistance)
			: this(childPlacement, rootAlignment, PortSide.Right, verticalDistance, horizontalDistance) {
		}
		public TreeNodePlacer(Direction childPlacement, NodeAlignment rootAlignment, PortSide routingStyle, double verticalDistance, double horizontalDistance) {
			childSide = (sbyte)childPlacement;
			alignmentMode = (sbyte)rootAlignment;
			routingMode = (sbyte)routingStyle;
			verticalSpacing = verticalDistance;
			horizontalSpacing = horizontalDistance;
		}
		protected override GenericTreeLayouter.SubtreeShape PlaceSubtree(Vertex node, LayerPlacement layerPlacement) {
			GenericTreeLayouter.SubtreeShape shape;
			IRectangle nodeBounds = graph.GetNodeLayout(node);
			// A leaf keeps its own shape; only its parent edge is routed below.
			if (node.OutDegree == 0) {
				shape = GetSecondaryResult(node);
			} else {
				GenericTreeLayouter.SubtreeShape childShapes = null;
				shape = GetSecondaryResult(node);
				RectangleBase bounds = shape.Bounds;
				if (childSide == 2 || childSide == 0) {
					double minConnectorX = double.MaxValue;
					double maxConnectorX = double.MinValue;
					// This is a constant-zero border line over every x. The node and the children
					// are each kept half a spacing from it on opposite sides, so they end up one
					// verticalSpacing apart.
					PiecewiseFunction baseline = new PiecewiseFunction(double.MinValue, double.MaxValue, 0.0);
					bool isUp = childSide == 0;
					PiecewiseFunction border = null;
					double middleConnector = 0.0;
					int index = 0;
					// Example: 4 children give middleIndex 1, and middleConnector becomes the mean
					// of the connectors of children 1 and 2. 5 children give middleIndex 2 and
					// that child's connector.
					int middleIndex = ((node.OutDegree % 2 == 1) ? ((node.OutDegree - 1) / 2) : (node.OutDegree / 2 - 1));
					bool evenCount = node.OutDegree % 2 == 0;
					if (isUp) {
						shape.Translate(0.0, shape.GetBorderLine(2).MinimumDifference(baseline) - verticalSpacing * 0.5);
					} else {
						shape.Translate(0.0, 0.0 - baseline.MinimumDifference(shape.GetBorderLine(0)) + verticalSpacing * 0.5);
					}
					Edge edge = node.FirstOutEdge;
					while (edge != null) {
						GenericTreeLayouter.SubtreeShape childShape = GetPrimaryResult(edge.Target);
						if (isUp) {
							childShape.Translate(0.0, 0.0 - baseline.MinimumDifference(childShape.GetBorderLine(0)) + verticalSpacing * 0.5);
						} else {
							childShape.Translate(0.0, childShape.GetBorderLine(2).MinimumDifference(baseline) - verticalSpacing * 0.5);
						}
						// The stub from the child's connector to the baseline y = 0 becomes part
						// of the child's outline, so siblings are packed clear of it.
						childShape.AddSegmentBorders(childShape.ConnectorX, childShape.ConnectorY, childShape.ConnectorX, 0.0);
						// The first child stays where it is. Each later child is moved along x
						// until its border 3 keeps horizontalSpacing from the combined border 1 of
						// the children before it, and that combined border then takes in the new
						// child.
						if (border == null) {
							border = childShape.GetBorderLine(1);
						} else {
							childShape.Translate(0.0 - border.MinimumDifference(childShape.GetBorderLine(3)) + horizontalSpacing, 0.0);
							border.ApplyMax(childShape.GetBorderLine(1));
						}
						minConnectorX = Math.Min(minConnectorX, childShape.ConnectorX);
						maxConnectorX = Math.Max(maxConnectorX, childShape.ConnectorX);
						// childShapes is the first child's shape object itself; later children's
						// borders are copied into it, so it grows to cover the whole row.
						if (childShapes == null) {
							childShapes = childShape;
						} else {
							childShapes.CopyBordersFrom(childShape);
						}
						if (evenCount) {
							if (index == middleIndex) {
								middleConnector = childShape.ConnectorX;
							} else if (index == middleIndex + 1) {
								middleConnector += childShape.ConnectorX;
								middleConnector *= 0.5;
							}
						} else if (index == middleIndex) {
							middleConnector = childShape.ConnectorX;
						}
						// Old bend points are cleared while packing; AddEdgeBends adds new ones
						// once all children are in place.
						ClearEdgeBends(null, childShape, edge);
						edge = edge.NextOutEdge;
						index++;
					}
					double offsetX = 0.0;
					double offsetY = 0.0;
					// case 2 is the default and centers the node over the span of the children.
					// Case 3 centers it over the middle connector instead. Cases 0 and 5 put it
					// beside the row with a spacing gap, and 6 and 7 do the same but also move it
					// back by the node's center y. Values not listed
					// fall back to centering.
					switch (alignmentMode) {
					case 0:
						offsetX = childShapes.MinX - bounds.MaxX - horizontalSpacing;
						break;
					// Example: children span 0 to 200 and the node is 60 wide at x 20. Case 1
					// shifts the node by -20, case 4 by 200 - 80 = 120, and the default case by
					// 100 - 50 = 50.
					case 1:
						offsetX = childShapes.MinX - bounds.X;
						break;
					default:
						offsetX = (childShapes.MaxX + childShapes.MinX) * 0.5 - bounds.CenterX;
						break;
					case 3:
						offsetX = middleConnector - bounds.CenterX;
						break;
					case 4:
						offsetX = childShapes.MaxX - bounds.MaxX;
						break;
					case 5:
						offsetX = childShapes.MaxX - bounds.MinX + horizontalSpacing;
						break;
					case 6:
						offsetX = childShapes.MaxX - bounds.MinX + horizontalSpacing;
						offsetY = 0.0 - graph.GetCenterY(node);
						break;
					case 7:
						offsetX = childShapes.MinX - bounds.MaxX - horizontalSpacing;
						offsetY = 0.0 - graph.GetCenterY(node);
						break;
					}
					// Only the node's shape moves here; the children stay where packing put them,
					// and their borders are then merged into the node's shape.
					shape.Translate(offsetX, offsetY);
					shape.CopyBordersFrom(childShapes);
				} else {
					// Every childSide other than 0 and 2 lands here. It mirrors the row case with
					// x and y swapped: children are stacked along y with verticalSpacing and kept
					// horizontalSpacing / 2 off the baseline x = 0.
					PiecewiseFunction baseline = new PiecewiseFunction(double.MinValue, double.MaxValue, 0.0);
					bool isFirstSide = childSide == 1;
					PiecewiseFunction border = null;
					double middleConnector = 0.0;
					int index = 0;
					int middleIndex = ((node.OutDegree % 2 == 1) ? ((node.OutDegree - 1) / 2) : (node.OutDegree / 2 - 1));
					bool evenCount = node.OutDegree % 2 == 0;
					if (isFirstSide) {
						shape.Translate(0.0 - baseline.MinimumDifference(shape.GetBorderLine(3)) + horizontalSpacing * 0.5, 0.0);
					} else {
						shape.Translate(shape.GetBorderLine(1).MinimumDifference(baseline) - horizontalSpacing * 0.5, 0.0);
					}
					Edge edge = node.FirstOutEdge;
					while (edge != null) {
						GenericTreeLayouter.SubtreeShape childShape = GetPrimaryResult(edge.Target);
						if (isFirstSide) {
							childShape.Translate(childShape.GetBorderLine(1).MinimumDifference(baseline) - horizontalSpacing * 0.5, 0.0);
						} else {
							childShape.Translate(0.0 - baseline.MinimumDifference(childShape.GetBorderLine(3)) + horizontalSpacing * 0.5, 0.0);
						}
						// The stub from the connector to the baseline x = 0 joins the child's
						// outline.
						childShape.AddSegmentBorders(childShape.ConnectorX, childShape.ConnectorY, 0.0, childShape.ConnectorY);
						if (border == null) {
							border = childShape.GetBorderLine(2);
						} else {
							childShape.Translate(0.0, 0.0 - border.MinimumDifference(childShape.GetBorderLine(0)) + verticalSpacing);
							border.ApplyMax(childShape.GetBorderLine(2));
						}
						if (childShapes == null) {
							childShapes = childShape;
						} else {
							childShapes.CopyBordersFrom(childShape);
						}
						if (evenCount) {
							if (index == middleIndex) {
								middleConnector = childShape.ConnectorY;
							} else if (index == middleIndex + 1) {
								middleConnector += childShape.ConnectorY;
								middleConnector *= 0.5;
							}
						} else if (index == middleIndex) {
							middleConnector = childShape.ConnectorY;
						}
						ClearEdgeBends(null, childShape, edge);
						edge = edge.NextOutEdge;
						index++;
					}
					double offsetY = 0.0;
					double offsetX = 0.0;
					// These are the same alignment codes as in the row case, applied to y; cases 6
					// and 7 also move x back by the node's center x.
					switch (alignmentMode) {
					case 0:
						offsetY = childShapes.MinY - bounds.MaxY - verticalSpacing;
						break;
					case 1:
						offsetY = childShapes.MinY - bounds.Y;
						break;
					default:
						offsetY = (childShapes.MaxY + childShapes.MinY) * 0.5 - bounds.CenterY;
						break;
					case 3:
						offsetY = middleConnector - bounds.CenterY;
						break;
					case 4:
						offsetY = childShapes.MaxY - bounds.MaxY;
						break;
					case 5:
						offsetY = childShapes.MaxY - bounds.MinY + verticalSpacing;
						break;
					case 6:
						offsetY = childShapes.MaxY - bounds.MinY + verticalSpacing;
						offsetX = 0.0 - graph.GetCenterX(node);
						break;
					case 7:
						offsetY = childShapes.MinY - bounds.MaxY - verticalSpacing;
						offsetX = 0.0 - graph.GetCenterX(node);
						break;
					}
					shape.Translate(offsetX, offsetY);
					shape.CopyBordersFrom(childShapes);
				}
				// This runs after the node's final shift, so the bends use the final positions.
				// Each child edge's path is then added to the node's outline.
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
					GenericTreeLayouter.SubtreeShape childShape = GetPrimaryResult(edge.Target);
					AddEdgeBends(nodeBounds, childShape, edge);
					shape.AddEdgeSegments(graph, edge);
				}
			}
			// Only the first incoming edge is routed, with layerPlacement cast to the side code
			// that RouteParentEdge switches on.
			if (node.FirstInEdge != null) {
				IPathLayout path = graph.GetEdgeLayout(node.FirstInEdge);
				RouteParentEdge(graph, node, nodeBounds, shape, node.FirstInEdge, path, (sbyte)layerPlacement);
			}
			return shape;
		}
		protected virtual void RouteParentEdge(LayoutGraph layoutGraph, Vertex node, IRectangle nodeBounds, GenericTreeLayouter.SubtreeShape shape, Edge edge, IPathLayout path, sbyte side) {
			// Sides -2 and -1 add no bends and skip AddBendSegments.
			if (side == -2 || side == -1) {
				return;
			}
			App.Maps.PortSide constraint = App.Maps.PortSide.GetTargetConstraint(layoutGraph, edge);
			if (constraint == null) {
				// A missing constraint is treated as one for any side.
				constraint = App.Maps.PortSide.ForSide(SideKind.Any);
			}
			double right = nodeBounds.X + nodeBounds.Width;
			double bottom = nodeBounds.Y + nodeBounds.Height;
			// Example: spacings of 40 give half offsets of 20 and quarter offsets of 10. A node at
			// x 100 with width 50 then puts an east bend at x 170.
			double halfVertical = verticalSpacing * 0.5;
			double halfHorizontal = horizontalSpacing * 0.5;
			double quarterVertical = verticalSpacing * 0.25;
			double quarterHorizontal = horizontalSpacing * 0.25;
			// The outer switch picks the child placement and the inner switch the side code. The
			// constraint's side decides the first bends, and some side codes add two more bends
			// that lead around the subtree's outline. Combinations without a case add no bends,
			// but AddBendSegments still runs.
			switch (childSide) {
			case 0:
				switch (side) {
				case 0:
					if (constraint.AtEast) {
						shape.AddBendPoint(right + halfHorizontal, shape.ConnectorY);
					} else if (constraint.AtSouth) {
						shape.AddBendPoint(shape.ConnectorX, bottom + quarterVertical);
						shape.AddBendPoint(nodeBounds.X - halfHorizontal, shape.ConnectorY);
					} else if (constraint.AtWest) {
						shape.AddBendPoint(nodeBounds.X - halfHorizontal, shape.ConnectorY);
					}
					break;
				case 1:
					if (constraint.AtNorth) {
						shape.AddBendPoint(shape.ConnectorX, nodeBounds.Y - halfVertical);
					} else if (constraint.AtSouth) {
						shape.AddBendPoint(shape.ConnectorX, bottom + quarterVertical);
					} else if (constraint.AtWest) {
						shape.AddBendPoint(nodeBounds.X - halfHorizontal, shape.ConnectorY);
						shape.AddBendPoint(shape.ConnectorX, shape.MinY - halfVertical);
					}
					break;
				case 2:
				case 3:
					if (constraint.AtEast) {
						shape.AddBendPoint(right + halfHorizontal, shape.ConnectorY);
						shape.AddBendPoint(shape.ConnectorX, shape.MinY - halfVertical);
					} else if (constraint.AtNorth) {
						shape.AddBendPoint(shape.ConnectorX, nodeBounds.Y - halfVertical);
					} else if (constraint.AtSouth) {
						shape.AddBendPoint(shape.ConnectorX, bottom + quarterVertical);
					}
					// Side 2 adds two more bends half a spacing beyond the subtree's MinX,
					// reaching its MaxY.
					if (side == 2) {
						shape.AddBendPoint(shape.MinX - halfHorizontal, shape.ConnectorY);
						shape.AddBendPoint(shape.MinX - halfHorizontal, shape.MaxY);
					}
					break;
				}
				break;
			case 1:
				switch (side) {
				case 1:
					if (constraint.AtNorth) {
						shape.AddBendPoint(shape.ConnectorX, nodeBounds.Y - halfVertical);
					} else if (constraint.AtSouth) {
						shape.AddBendPoint(shape.ConnectorX, bottom + halfVertical);
					} else if (constraint.AtWest) {
						shape.AddBendPoint(nodeBounds.X - quarterHorizontal, shape.ConnectorY);
						shape.AddBendPoint(shape.ConnectorX, nodeBounds.Y - halfVertical);
					}
					break;
				case 2:
					if (constraint.AtEast) {
						shape.AddBendPoint(shape.MaxX + halfHorizontal, shape.ConnectorY);
					} else if (constraint.AtNorth) {
						shape.AddBendPoint(shape.ConnectorX, nodeBounds.Y - halfVertical);
						shape.AddBendPoint(shape.MaxX + halfHorizontal, shape.ConnectorY);
					} else if (constraint.AtWest) {
						shape.AddBendPoint(nodeBounds.X - quarterHorizontal, shape.ConnectorY);
					}
					break;
				case 3:
				case 0:
					if (constraint.AtEast) {
						shape.AddBendPoint(shape.MaxX + halfHorizontal, shape.ConnectorY);
					} else if (constraint.AtSouth) {
						shape.AddBendPoint(shape.ConnectorX, bottom + halfVertical);
						shape.AddBendPoint(shape.MaxX + halfHorizontal, shape.ConnectorY);
					} else if (constraint.AtWest) {
						shape.AddBendPoint(nodeBounds.X - quarterHorizontal, shape.ConnectorY);
					}
					// Side 3 adds bends on the line half a spacing beyond MinY, ending at the
					// subtree's MinX.
					if (side == 3) {
						shape.AddBendPoint(shape.ConnectorX, shape.MinY - halfVertical);
						shape.AddBendPoint(shape.MinX, shape.MinY - halfVertical);
					}
					break;
				}
				break;
			case 2:
				switch (side) {
				case 1:
					if (constraint.AtNorth) {
						shape.AddBendPoint(shape.ConnectorX, nodeBounds.Y - quarterVertical);
					} else if (constraint.AtSouth) {
						shape.AddBendPoint(shape.ConnectorX, shape.MaxY + halfVertical);
					} else if (constraint.AtWest) {
						shape.AddBendPoint(nodeBounds.X - halfHorizontal, shape.ConnectorY);
						shape.AddBendPoint(shape.ConnectorX, shape.MaxY + halfVertical);
					}
					break;
				case 2:
					if (constraint.AtEast) {
						shape.AddBendPoint(right + halfHorizontal, shape.ConnectorY);
					} else if (constraint.AtNorth) {
						shape.AddBendPoint(shape.ConnectorX, nodeBounds.Y - quarterVertical);
						shape.AddBendPoint(nodeBounds.X - halfHorizontal, shape.ConnectorY);
					} else if (constraint.AtWest) {
						shape.AddBendPoint(nodeBounds.X - halfHorizontal, shape.ConnectorY);
					}
					break;
				case 3:
				case 0:
					if (constraint.AtEast) {
						shape.AddBendPoint(right + halfHorizontal, shape.ConnectorY);
						shape.AddBendPoint(shape.ConnectorX, shape.MaxY + halfVertical);
					} else if (constraint.AtNorth) {
						shape.AddBendPoint(shape.ConnectorX, nodeBounds.Y - quarterVertical);
					} else if (constraint.AtSouth) {
						shape.AddBendPoint(shape.ConnectorX, bottom + halfVertical);
					}
					// Side 0 adds two bends half a spacing beyond MinX, reaching the subtree's
					// MinY.
					if (side == 0) {
						shape.AddBendPoint(shape.MinX - halfHorizontal, shape.ConnectorY);
						shape.AddBendPoint(shape.MinX - halfHorizontal, shape.MinY);
					}
					break;
				}
				break;
			case 3:
				switch (side) {
				case 0:
				case 1:
					if (constraint.AtEast) {
						shape.AddBendPoint(right + quarterHorizontal, shape.ConnectorY);
					} else if (constraint.AtSouth) {
						shape.AddBendPoint(shape.ConnectorX, bottom + halfVertical);
						shape.AddBendPoint(shape.MinX - halfHorizontal, shape.ConnectorY);
					} else if (constraint.AtWest) {
						shape.AddBendPoint(nodeBounds.X - halfHorizontal, shape.ConnectorY);
					}
					// Side 1 adds bends on the line half a spacing beyond MinY, ending at the
					// subtree's MaxX.
					if (side == 1) {
						shape.AddBendPoint(shape.ConnectorX, shape.MinY - halfVertical);
						shape.AddBendPoint(shape.MaxX, shape.MinY - halfVertical);
					}
					break;
				case 2:
					if (constraint.AtEast) {
						shape.AddBendPoint(right + quarterHorizontal, shape.ConnectorY);
					} else if (constraint.AtNorth) {
						shape.AddBendPoint(shape.ConnectorX, nodeBounds.Y - halfVertical);
						shape.AddBendPoint(shape.MinX - halfHorizontal, shape.ConnectorY);
					} else if (constraint.AtWest) {
						shape.AddBendPoint(shape.MinX - quarterHorizontal, shape.ConnectorY);
					}
					break;
				case 3:
					if (constraint.AtNorth) {
						shape.AddBendPoint(shape.ConnectorX, nodeBounds.Y - halfVertical);
					} else if (constraint.AtSouth) {
						shape.AddBendPoint(shape.ConnectorX, bottom + halfVertical);
					} else if (constraint.AtEast) {
						shape.AddBendPoint(right + quarterHorizontal, shape.ConnectorY);
						shape.AddBendPoint(shape.ConnectorX, nodeBounds.Y - halfVertical);
					}
					break;
				}
				break;
			}
			// Bends are collected first and turned into segments only once, here.
			shape.AddBendSegments();
		}
		/// <summary>
		/// The base ignores nodeBounds and shape and only clears the path's points; PlaceSubtree
		/// passes null for nodeBounds.
		/// </summary>
		protected virtual void ClearEdgeBends(IRectangle nodeBounds, GenericTreeLayouter.SubtreeShape shape, Edge edge) {
			IPathLayout path = graph.GetEdgeLayout(edge);
			path.ClearPoints();
		}
		protected virtual void AddEdgeBends(IRectangle nodeBounds, GenericTreeLayouter.SubtreeShape shape, Edge edge) {
			// Routing mode 3 leaves the existing path untouched, points included.
			if (routingMode == 3) {
				return;
			}
			IPathLayout path = graph.GetEdgeLayout(edge);
			path.ClearPoints();
			switch (routingMode) {
			case 1: {
				// Mode 1 routes through the baseline. In a row, a source at x 50 and a connector
				// at x 120 give bends (50, 0) and (120, 0); columns use y in the same way.
				Point2 point = graph.GetSourcePointAbs(edge);
				if (childSide == 2 || childSide == 0) {
					path.AddPoint(point.XCoord, 0.0);
					path.AddPoint(shape.ConnectorX, 0.0);
				} else {
					path.AddPoint(0.0, point.YCoord);
					path.AddPoint(0.0, shape.ConnectorY);
				}
				break;
			}
			case 2: {
				// Mode 2 adds a single corner bend: in a row it sits at the connector's x and the
				// source's y.
				Point2 point = graph.GetSourcePointAbs(edge);
				if (childSide == 2 || childSide == 0) {
					path.AddPoint(shape.ConnectorX, point.YCoord);
				} else {
					path.AddPoint(point.XCoord, shape.ConnectorY);
				}
				break;
			}
			}
			// For every mode except 3, the shape's bend points are appended after any points added
			// above.
			shape.CopyBendPointsTo(path);
		}
		public virtual Direction ChildPlacement {
			get {
				return (Direction)childSide;
			}
			set {
				childSide = (sbyte)value;
			}
		}
		public virtual NodeAlignment RootAlignment {
			get {
				return (NodeAlignment)alignmentMode;
			}
			set {
				alignmentMode = (sbyte)value;
			}
		}
		protected override sbyte GetPlacementSide(Vertex node) {
			// Routing mode 3 reports -2, one of the side codes on which RouteParentEdge returns
			// early; otherwise the child placement code is returned.
			if (routingMode == 3) {
				return -2;
			}
			return childSide;
		}
		public virtual PortSide RoutingStyle {
			get {
				return (PortSide)routingMode;
			}
			set {
				routingMode = (sbyte)value;
			}
		}
		public virtual double VerticalDistance {
			get {
				return verticalSpacing;
			}
			set {
				verticalSpacing = value;
			}
		}
		public virtual double HorizontalDistance {
			get {
				return horizontalSpacing;
			}
			set {
				horizontalSpacing = value;
			}
		}
		public virtual IComparer GetComparer() {
			// Rows (codes 0 and 2) get the comparer built with false, which orders by center x.
			// Every other placement gets the one ordering by center y.
			if (childSide == 0 || childSide == 2) {
				return verticalPlacementComparer;
			}
			return horizontalPlacementComparer;
		}
		static TreeNodePlacer() {
			horizontalPlacementComparer = new ChildComparer(true);
			verticalPlacementComparer = new ChildComparer(false);
		}
		/// <summary>
		/// Orders child edges by the target nodes' center y
		/// or center x. A direction of -1 reverses the order. Both operands must be Edge objects,
		/// or the cast throws.
		/// </summary>
		internal sealed class ChildComparer : IComparer {
			private readonly bool useAlternateAxis;
			public int GetDirection()
			{
				return direction;
			}

			public void SetDirection(int value)
			{
				direction = value;
			}

			/// <summary>
			/// Every value multiplies the sign result. 0 makes every pair compare equal, and other
			/// positive values keep the order.
			/// </summary>
			private int direction = 1;
			internal ChildComparer(bool useAlternateAxis)
			{
				this.useAlternateAxis = useAlternateAxis;
			}
			int IComparer.Compare(object x, object y) {
				Edge first = (Edge)x;
				Edge second = (Edge)y;
				// Both targets are looked up in the first edge's graph.
				LayoutGraph layoutGraph = (LayoutGraph)(object)first.Graph;
				double difference;
				if (useAlternateAxis) {
					difference = layoutGraph.GetCenterY(first.Target) - layoutGraph.GetCenterY(second.Target);
				}
				else {
					difference = layoutGraph.GetCenterX(first.Target) - layoutGraph.GetCenterX(second.Target);
				}
				// Only the sign of the difference is kept: centers 30 and 10 give 1, and equal
				// centers give 0.
				return direction * ((difference > 0.0) ? 1 : ((difference < 0.0) ? (-1) : 0));
			}
		}
	}
}
