/*
 * Generates candidate label positions. PlaceAroundBoxWithGap rings a node with boxes in columns
 * beside it and rows above and below. GenerateLabelCandidates walks the route from
 * LayoutUtilities.ClipRouteToNodes segment by segment and places boxes along each segment. For
 * each segment, the label's preferred placement bits choose a list of sides. Parallel density,
 * distance and padding arrays sized from that list then set how many ratios GetRatios yields, how
 * far the box is pushed off the line, and whether segment ends are skipped. Candidate caps shrink
 * as the graph grows.
 */
using App.Geometry;
using GraphAlgorithms;
using App.Maps;

using System;

namespace GraphLayout {
	internal class LabelCandidates {
		/// <summary>
		/// Side codes in the arrays from GetPlacementSides: 1 gets no offset from the line, while 0
		/// and 3 are pushed to opposite sides of it.
		/// </summary>
		public const sbyte PlacementLeft = 0;
		public const sbyte PlacementCenter = 1;
		public const sbyte PlacementRight = 3;
		public const sbyte PlacementTop = 4;

		/// <summary>
		/// RectangleGap limit: a candidate at this distance or more from the node its label is
		/// anchored to is dropped.
		/// </summary>
		private const double MaxNodeDistance = 100;

		internal static ObjectLinkedList PlaceAroundBox(ILabelHolder label, LayoutGraph graph) {
			return PlaceAroundBoxWithGap(label, graph, 4.0);
		}

		/// <summary>
		/// Builds a column of boxes on each side of the node, gap away from it, then a row above
		/// and below. Each box gets the parameter the label model returns for it against the node
		/// layout. Column count is node height over label height, at least 3 and at most maxCount.
		/// Boxes spread from the node's top edge until the label bottom meets the node bottom:
		/// height 60 and label 10 give 6 boxes 10 apart.
		/// </summary>
		internal static ObjectLinkedList PlaceAroundBoxWithGap(ILabelHolder label, LayoutGraph graph, double gap) {
			ObjectLinkedList candidates = new ObjectLinkedList();
			Rectangle2 labelBox = label.Box;
			IEdgeLabelModel model = label.LabelModel;
			Vertex node = graph.GetNodeOfLabel(label);
			IRectangle nodeLayout = graph.GetNodeLayout(node);
			Rectangle2 nodeBox = graph.GetRectangle(node);
			// Fewer candidates per column for larger graphs: 15, then 10 above 100 nodes and 5
			// above 500.
			int maxCount = 15;
			if ( graph.NodeCount > 500 ) {
				maxCount = 5;
			} else {
				if ( graph.NodeCount > 100 ) {
					maxCount = 10;
				}
			}
			int count = (int)Math.Max(3.0, nodeBox.heightValue / labelBox.heightValue);
			count = Math.Min(count, maxCount);
			double step = (nodeBox.heightValue - labelBox.heightValue) / (double)(count - 1);
			double leftX = nodeBox.X - gap - labelBox.widthValue;
			double rightX = nodeBox.X + nodeBox.widthValue + gap;
			double y = nodeBox.Y;
			for ( int j = 0; j < count; j++ ) {
				Point2 leftPoint = new Point2(leftX, y);
				object parameter = model.GetModelParameter(new Rectangle2(leftPoint, labelBox), nodeLayout);
				OwnedLabel candidate = new OwnedLabel(leftPoint, labelBox, parameter, label);
				candidates.Add(candidate);
				Point2 rightPoint = new Point2(rightX, y);
				parameter = model.GetModelParameter(new Rectangle2(rightPoint, labelBox), nodeLayout);
				candidate = new OwnedLabel(rightPoint, labelBox, parameter, label);
				candidates.Add(candidate);
				y += step;
			}
			// Rows run from a box ending at the node's left edge to one starting at its right
			// edge, capped at 15 regardless of graph size. Width 40 and label 20 give 4 boxes at
			// X-20, X, X+20 and X+40.
			count = (int)Math.Max(3.0, nodeBox.widthValue / labelBox.widthValue + 2.0);
			count = Math.Min(count, 15);
			step = (nodeBox.widthValue + labelBox.widthValue) / (double)(count - 1);
			double topY = nodeBox.Y - gap - labelBox.heightValue;
			double bottomY = nodeBox.Y + nodeBox.heightValue + gap;
			double x = nodeBox.X - labelBox.widthValue;
			for ( int k = 0; k < count; k++ ) {
				Point2 topPoint = new Point2(x, topY);
				object parameter2 = model.GetModelParameter(new Rectangle2(topPoint, labelBox), nodeLayout);
				OwnedLabel candidate2 = new OwnedLabel(topPoint, labelBox, parameter2, label);
				candidates.Add(candidate2);
				Point2 bottomPoint = new Point2(x, bottomY);
				parameter2 = model.GetModelParameter(new Rectangle2(bottomPoint, labelBox), nodeLayout);
				candidate2 = new OwnedLabel(bottomPoint, labelBox, parameter2, label);
				candidates.Add(candidate2);
				x += step;
			}
			return candidates;
		}

		/// <summary>
		/// Maps the masked placement to side codes. 8 gives [1], 16 [0,0], 32 [3,3], 24 [1,0,0], 40
		/// [1,3,3] and 48 [0,0,3,3]. Any other value, including 0 and 56, gives all five:
		/// [0,0,1,3,3].
		/// </summary>
		private static sbyte[] GetPlacementSides(IEdgeLabelHolder label, sbyte placement) {
			sbyte[] result;
			if ( placement == 8 ) {
				result = new sbyte[1];
				result[0] = 1;
			} else {
				if ( placement == 32 ) {
					result = new sbyte[2];
					result[0] = 3;
					result[1] = 3;
				} else {
					if ( placement == 16 ) {
						result = new sbyte[2];
					} else {
						if ( placement == 40 ) {
							result = new sbyte[3];
							result[0] = 1;
							result[1] = 3;
							result[2] = 3;
						} else {
							if ( placement == 48 ) {
								result = new sbyte[4];
								result[2] = 3;
								result[3] = 3;
							} else {
								if ( placement == 24 ) {
									result = new sbyte[3];
									result[0] = 1;
								} else {
									result = new sbyte[5];
									result[2] = 1;
									result[3] = 3;
									result[4] = 3;
								}
							}
						}
					}
				}
			}
			return result;
		}

		private static double[] GetDensities(sbyte[] sides) {
			double[] densities = new double[sides.Length];
			if ( sides.Length < 5 ) {
				for ( int i = 0; i < sides.Length; i++ ) {
					densities[i] = 1.0;
				}
			} else {
				if ( sides.Length == 5 ) {
					densities[0] = 2.0;
					densities[1] = 1.0;
					densities[2] = 1.0;
					densities[3] = 1.0;
					densities[4] = 2.0;
				}
			}
			return densities;
		}

		/// <summary>
		/// Entries line up with the sides by index, so a repeated side appears once at distance 40
		/// and once at 1. For example, 32 yields side 3 shifted 41 units and again 2 units.
		/// </summary>
		private static int[] GetDistances(sbyte[] sides) {
			int[] distances = new int[sides.Length];
			if ( sides.Length == 1 ) {
				distances[0] = 1;
			} else {
				if ( sides.Length == 2 ) {
					distances[0] = 40;
					distances[1] = 1;
				} else {
					if ( sides.Length == 3 ) {
						distances[0] = 1;
						distances[1] = 1;
						distances[2] = 40;
					} else {
						if ( sides.Length == 4 ) {
							distances[0] = 40;
							distances[1] = 1;
							distances[2] = 1;
							distances[3] = 40;
						} else {
							if ( sides.Length == 5 ) {
								distances[0] = 40;
								distances[1] = 1;
								distances[2] = 1;
								distances[3] = 1;
								distances[4] = 40;
							}
						}
					}
				}
			}
			return distances;
		}

		/// <summary>
		/// Only the five-side list pads, on its second and fourth entries, which keeps those ratios
		/// off the segment ends.
		/// </summary>
		private static int[] GetPaddings(sbyte[] sides) {
			int[] paddings = new int[sides.Length];
			if ( sides.Length < 5 ) {
				for ( int i = 0; i < sides.Length; i++ ) {
					paddings[i] = 0;
				}
			} else {
				if ( sides.Length == 5 ) {
					paddings[0] = 0;
					paddings[1] = 1;
					paddings[2] = 0;
					paddings[3] = 1;
					paddings[4] = 0;
				}
			}
			return paddings;
		}

		private static sbyte GetEffectivePlacement(IEdgeLabelHolder label, Point2 start, Point2 end, bool flipForDirection) {
			// Keeps the 8, 16 and 32 bits. When flipping is requested and the segment does not go
			// toward smaller Y, the 16 and 32 bits swap: 16 becomes 32 and 32 becomes 16. A value
			// with both bits or neither stays the same.
			sbyte placement = (sbyte)( (byte)label.PreferredPlacement & 56 );
			if ( flipForDirection && start.Y <= end.Y ) {
				bool hasSixteen = ( 16 & placement ) != 0;
				bool hasThirtyTwo = ( 32 & placement ) != 0;
				if ( hasSixteen ) {
					placement |= 32;
				} else {
					if ( hasThirtyTwo ) {
						placement ^= 32;
					}
				}
				if ( hasThirtyTwo ) {
					placement |= 16;
				} else {
					if ( hasSixteen ) {
						placement ^= 16;
					}
				}
			}
			return placement;
		}

		internal static ObjectLinkedList GenerateEdgeLabels(IEdgeLabelHolder label, LayoutGraph graph) {
			return GenerateLabelCandidates(label, graph, false);
		}

		internal static ObjectLinkedList GenerateLabelCandidates(IEdgeLabelHolder label, LayoutGraph graph, bool flipForDirection) {
			Extent labelSize = label.Box;
			double width = labelSize.Width;
			double height = labelSize.Height;
			Edge edge = graph.GetEdgeOfLabel(label);
			Vertex source = edge.Source;
			Vertex target = edge.Target;
			IPathLayout path = graph.GetEdgeLayout(edge);
			IRectangle sourceLayout = graph.GetNodeLayout(edge.Source);
			IRectangle targetLayout = graph.GetNodeLayout(edge.Target);
			PointPath route = LayoutUtilities.ClipRouteToNodes(path, sourceLayout, targetLayout, 0.0);
			ObjectLinkedList candidates = new ObjectLinkedList();
			IPointHolder cursor = route.GetPointIterator();
			if ( !cursor.IsValid ) {
				return candidates;
			}
			// Spreads a budget of 30 ratios per side across the route's segments, 15 above 100
			// edges and 10 above 500, never below 5. Example: 4 points give 3 segments and a cap
			// of 10, or 3 raised to 5 for a large graph.
			int maxCount = (int)Math.Floor((double)30 / (double)( route.PointCount() - 1 ));
			if ( graph.EdgeCount > 500 ) {
				maxCount = (int)Math.Floor((double)10 / (double)( route.PointCount() - 1 ));
			} else {
				if ( graph.EdgeCount > 100 ) {
					maxCount = (int)Math.Floor((double)15 / (double)( route.PointCount() - 1 ));
				}
			}
			maxCount = Math.Max(maxCount, 5);
			Point2 current = cursor.Point;
			cursor.Advance();
			while ( cursor.IsValid ) {
				Point2 previous = current;
				current = cursor.Point;
				double dx = current.X - previous.X;
				double dy = current.Y - previous.Y;
				sbyte placement = LabelCandidates.GetEffectivePlacement(label, previous, current, flipForDirection);
				sbyte[] sides = LabelCandidates.GetPlacementSides(label, placement);
				double[] densities = LabelCandidates.GetDensities(sides);
				int[] distances = LabelCandidates.GetDistances(sides);
				int[] paddings = LabelCandidates.GetPaddings(sides);
				// The low three bits name the anchor node: 1 tests distance to the source, 2 to
				// the target, and any other value keeps every candidate.
				int nodeAnchor = (sbyte)label.PreferredPlacement & 7;
				for ( int i = 0; i < sides.Length; i++ ) {
					double[] ratios = LabelCandidates.GetRatios(dx, dy, width, height, densities[i], paddings[i], maxCount);
					Vector offset = LabelCandidates.GetOffset(dx, dy, width, height, sides[i]);
					// Only the direction of GetOffset's vector is used; its length is replaced by
					// 1 plus the side's distance.
					Vector shift = Vector.Normalized(offset);
					shift.Scale((double)1 + distances[i]);
					for ( int j = 0; j < ratios.Length; j++ ) {
						double ratio = ratios[j];
						Point2 onSegment = LabelCandidates.GetPointOnSegment(ratio, previous, current, labelSize, sides[i]);
						Point2 location = Vector.Add(onSegment, shift);
						// GetPointOnSegment works relative to the segment start, so adding
						// previous returns the point to graph coordinates.
						location = Point2.Add(location, previous);
						Rectangle2 candidateBox = new Rectangle2(location.X, location.Y, label.Box.Width, label.Box.Height);
						double distance = 0.0;
						if ( nodeAnchor == 1 ) {
							distance = BoundsDistance.RectangleGap(graph.GetRectangle(source), candidateBox);
						} else {
							if ( nodeAnchor == 2 ) {
								distance = BoundsDistance.RectangleGap(graph.GetRectangle(target), candidateBox);
							}
						}
						if ( distance < MaxNodeDistance ) {
							object parameter = label.LabelModel.CreateModelParameter(candidateBox, path, sourceLayout, targetLayout);
							EdgePlacedLabel candidate = new EdgePlacedLabel(location, labelSize, parameter, label, false);
							candidates.Add(candidate);
						}
					}
				}
				cursor.Advance();
			}
			return candidates;
		}

		/// <summary>
		/// Picks the axis the same way as GetPointOnSegment: a segment flatter than the label's
		/// height-to-width ratio moves the box vertically, otherwise horizontally. A zero-length
		/// segment gives a NaN slope, replaced by 1. A vertical segment gives an infinite slope and
		/// a horizontal shift of half the width.
		/// </summary>
		private static Vector GetOffset(double dx, double dy, double width, double height, sbyte side) {
			Vector result;
			if ( side == 1 ) {
				result = new Vector(0.0, 0.0);
			} else {
				double absDx = Math.Abs(dx);
				double absDy = Math.Abs(dy);
				double slope = dy / dx;
				if ( double.IsNaN(slope) ) {
					slope = 1.0;
				}
				width = Math.Max(0.01, width);
				height = Math.Max(0.01, height);
				double aspect = height / width;
				double halfWidth = width * 0.5;
				double halfHeight = height * 0.5;
				if ( absDy < absDx * aspect ) {
					double verticalShift = halfHeight + Math.Abs(halfWidth * slope);
					if ( LabelCandidates.UseNegativeY(side, dx, dy) ) {
						result = new Vector(0.0, -verticalShift);
					} else {
						result = new Vector(0.0, verticalShift);
					}
				} else {
					double horizontalShift = halfWidth + Math.Abs(halfHeight / slope);
					if ( LabelCandidates.UseNegativeX(side, dx, dy) ) {
						result = new Vector(-horizontalShift, 0.0);
					} else {
						result = new Vector(horizontalShift, 0.0);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Both segment ends are inset by 1 plus half the label extent on the dominant axis, and
		/// for sides other than 1 the span is moved off the line. The result is the top-left corner
		/// of a box centered at ratio along that span. Example: (0,0)-(100,0), label 20x10, side 1
		/// gives span 11..89, and ratio 0.5 gives (40,-5).
		/// </summary>
		private static Point2 GetPointOnSegment(double ratio, Point2 start, Point2 end, Extent labelSize, sbyte side) {
			double dx = end.X - start.X;
			double dy = end.Y - start.Y;
			double absDx = Math.Max(1E-07, Math.Abs(dx));
			double absDy = Math.Abs(dy);
			double slope = dy / dx;
			if ( double.IsNaN(slope) ) {
				slope = 1.0;
			}
			double width = Math.Max(0.01, labelSize.Width);
			double height = Math.Max(0.01, labelSize.Height);
			double aspect = height / width;
			double margin = 1.0;
			double halfWidth = width * 0.5;
			double halfHeight = height * 0.5;
			double startX;
			double endX;
			double startY;
			double endY;
			if ( absDy < absDx * aspect ) {
				if ( dx > 0.0 ) {
					startX = margin + halfWidth;
				} else {
					startX = -( margin + halfWidth );
				}
				endX = dx - startX;
				startY = slope * startX;
				endY = dy - startY;
				if ( side != 1 ) {
					double verticalShift = halfHeight + Math.Abs(halfWidth * slope);
					if ( LabelCandidates.UseNegativeY(side, dx, dy) ) {
						startY -= verticalShift;
						endY -= verticalShift;
					} else {
						startY += verticalShift;
						endY += verticalShift;
					}
				}
			} else {
				double inverseSlope = 1.0 / slope;
				if ( dy > 0.0 ) {
					startY = margin + halfHeight;
				} else {
					startY = -( margin + halfHeight );
				}
				endY = dy - startY;
				startX = startY / slope;
				endX = dx - startX;
				if ( side != 1 ) {
					double horizontalShift = halfWidth + Math.Abs(halfHeight * inverseSlope);
					if ( LabelCandidates.UseNegativeX(side, dx, dy) ) {
						startX -= horizontalShift;
						endX -= horizontalShift;
					} else {
						startX += horizontalShift;
						endX += horizontalShift;
					}
				}
			}
			double spanX = endX - startX;
			double spanY = endY - startY;
			// A segment too short for the inset reverses the span, so the span midpoint is used
			// instead; dx 15 gives span 11..4 and x -2.5.
			if ( !( spanX * dx < 0.0 ) && spanY * dy >= 0.0 ) {
				return new Point2(startX + spanX * ratio - halfWidth, startY + spanY * ratio - halfHeight);
			}
			return new Point2((startX + endX) * 0.5 - halfWidth, (startY + endY) * 0.5 - halfHeight);
		}

		/// <summary>
		/// For a mostly horizontal segment travelling toward larger X, side 0 goes to negative Y
		/// and side 3 to positive Y. The reverse direction swaps them, and UseNegativeX applies the
		/// same rule on Y.
		/// </summary>
		private static bool UseNegativeY(sbyte side, double dx, double dy) {
			if ( dx > 0.0 && side == 0 ) {
				return true;
			}
			if ( dx < 0.0 && side == 3 ) {
				return true;
			}
			return false;
		}

		private static bool UseNegativeX(sbyte side, double dx, double dy) {
			if ( dy > 0.0 && side == 3 ) {
				return true;
			}
			if ( dy < 0.0 && side == 0 ) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Counts how many label lengths, times density, fit along the dominant axis, clamped
		/// between 2 and maxCount. Padding 0 spans 0 to 1 with the last ratio forced to exactly
		/// 1.0; padding 1 leaves out both ends. Example: dx 100, label width 20, density 1 gives 0,
		/// 0.25, 0.5, 0.75, 1, or 1/6 to 5/6 with padding 1.
		/// </summary>
		private static double[] GetRatios(double dx, double dy, double width, double height, double density, int padding, int maxCount) {
			dx = Math.Abs(dx);
			dy = Math.Abs(dy);
			width = Math.Max(0.01, width);
			int count;
			if ( dy < dx * height / width ) {
				count = Math.Max(2, (int)Math.Floor(dx / ( width * density )));
			} else {
				count = Math.Max(2, (int)Math.Floor(dy / ( height * density )));
			}
			count = Math.Min(count, maxCount);
			double step = 1.0 / ( (double)( count - 1 ) + 2.0 * (double)padding );
			double[] ratios = new double[count];
			int index = 0;
			for ( int i = padding; i < count + padding; i++ ) {
				ratios[index++] = step * (double)i;
			}
			if ( padding == 0 ) {
				ratios[count - 1] = 1.0;
			}
			return ratios;
		}
	}
}
