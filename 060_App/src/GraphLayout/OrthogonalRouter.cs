/*
 * Routes the edges of a layered graph orthogonally, working with a bend router, a self-loop router
 * and, when group ids exist, a group connector builder. The constructor swaps any registered port
 * constraints for private copies, so later steps can rewrite them; ReleaseResources puts the
 * originals back. RouteOrthogonal must run before ArrangeLayers. It gives each real node twelve
 * port segments, three per side, and spreads port slots along every side. It also records border
 * depths and moves edges on east, west, north-out and south-in segments onto dummy nodes beside
 * the node in the same layer. ArrangeLayers then walks the layers top to bottom, shifts each one
 * down, assigns horizontal channels for sloped edges, collects bend points per edge and finally
 * writes those bends into the edge paths.
 */
using System;
using System.Collections;
using zaldaNia.yFiles.Util;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using OrthogonalRouting;
using Hierarchic.Layering;

namespace GraphLayout
{
	/// <summary>
	/// Most stores used here are created from the graph with vmethod_38 or vmethod_39 and handed
	/// back through vmethod_40 or vmethod_41. A new store needs a matching release on every path
	/// that created it.
	/// </summary>
	internal class OrthogonalRouter
	{
		/// <summary>
		/// Splits a node's border into sides 0 to 3. Side 0 is the edge at Y, and the sides follow
		/// the corners (x, y), (x + w, y), (x + w, y + h), (x, y + h). Each side owns three
		/// PortSegments starting at index side * 3. The left and middle segments are anchored at
		/// the side's starting corner. The right segment is anchored at its ending corner with
		/// IsCorner set, so its positions count backwards from that corner.
		/// </summary>
		public class NodeSides
		{
			/// <summary>
			/// Exactly twelve entries; every accessor computes side * 3 plus 0, 1 or 2, so the size
			/// and order are fixed.
			/// </summary>
			public PortSegment[] Segments = new PortSegment[12];

			public ObjectLinkedList SideEdges = new ObjectLinkedList();

			/// <summary>
			/// Set only by the constructor; GetSideLength reads height for sides 1 and 3 and width
			/// for sides 0 and 2.
			/// </summary>
			private double height;

			private double width;

			public NodeSides(IRectangle bounds) : this(bounds.X, bounds.Y, bounds.Width, bounds.Height)
			{
			}

			/// <summary>
			/// Side 0 runs from (x, y) toward (x + w, y), side 1 down from (x + w, y), side 2 back
			/// from (x + w, y + h) and side 3 up from (x, y + h). The third segment of each side
			/// sits at the next corner with IsCorner true.
			/// </summary>
			public NodeSides(double x, double y, double w, double h)
			{
				Segments[0] = new PortSegment(x, y, 0, false);
				Segments[1] = new PortSegment(x, y, 0, false);
				Segments[2] = new PortSegment(x + w, y, 0, true);
				Segments[3] = new PortSegment(x + w, y, 1, false);
				Segments[4] = new PortSegment(x + w, y, 1, false);
				Segments[5] = new PortSegment(x + w, y + h, 1, true);
				Segments[6] = new PortSegment(x + w, y + h, 2, false);
				Segments[7] = new PortSegment(x + w, y + h, 2, false);
				Segments[8] = new PortSegment(x, y + h, 2, true);
				Segments[9] = new PortSegment(x, y + h, 3, false);
				Segments[10] = new PortSegment(x, y + h, 3, false);
				Segments[11] = new PortSegment(x, y, 3, true);
				width = w;
				height = h;
			}

			/// <summary>
			/// Restores each segment's Extent to its BaseExtent and its Offset to one Spacing
			/// before Start, so slots can be handed out again from the first one.
			/// </summary>
			public virtual void ResetSegments()
			{
				for (int num = 11; num >= 0; num--)
				{
					Segments[num].ResetPosition();
				}
			}

			/// <summary>
			/// Re-anchors all twelve segments on the rectangle's corners in the constructor's
			/// layout. Extents, offsets, spacings and edge lists stay as they are. RouteLayers
			/// calls this with the node's final bounds before any reroute takes a port from the
			/// segments.
			/// </summary>
			public virtual void SetBounds(IRectangle rect)
			{
				double X = rect.X;
				double Y = rect.Y;
				double num = rect.X + rect.Width;
				double num2 = rect.Y + rect.Height;
				Segments[0].X = X;
				Segments[0].Y = Y;
				Segments[1].X = X;
				Segments[1].Y = Y;
				Segments[2].X = num;
				Segments[2].Y = Y;
				Segments[3].X = num;
				Segments[3].Y = Y;
				Segments[4].X = num;
				Segments[4].Y = Y;
				Segments[5].X = num;
				Segments[5].Y = num2;
				Segments[6].X = num;
				Segments[6].Y = num2;
				Segments[7].X = num;
				Segments[7].Y = num2;
				Segments[8].X = X;
				Segments[8].Y = num2;
				Segments[9].X = X;
				Segments[9].Y = num2;
				Segments[10].X = X;
				Segments[10].Y = num2;
				Segments[11].X = X;
				Segments[11].Y = Y;
			}

			/// <summary>
			/// (4 + dir &amp; 3) parses as ((4 + dir) &amp; 3), folding the side number into 0..3.
			/// So -1 selects side 3 and 5 selects side 1. The left segment is the first of the
			/// side's three.
			/// </summary>
			public virtual PortSegment GetLeftSegment(int dir)
			{
				return Segments[(4 + dir & 3) * 3];
			}

			public virtual PortSegment GetRightSegment(int dir)
			{
				// Third segment of the side: the one anchored at the side's ending corner, with
				// positions counted back from it.
				return Segments[2 + (4 + dir & 3) * 3];
			}

			public virtual PortSegment GetMiddleSegment(int side)
			{
				// Second segment of the side, sharing the starting corner with the left one.
				return Segments[1 + (4 + side & 3) * 3];
			}

			/// <summary>
			/// Sides 1 and 3 run vertically and take the height given to the constructor; sides 0
			/// and 2 take the width.
			/// </summary>
			public virtual double GetSideLength(int side)
			{
				int num = 4 + side & 3;
				return ((num % 2 == 1) ? height : width);
			}

			/// <summary>
			/// Largest current Extent among the side's three segments; the num++ steps read indices
			/// side * 3, side * 3 + 1 and side * 3 + 2 in argument order.
			/// </summary>
			public virtual double GetMaxExtent(int side)
			{
				int num = (4 + side & 3) * 3;
				return System.Math.Max(Segments[num++].Extent, System.Math.Max(Segments[num++].Extent, Segments[num++].Extent));
			}

			/// <summary>
			/// Largest GetRequiredExtent among the side's segments. PreparePortSegments uses it for
			/// the top and bottom border depth of nodes without bend data.
			/// </summary>
			public virtual double GetMaxStart(int side)
			{
				int num = (4 + side & 3) * 3;
				return System.Math.Max(Segments[num++].GetRequiredExtent(), System.Math.Max(Segments[num++].GetRequiredExtent(), Segments[num++].GetRequiredExtent()));
			}

			/// <summary>
			/// Largest GetRequiredLength among the side's segments. It is used for left and right
			/// border depths, and PreparePortSegments also calls it on bend data.
			/// </summary>
			public virtual double GetMaxRequired(int side)
			{
				int num = (4 + side & 3) * 3;
				return System.Math.Max(Segments[num++].GetRequiredLength(), System.Math.Max(Segments[num++].GetRequiredLength(), Segments[num++].GetRequiredLength()));
			}

			/// <summary>
			/// Lifts all three segments of a side to one common extent, which is also returned: the
			/// largest Extent plus the largest Gap. For extents 10, 30 and 0 with gaps 20, 0 and 0,
			/// every segment gets 50.
			/// </summary>
			public virtual double BalanceSide(int side)
			{
				int num = (4 + side & 3) * 3;
				double num2 = System.Math.Max(Segments[num].Gap, System.Math.Max(Segments[num + 1].Gap, Segments[num + 2].Gap));
				double num3 = System.Math.Max(Segments[num].Extent + num2, System.Math.Max(Segments[num + 1].Extent + num2, Segments[num + 2].Extent + num2));
				Segments[num++].SetExtent(num3);
				Segments[num++].SetExtent(num3);
				Segments[num++].SetExtent(num3);
				return num3;
			}

			/// <summary>
			/// Total number of edges assigned to the side's three segments.
			/// </summary>
			public virtual int CountSideEdges(int side)
			{
				int num = (4 + side & 3) * 3;
				return Segments[num++].Edges.Count + Segments[num++].Edges.Count + Segments[num++].Edges.Count;
			}
		}

		/// <summary>
		/// One stretch of a node side that hands out port slots. Positions are measured along the
		/// side from the anchor (X, Y) in the direction fixed by Side and IsCorner, and outward
		/// from the node by an across distance. Offset holds the last slot handed out and Spacing
		/// the step between slots. Extent is the current outward distance and Gap the outward step
		/// for each further edge; MinSize is the smallest first outward step.
		/// </summary>
		public class PortSegment
		{
			internal int Side;

			internal bool IsCorner;

			internal double Y;

			internal double X;

			public double Offset;

			public double Extent;

			public EdgeList2 Edges = new EdgeList2();

			/// <summary>
			/// Position of the first slot; SetStart keeps Offset one Spacing behind it.
			/// </summary>
			internal double Start;

			internal double MinSize = 20.0;

			/// <summary>
			/// Outward base used by ResetPosition and by the required-extent formulas.
			/// </summary>
			internal double BaseExtent;

			internal double Spacing = 20.0;

			internal double Gap = 20.0;

			internal PortSegment(double x, double y, int side, bool isCorner)
			{
				Side = side;
				IsCorner = isCorner;
				X = x;
				Y = y;
			}

			public virtual void SetOffset(double value)
			{
				Offset = value;
			}

			public virtual void SetMinSize(double value)
			{
				MinSize = value;
			}

			public virtual void SetSpacing(double value)
			{
				Spacing = value;
			}

			public virtual void SetUniformGap(double value)
			{
				SetGaps(value, value);
			}

			/// <summary>
			/// Sets the outward step and the minimum first step together; SetUniformGap passes one
			/// value for both.
			/// </summary>
			public virtual void SetGaps(double minSize, double gap)
			{
				Gap = gap;
				SetMinSize(minSize);
			}

			/// <summary>
			/// Moves to the next slot and returns it. After SetStart(s) the first call returns s
			/// and the second s + Spacing.
			/// </summary>
			public virtual double AdvanceOffset()
			{
				Offset += Spacing;
				return Offset;
			}

			/// <summary>
			/// Grows the outward distance for the next stacked horizontal run. While Extent is
			/// below MinSize it jumps to at least MinSize. With Extent 0, Gap 20 and MinSize 30,
			/// successive calls give 30, then 50, then 70.
			/// </summary>
			public virtual double ComputeExtent()
			{
				if (Extent < MinSize)
				{
					Extent = System.Math.Max(Extent + Gap, MinSize);
				}
				else
				{
					Extent += Gap;
				}
				return Extent;
			}

			public virtual void SetExtent(double value)
			{
				Extent = value;
			}

			/// <summary>
			/// Sets where the first slot goes and resets both BaseExtent and Extent to extent; it
			/// must come before AdvanceOffset or ComputeExtent are used.
			/// </summary>
			public virtual void LayoutEdges(double start, double extent)
			{
				SetStart(start);
				SetEdgeExtent(extent);
			}

			public virtual void SetEdgeExtent(double value)
			{
				BaseExtent = value;
				Extent = value;
			}

			/// <summary>
			/// Offset is derived from the current Spacing. A Spacing change made after this call
			/// therefore does not move the first slot, which is why DistributeMiddlePorts sets
			/// Spacing before calling SetStart.
			/// </summary>
			public virtual void SetStart(double value)
			{
				Start = value;
				Offset = value - Spacing;
			}

			public virtual void ResetPosition()
			{
				SetEdgeExtent(BaseExtent);
				SetStart(Start);
			}

			/// <summary>
			/// Outward room needed to stack one run per edge. It is the larger of Gap per edge
			/// above BaseExtent and MinSize plus Gap for each further edge; with no edges it is
			/// BaseExtent. Example: BaseExtent 0, Gap 20, MinSize 30 and three edges give max(60,
			/// 70) = 70.
			/// </summary>
			public virtual double GetRequiredExtent()
			{
				if (Edges.Count < 1)
				{
					return BaseExtent;
				}
				return System.Math.Max(BaseExtent + Gap * (double)Edges.Count, MinSize + Gap * (double)(Edges.Count - 1));
			}

			/// <summary>
			/// Same formula for a given count instead of the segment's own edge count;
			/// PreparePortSegments passes counts from BendData.int_1.
			/// </summary>
			public virtual double GetRequiredExtentFor(int count)
			{
				if (count == 0)
				{
					return BaseExtent;
				}
				return System.Math.Max(BaseExtent + Gap * (double)count, MinSize + Gap * (double)(count - 1));
			}

			/// <summary>
			/// Same formula as GetRequiredExtent for the current edge count.
			/// </summary>
			public virtual double GetRequiredLength()
			{
				if (Edges.Count == 0)
				{
					return BaseExtent;
				}
				return System.Math.Max(BaseExtent + Gap * (double)Edges.Count, MinSize + Gap * (double)(Edges.Count - 1));
			}

			/// <summary>
			/// Position of the last edge's slot when slots sit every Spacing from Start. Three
			/// edges from Start 10 with Spacing 20 end at 50; an empty segment returns Start.
			/// </summary>
			public virtual double GetStartPosition()
			{
				if (Edges.Count < 1)
				{
					return Start;
				}
				return Start + Spacing * (double)(Edges.Count - 1);
			}

			/// <summary>
			/// Position one slot past the last edge, where PreparePortSegments starts the next
			/// segment. For the same three edges it is 70, and an empty segment passes Start on
			/// unchanged.
			/// </summary>
			public virtual double GetEndPosition()
			{
				if (Edges.Count < 1)
				{
					return Start;
				}
				return Start + Spacing * (double)Edges.Count;
			}

			/// <summary>
			/// Converts (along, across) into a point. Non-corner segments walk from their anchor:
			/// along +x on side 0, +y on side 1, -x on side 2 and -y on side 3. Corner segments
			/// walk the opposite way from the far corner. Across always points away from the node;
			/// on side 0, for example, it is subtracted from Y. Side values outside 0..3 throw.
			/// </summary>
			public virtual Point2 GetPointForSide(double along, double across)
			{
				if (IsCorner)
				{
					switch (Side)
					{
					case 0:
						return new Point2(X - along, Y - across);
					case 1:
						return new Point2(X + across, Y - along);
					case 2:
						return new Point2(X + along, Y + across);
					case 3:
						return new Point2(X - across, Y + along);
					default:
						throw new System.Exception("Cannot be!");
					}
				}
				switch (Side)
				{
				case 0:
					return new Point2(X + along, Y - across);
				case 1:
					return new Point2(X + across, Y + along);
				case 2:
					return new Point2(X - along, Y + across);
				case 3:
					return new Point2(X - across, Y - along);
				default:
					throw new System.Exception("Cannot be!");
				}
			}

			/// <summary>
			/// Inverse of the along part of GetPointForSide. For a non-corner side 1 segment
			/// anchored at Y 100, a point with y 130 is 30 along. DistributeMiddlePorts uses this
			/// to turn an existing port point back into a slot position.
			/// </summary>
			public virtual double GetOffsetAlongSide(double x, double y)
			{
				if (IsCorner)
				{
					switch (Side)
					{
					case 0:
						return X - x;
					case 1:
						return Y - y;
					case 2:
						return x - X;
					case 3:
						return y - Y;
					default:
						throw new System.Exception("Cannot be!");
					}
				}
				switch (Side)
				{
				case 0:
					return x - X;
				case 1:
					return y - Y;
				case 2:
					return X - x;
				case 3:
					return Y - y;
				default:
					throw new System.Exception("Cannot be!");
				}
			}

			/// <summary>
			/// Signed distance of (x, y) beyond the side's line, positive away from the node. It
			/// ignores IsCorner because both ends of a side face the same way.
			/// </summary>
			public virtual double GetPerpendicularOffset(double x, double y)
			{
				switch (Side)
				{
				case 0:
					return Y - y;
				case 1:
					return x - X;
				case 2:
					return y - Y;
				case 3:
					return X - x;
				default:
					throw new System.Exception("Cannot be!");
				}
			}

			/// <summary>
			/// Returns only the y coordinate of GetPointForSide(along, across). The reroute helpers
			/// call it with along 0 to get the height of a run lying across beyond the top or
			/// bottom side.
			/// </summary>
			public virtual double GetLateralPosition(double along, double across)
			{
				if (IsCorner)
				{
					switch (Side)
					{
					case 0:
						return Y - across;
					case 1:
						return Y - along;
					case 2:
						return Y + across;
					case 3:
						return Y + along;
					default:
						throw new System.Exception("Cannot be!");
					}
				}
				switch (Side)
				{
				case 0:
					return Y - across;
				case 1:
					return Y + along;
				case 2:
					return Y + across;
				case 3:
					return Y - along;
				default:
					throw new System.Exception("Cannot be!");
				}
			}

			/// <summary>
			/// Returns only the x coordinate of GetPointForSide(along, across).
			/// </summary>
			public virtual double GetPointOnSide(double along, double across)
			{
				if (IsCorner)
				{
					switch (Side)
					{
					case 0:
						return X - along;
					case 1:
						return X + across;
					case 2:
						return X + along;
					case 3:
						return X - across;
					default:
						throw new System.Exception("Cannot be!");
					}
				}
				switch (Side)
				{
				case 0:
					return X + along;
				case 1:
					return X + across;
				case 2:
					return X - along;
				case 3:
					return X - across;
				default:
					throw new System.Exception("Cannot be!");
				}
			}
		}

		/// <summary>
		/// Per-layer record created by PreparePortSegments and filled by RouteLayers. MinY is the
		/// highest point reached by a top border after shifting and MaxY the lowest bottom border.
		/// The margins are added when the final layer band is computed. Height is the tallest node
		/// in the layer.
		/// </summary>
		internal sealed class LayerInfo
		{
			public NodeList Nodes;

			public double MinY;

			public double MaxY;

			public double TopMargin;

			public double BottomMargin;

			public double Height;

			public LayerInfo(NodeList nodes)
			{
				Nodes = nodes;
			}
		}

		/// <summary>
		/// Orders out-edges so that those with a strong source constraint come first, ordered among
		/// themselves by StrongComparer; all other pairs use FallbackComparer. A null constraint
		/// counts as not strong.
		/// </summary>
		internal class SourceStrongComparer : IComparer
		{
			internal IComparer FallbackComparer;

			internal IComparer StrongComparer;

			private readonly OrthogonalRouter router;

			internal SourceStrongComparer(OrthogonalRouter router, IComparer fallbackComparer, IComparer strongComparer)
			{
				this.router = router;
				FallbackComparer = fallbackComparer;
				StrongComparer = strongComparer;
			}

			int IComparer.Compare(object x, object y)
			{
				PortSide first = router.GetSourceConstraint((Edge)x);
				PortSide second = router.GetSourceConstraint((Edge)y);
				if (first != null && first.Strong)
				{
					if (second != null && second.Strong)
					{
						return StrongComparer.Compare(x, y);
					}
					return -1;
				}
				if (second != null && second.Strong)
				{
					return 1;
				}
				return FallbackComparer.Compare(x, y);
			}
		}

		/// <summary>
		/// Same rule for in-edges, judged by the target constraint.
		/// </summary>
		internal class TargetStrongComparer : IComparer
		{
			internal IComparer FallbackComparer;

			internal IComparer StrongComparer;

			private readonly OrthogonalRouter router;

			internal TargetStrongComparer(OrthogonalRouter router, IComparer fallbackComparer, IComparer strongComparer)
			{
				this.router = router;
				FallbackComparer = fallbackComparer;
				StrongComparer = strongComparer;
			}

			int IComparer.Compare(object x, object y)
			{
				PortSide first = router.GetTargetConstraint((Edge)x);
				PortSide second = router.GetTargetConstraint((Edge)y);
				if (first != null && first.Strong)
				{
					if (second != null && second.Strong)
					{
						return StrongComparer.Compare(x, y);
					}
					return -1;
				}
				if (second != null && second.Strong)
				{
					return 1;
				}
				return FallbackComparer.Compare(x, y);
			}
		}

		/// <summary>
		/// Zero-size placeholder used when a node has no self-loop or bend data. The per-side loops
		/// can then read its nine segments without null checks. No edge is ever added to its
		/// segments here, so it adds nothing to edge counts.
		/// </summary>
		private static NodeSides EmptySides = new NodeSides(0.0, 0.0, 0.0, 0.0);

		private LayoutGraph graph;

		/// <summary>
		/// Node to layer index. BuildGroupLayers uses it as an array index, and new side dummies
		/// copy their owner's value.
		/// </summary>
		private IMutableStore layerIndexMap;

		/// <summary>
		/// Non-null for chain nodes; the value is an edge whose constraints
		/// PropagateChainConstraints copies onto the chain's end edges.
		/// </summary>
		private IMutableStore nodeToEdgeMap;

		/// <summary>
		/// True for reversed edges; BuildGroupLayers swaps their source and target group ids.
		/// </summary>
		private IMutablePropertyStore reversedEdges;

		/// <summary>
		/// Supplied by AssignPortChains and passed on to the group builder and the bend router.
		/// </summary>
		private IMutableStore chainStore;

		private ITypedAccessor chainReader;

		private IMutablePropertyStore edgeStore;

		private ITypedAccessor edgeReader;

		private bool useDummyMarkers = true;

		private bool hasPortConstraints;

		private bool hasGroupConstraints;

		/// <summary>
		/// One LayerInfo per layer, built by PreparePortSegments. RouteLayers removes group
		/// connector layers from it as it goes.
		/// </summary>
		private ObjectLinkedList layers;

		private bool preferStraightRoutes;

		/// <summary>
		/// Vertical step between stacked channel rows and the outward Gap of side segments;
		/// forwarded to the bend and self-loop routers.
		/// </summary>
		private double layerSpacing = 20.0;

		/// <summary>
		/// Share of a slot gap left free at each end of a side; see ComputeGap.
		/// </summary>
		private double edgeMarginFactor = 0.5;

		private BendRouter bendRouter;

		private OrthogonalRouter2 selfLoopRouter;

		private GroupNodeConnectorBuilder groupBuilder;

		/// <summary>
		/// Border depths per node, allocated by CreateBorderMaps, written by SetNodeBorders and
		/// released by DisposeBorderMaps. Left and right are also registered under NodeBorderKeys
		/// so other code can read them.
		/// </summary>
		private IMutableStore leftBorderMap;

		private IMutableStore rightBorderMap;

		private IMutableStore topBorderMap;

		private IMutableStore bottomBorderMap;

		/// <summary>
		/// Maps each side dummy to the real node whose edge it carries. A non-null value is how
		/// later loops recognise and skip dummies.
		/// </summary>
		private IMutableStore sideDummyOwnerMap;

		/// <summary>
		/// When true, edges without a constraint or with AtAnySide get a concrete side chosen from
		/// their neighbours in PreparePortSegments.
		/// </summary>
		private bool reassignPortSides;

		/// <summary>
		/// Returned by GetSourceConstraint only when no constraint copies exist, that is, when the
		/// graph had neither port nor group constraint keys.
		/// </summary>
		private static readonly PortSide DefaultSourceSide = PortSide.ForSide(SideKind.South);

		private static readonly PortSide DefaultTargetSide = PortSide.ForSide(SideKind.North);

		/// <summary>
		/// Accessors that were registered under the port constraint keys before
		/// InitPortConstraintMaps replaced them; RestorePortConstraintMaps registers them again.
		/// </summary>
		private ITypedAccessor originalSourcePortConstraints;

		private ITypedAccessor originalTargetPortConstraints;

		/// <summary>
		/// Private copies registered under the same keys and rewritten during routing; null when
		/// neither constraint kind is present.
		/// </summary>
		private IMutablePropertyStore sourcePortConstraints;

		private IMutablePropertyStore targetPortConstraints;

		/// <summary>
		/// Edge to a list of Point2 bends. It exists only while RouteLayers runs, and its lists are
		/// appended to the edge paths at the end of that method.
		/// </summary>
		private IMap bendPoints;

		private IMutablePropertyStore sourceGroupIds;

		private IMutablePropertyStore targetGroupIds;

		private IMutableStore dummyTypeMap;

		/// <summary>
		/// Node to its NodeSides; chain nodes and side dummies have none.
		/// </summary>
		private IMutableStore nodeSidesMap;

		/// <summary>
		/// Port values of edge ends taken before the edge moved onto a side dummy. They are
		/// restored for strong constraints when the edge is reattached.
		/// </summary>
		private IMutablePropertyStore savedSourcePorts;

		private IMutablePropertyStore savedTargetPorts;

		private bool compactLayers = true;

		private ObjectLinkedList layerList;

		private double portSize;

		private double portMargin;

		/// <summary>
		/// Constraint copies are made before the group and bend routers are built, because both
		/// receive sourcePortConstraints and targetPortConstraints. With no constraint keys
		/// registered, those stay null.
		/// </summary>
		public OrthogonalRouter(LayoutGraph graph, IMutableStore layerIndexMap, IMutableStore nodeToEdgeMap, IMutablePropertyStore reversedEdges, ObjectLinkedList layerList)
		{
			this.graph = graph;
			this.layerList = layerList;
			this.layerIndexMap = layerIndexMap;
			this.nodeToEdgeMap = nodeToEdgeMap;
			this.reversedEdges = reversedEdges;
			// Dummy type per node; RouteLayers classifies whole layers from it through
			// DummyNodeFactory.smethod_1.
			dummyTypeMap = DummyNodeFactory.smethod_0(graph);
			hasPortConstraints = graph.imethod_4(PortConstraintKeys.SourcePortConstraintKey) != null || graph.imethod_4(PortConstraintKeys.TargetPortConstraintKey) != null;
			hasGroupConstraints = graph.imethod_4(PortConstraintKeys.SourceGroupIdKey) != null || graph.imethod_4(PortConstraintKeys.TargetGroupIdKey) != null;
			// Group routing reads port constraints too, so the copies are also made when only
			// group keys are present.
			if (hasPortConstraints || hasGroupConstraints)
			{
				InitPortConstraintMaps();
			}
			if (hasGroupConstraints)
			{
				// Group ids get private stores because BuildGroupLayers writes swapped values for
				// reversed edges.
				sourceGroupIds = graph.vmethod_39();
				targetGroupIds = graph.vmethod_39();
				groupBuilder = new GroupNodeConnectorBuilder(graph, layerIndexMap, layerList, nodeToEdgeMap, sourceGroupIds, targetGroupIds, sourcePortConstraints, targetPortConstraints);
			}
			// The bend router always exists until ReleaseResources. It starts with compactLayers,
			// which stays true until CompactLayers is set.
			bendRouter = new BendRouter(graph, dummyTypeMap, layerIndexMap, layerList, nodeToEdgeMap, reversedEdges, sourcePortConstraints, targetPortConstraints);
			bendRouter.vmethod_0(compactLayers);
			selfLoopRouter = new OrthogonalRouter2(graph, this);
		}

		public virtual bool PortSideReassignment
		{
			set
			{
				reassignPortSides = value;
			}
		}

		/// <summary>
		/// Forwards to the bend router, so it needs to be set before ReleaseResources clears that
		/// router.
		/// </summary>
		public virtual bool CompactLayers
		{
			set
			{
				compactLayers = value;
				bendRouter.vmethod_0(value);
			}
		}

		/// <summary>
		/// Stores the chain maps and passes them on. The groupBuilder check matters because the
		/// builder exists only with group constraints.
		/// </summary>
		public virtual void AssignPortChains(IMutableStore chainStore, ITypedAccessor chainReader, IMutablePropertyStore edgeStore, ITypedAccessor edgeReader)
		{
			this.chainStore = chainStore;
			this.edgeStore = edgeStore;
			this.chainReader = chainReader;
			this.edgeReader = edgeReader;
			if (groupBuilder != null)
			{
				groupBuilder.SetOutputMaps(chainStore, chainReader, edgeStore, edgeReader);
			}
			if (bendRouter != null)
			{
				bendRouter.vmethod_1(chainStore, chainReader, edgeStore, edgeReader);
			}
		}

		/// <summary>
		/// Feeds ComputeGap and ComputeOffset; 0.5 leaves half a slot gap at each end of a side.
		/// </summary>
		public virtual double EdgeMarginFactor
		{
			set
			{
				edgeMarginFactor = value;
			}
		}

		/// <summary>
		/// Also sets the bend router's spacing and the self-loop offset, keeping all three in step.
		/// </summary>
		public virtual double LayerSpacing
		{
			get
			{
				return layerSpacing;
			}
			set
			{
				layerSpacing = value;
				bendRouter.vmethod_2(value);
				selfLoopRouter.LoopOffset = value;
			}
		}

		/// <summary>
		/// In RouteLayers this chooses between giving every sloped edge its own channel row and
		/// only widening the gap between layers. When true, the extra bends on layer tops and
		/// bottoms are also not added.
		/// </summary>
		public virtual bool PreferStraightRoutes
		{
			get
			{
				return preferStraightRoutes;
			}
			set
			{
				preferStraightRoutes = value;
			}
		}

		/// <summary>
		/// With port constraints, every edge end without a strong constraint gets Point2.Origin
		/// through vmethod_83 or vmethod_84, while strong ends keep their values. Without port
		/// constraints, every edge goes through LayoutUtilities.CollapseEdgesToOrigin.
		/// </summary>
		public virtual void ApplyEdgeConstraints()
		{
			if (hasPortConstraints)
			{
				IEdgeCursor cursor = graph.vmethod_25();
				for (; cursor.IsValid; cursor.Advance())
				{
					Edge edge = cursor.Edge;
					PortSide sourceSide = GetSourceConstraint(edge);
					if (sourceSide == null || !sourceSide.Strong)
					{
						graph.vmethod_83(edge, Point2.Origin);
					}
					PortSide targetSide = GetTargetConstraint(edge);
					if (targetSide == null || !targetSide.Strong)
					{
						graph.vmethod_84(edge, Point2.Origin);
					}
				}
			}
			else
			{
				LayoutUtilities.CollapseEdgesToOrigin(graph);
			}
			selfLoopRouter.RemoveSelfLoops();
		}

		/// <summary>
		/// For each reversed edge, the end values read through vmethod_81 and vmethod_82 are
		/// exchanged, and so are the constraint copies. Each new constraint is taken from the
		/// original accessor of the opposite end. The copies are written only when both copy stores
		/// exist, and the layer count is returned unchanged.
		/// </summary>
		public virtual int ReorderLayerNodes(int layerCount, EdgeList2 reversedEdgeList)
		{
			if (hasPortConstraints)
			{
				for (ChainLink cell = reversedEdgeList.FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Edge edge = (Edge)cell.Info;
					Point2 sourcePoint = graph.vmethod_81(edge);
					graph.vmethod_83(edge, graph.vmethod_82(edge));
					graph.vmethod_84(edge, sourcePoint);
					if (sourcePortConstraints != null && targetPortConstraints != null)
					{
						sourcePortConstraints.SetObject(edge, (originalTargetPortConstraints != null) ? originalTargetPortConstraints.GetValue(edge) : null);
						targetPortConstraints.SetObject(edge, (originalSourcePortConstraints != null) ? originalSourcePortConstraints.GetValue(edge) : null);
					}
				}
			}
			bendRouter.vmethod_4();
			return layerCount;
		}

		/// <summary>
		/// Only group constraints change the layering; the returned count may grow when the group
		/// builder adds connector layers.
		/// </summary>
		public virtual int AssignLayers(int layerCount)
		{
			if (groupBuilder != null)
			{
				layerCount = BuildGroupLayers(layerCount);
			}
			return layerCount;
		}

		public virtual int RestoreChains(int layerCount)
		{
			PropagateChainConstraints();
			return layerCount;
		}

		public virtual int AdjustCoordinates(int layerCount)
		{
			layerCount = bendRouter.vmethod_7(layerCount);
			return layerCount;
		}

		/// <summary>
		/// The bend router may change the list, so the result array is sized from the list rather
		/// than the input. Self-loops are restored, distributed and then removed again in that
		/// order.
		/// </summary>
		public virtual NodeList[] LayoutArray(NodeList[] nodeLists)
		{
			ObjectLinkedList list = new ObjectLinkedList(nodeLists);
			bendRouter.vmethod_10(list);
			selfLoopRouter.RestoreSelfLoops();
			selfLoopRouter.DistributeSelfLoops();
			selfLoopRouter.RemoveSelfLoops();
			return (NodeList[])list.CopyToTypedArray(new NodeList[list.Count]);
		}

		/// <summary>
		/// Order matters here. Chain constraints are filled before the bend router and the port
		/// setup read them. The border maps must exist before PreparePortSegments writes border
		/// depths. The returned lists include the side dummies inserted next to constrained nodes.
		/// </summary>
		public virtual NodeList[] RouteOrthogonal(NodeList[] nodeLists)
		{
			ObjectLinkedList list = new ObjectLinkedList(nodeLists);
			PropagateChainConstraints();
			bendRouter.vmethod_11(list);
			if (groupBuilder != null)
			{
				groupBuilder.CollectGroupEdges(list);
			}
			CreateBorderMaps();
			PreparePortSegments(list);
			return (NodeList[])list.CopyToTypedArray(new NodeList[list.Count]);
		}

		public virtual NodeList[] PassThrough(NodeList[] nodeLists)
		{
			return nodeLists;
		}

		/// <summary>
		/// Works on the layers recorded by PreparePortSegments rather than its argument, so
		/// RouteOrthogonal must have run first. The border maps are released only after RouteLayers
		/// has read them.
		/// </summary>
		public virtual void ArrangeLayers(NodeList[] nodeLists)
		{
			RouteLayers();
			DisposeBorderMaps();
		}

		public virtual void Prepare()
		{
		}

		public virtual void CommitBends()
		{
			if (groupBuilder != null && groupBuilder.SupportsGrouping())
			{
				groupBuilder.ApplyEdgePaths();
			}
		}

		/// <summary>
		/// Each helper is released once and then nulled, so a second call skips it.
		/// RestorePortConstraintMaps runs while graph is still set, because it works through the
		/// graph.
		/// </summary>
		public virtual void ReleaseResources()
		{
			if (bendRouter != null)
			{
				bendRouter.vmethod_18();
				bendRouter = null;
			}
			if (selfLoopRouter != null)
			{
				selfLoopRouter.Release();
				selfLoopRouter = null;
			}
			if (groupBuilder != null)
			{
				groupBuilder.ReleaseResources();
				graph.vmethod_41(sourceGroupIds);
				graph.vmethod_41(targetGroupIds);
				sourceGroupIds = (targetGroupIds = null);
				groupBuilder = null;
			}
			if (sideDummyOwnerMap != null)
			{
				graph.vmethod_40(sideDummyOwnerMap);
				sideDummyOwnerMap = null;
			}
			RestorePortConstraintMaps();
			layerIndexMap = null;
			layerList = null;
			nodeSidesMap = null;
			sideDummyOwnerMap = null;
			savedSourcePorts = null;
			savedTargetPorts = null;
			layers = null;
			graph = null;
			dummyTypeMap = null;
			edgeStore = null;
			edgeReader = null;
			chainStore = null;
			chainReader = null;
		}

		/// <summary>
		/// Copies each edge's group ids into the private stores, exchanging source and target ids
		/// for reversed edges. It then buckets nodes into layerCount lists by layer index and lets
		/// the group builder add connector layers. Every node's layer index must lie in
		/// 0..layerCount - 1, or the array access throws.
		/// </summary>
		private int BuildGroupLayers(int layerCount)
		{
			ITypedAccessor sourceGroupKeys = graph.imethod_4(PortConstraintKeys.SourceGroupIdKey);
			ITypedAccessor targetGroupKeys = graph.imethod_4(PortConstraintKeys.TargetGroupIdKey);
			IEdgeCursor edgeCursor = graph.vmethod_25();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				if (reversedEdges.GetBoolValue(edge))
				{
					if (sourceGroupKeys != null)
					{
						targetGroupIds.SetObject(edge, sourceGroupKeys.GetValue(edge));
					}
					if (targetGroupKeys != null)
					{
						sourceGroupIds.SetObject(edge, targetGroupKeys.GetValue(edge));
					}
				}
				else
				{
					if (sourceGroupKeys != null)
					{
						sourceGroupIds.SetObject(edge, sourceGroupKeys.GetValue(edge));
					}
					if (targetGroupKeys != null)
					{
						targetGroupIds.SetObject(edge, targetGroupKeys.GetValue(edge));
					}
				}
				edgeCursor.Advance();
			}
			// Each slot gets its own empty list before nodes are added.
			NodeList[] array = new NodeList[layerCount];
			for (int num = array.Length - 1; num >= 0; num--)
			{
				array[num] = new NodeList();
			}
			INodeCursor nodeCursor = graph.vmethod_24();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				array[layerIndexMap.GetIntValue(node)].Add(node);
				nodeCursor.Advance();
			}
			if (groupBuilder != null)
			{
				ObjectLinkedList list = new ObjectLinkedList(array);
				groupBuilder.CreateGroupLayers(list);
				return list.Count;
			}
			return array.Length;
		}

		/// <summary>
		/// Swaps the graph's port constraint registrations for private copies. It remembers what
		/// was registered, registers new stores under the same keys and copies every edge's values
		/// into them. Code that reads through those keys afterwards sees the copies, so swaps and
		/// chain propagation write into the copies.
		/// </summary>
		private void InitPortConstraintMaps()
		{
			// A second call reuses the copies that already exist.
			if (sourcePortConstraints == null)
			{
				sourcePortConstraints = graph.vmethod_39();
			}
			if (targetPortConstraints == null)
			{
				targetPortConstraints = graph.vmethod_39();
			}
			originalSourcePortConstraints = graph.imethod_4(PortConstraintKeys.SourcePortConstraintKey);
			originalTargetPortConstraints = graph.imethod_4(PortConstraintKeys.TargetPortConstraintKey);
			graph.vmethod_42(PortConstraintKeys.SourcePortConstraintKey, sourcePortConstraints);
			graph.vmethod_42(PortConstraintKeys.TargetPortConstraintKey, targetPortConstraints);
			if (originalSourcePortConstraints != null || originalTargetPortConstraints != null)
			{
				IEdgeCursor cursor = graph.vmethod_25();
				while (cursor.IsValid)
				{
					Edge edge = cursor.Edge;
					if (originalSourcePortConstraints != null)
					{
						sourcePortConstraints.SetObject(edge, originalSourcePortConstraints.GetValue(edge));
					}
					if (originalTargetPortConstraints != null)
					{
						targetPortConstraints.SetObject(edge, originalTargetPortConstraints.GetValue(edge));
					}
					cursor.Advance();
				}
			}
		}

		/// <summary>
		/// Exposes the copies, possibly null, to the collaborating routers.
		/// </summary>
		internal virtual IMutablePropertyStore GetSourceEdgeOffsets()
		{
			return sourcePortConstraints;
		}

		internal virtual IMutablePropertyStore GetTargetEdgeOffsets()
		{
			return targetPortConstraints;
		}

		/// <summary>
		/// Undoes InitPortConstraintMaps. Each key is cleared first, the original accessor is
		/// registered again if one existed, and finally the copies are released. With nothing set
		/// up, it only clears the keys.
		/// </summary>
		private void RestorePortConstraintMaps()
		{
			graph.vmethod_43(PortConstraintKeys.SourcePortConstraintKey);
			if (originalSourcePortConstraints != null)
			{
				graph.vmethod_42(PortConstraintKeys.SourcePortConstraintKey, originalSourcePortConstraints);
				originalSourcePortConstraints = null;
			}
			graph.vmethod_43(PortConstraintKeys.TargetPortConstraintKey);
			if (originalTargetPortConstraints != null)
			{
				graph.vmethod_42(PortConstraintKeys.TargetPortConstraintKey, originalTargetPortConstraints);
				originalTargetPortConstraints = null;
			}
			if (sourcePortConstraints != null)
			{
				graph.vmethod_41(sourcePortConstraints);
				sourcePortConstraints = null;
			}
			if (targetPortConstraints != null)
			{
				graph.vmethod_41(targetPortConstraints);
				targetPortConstraints = null;
			}
		}

		/// <summary>
		/// Fills missing constraints on edges that join a chain node to a real node. If only the
		/// source is a chain node, the edge takes the target constraint of the edge recorded for
		/// that chain node; the mirror case takes the source constraint. Existing values are kept,
		/// and edges between two chain nodes or two real nodes are left alone. Example: chain node
		/// c records edge e with target constraint North, so edge c to v with no target constraint
		/// gets North.
		/// </summary>
		private void PropagateChainConstraints()
		{
			if (!hasPortConstraints)
			{
				return;
			}
			IEdgeCursor cursor = graph.vmethod_25();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				// A non-null nodeToEdgeMap entry marks a chain node.
				bool flag = nodeToEdgeMap.GetValue(edge.Source) != null;
				bool flag2 = nodeToEdgeMap.GetValue(edge.Target) != null;
				if (flag && !flag2)
				{
					Edge chainEdge = (Edge)nodeToEdgeMap.GetValue(edge.Source);
					if (targetPortConstraints.GetValue(edge) == null)
					{
						targetPortConstraints.SetObject(edge, targetPortConstraints.GetValue(chainEdge));
					}
				}
				else if (!flag && flag2)
				{
					Edge chainEdge2 = (Edge)nodeToEdgeMap.GetValue(edge.Target);
					if (sourcePortConstraints.GetValue(edge) == null)
					{
						sourcePortConstraints.SetObject(edge, sourcePortConstraints.GetValue(chainEdge2));
					}
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// For every real node this orders the edges, puts each edge into a side segment and
		/// spreads slots along each side. It then computes border depths and moves the edges on
		/// side segments onto new dummies beside the node in the same layer. Chain nodes get no
		/// NodeSides, and side dummies are skipped. nodeSidesMap and the saved port stores are
		/// released at the end of RouteLayers, sideDummyOwnerMap in ReleaseResources, and
		/// positionMap at the end of this method.
		/// </summary>
		private void PreparePortSegments(ObjectLinkedList layerLists)
		{
			sideDummyOwnerMap = graph.vmethod_38();
			nodeSidesMap = graph.vmethod_38();
			savedSourcePorts = graph.vmethod_39();
			savedTargetPorts = graph.vmethod_39();
			EdgeList2 leftDummyEdges = new EdgeList2();
			EdgeList2 rightDummyEdges = new EdgeList2();
			layers = new ObjectLinkedList();
			// Holds each node's index within its layer as a double, so side dummies can later take
			// fractional positions between neighbours.
			IMutableStore positionMap = graph.vmethod_38();
			for (ChainLink layerCell = layerLists.FirstCell; layerCell != null; layerCell = layerCell.GetPrevious())
			{
				NodeList nodes = (NodeList)layerCell.Info;
				int num = 0;
				for (ChainLink nodeCell = nodes.FirstCell; nodeCell != null; nodeCell = nodeCell.GetPrevious())
				{
					positionMap.SetDouble(nodeCell.Info, num++);
				}
			}
			// Both edge orders wrap a positionMap-based EdgeComparer: edges with strong
			// constraints come first and are ordered by a second EdgeComparer. inComparer and
			// outComparer are kept for the reinsertion below.
			IComparer outComparer = new EdgeComparer(positionMap, 0);
			IComparer inComparer = new EdgeComparer(positionMap, 1);
			IComparer outEdgeOrder = new SourceStrongComparer(this, outComparer, new EdgeComparer(positionMap, 3));
			IComparer inEdgeOrder = new TargetStrongComparer(this, inComparer, new EdgeComparer(positionMap, 4));
			for (ChainLink layerCell = layerLists.FirstCell; layerCell != null; layerCell = layerCell.GetPrevious())
			{
				NodeList nodes = (NodeList)layerCell.Info;
				LayerInfo layerInfo = new LayerInfo(nodes);
				layers.Add(layerInfo);
				for (ChainLink nodeCell = nodes.FirstCell; nodeCell != null; nodeCell = nodeCell.GetPrevious())
				{
					Vertex node = (Vertex)nodeCell.Info;
					// Side dummies inserted into this list earlier in the walk already have an
					// owner and are skipped.
					if (sideDummyOwnerMap.GetValue(node) != null)
					{
						continue;
					}
					IRectangle bounds = graph.imethod_5(node);
					layerInfo.Height = System.Math.Max(layerInfo.Height, bounds.Height);
					// Chain nodes count toward the layer height but get no port segments.
					if (nodeToEdgeMap.GetValue(node) != null)
					{
						continue;
					}
					NodeSides sides = new NodeSides(bounds);
					nodeSidesMap.SetObject(node, sides);
					// Sorting puts strong edges first; the blocks below then move trailing weak
					// edges in among them.
					node.SortOutEdges(outEdgeOrder);
					node.SortInEdges(inEdgeOrder);
					// Runs only when the first in-edge is strong and the last is weak. last is
					// walked back to the first weak edge after the final strong one. Each weak
					// edge from there on is then reinserted at the point that gives it the fewest
					// out-of-order pairs under inComparer.
					if (node.InDegree > 1)
					{
						Edge last = node.LastInEdge;
						PortSide lastSide = GetTargetConstraint(last);
						Edge first = node.FirstInEdge;
						PortSide firstSide = GetTargetConstraint(first);
						if ((lastSide == null || !lastSide.Strong) && firstSide != null && firstSide.Strong)
						{
							for (Edge previous = last.PrevInEdge; previous != null; previous = previous.PrevInEdge)
							{
								if ((lastSide = GetTargetConstraint(previous)) != null && lastSide.Strong)
								{
									break;
								}
								last = previous;
							}
							while (last != null)
							{
								// balance counts, over the prefix before a candidate point, the
								// edges that sort after moved minus those that sort before it; the
								// lowest value gives the fewest inversions. Example: in-edges S1,
								// S2, W with S1 < W < S2. After S1 the balance is -1, so
								// insertBefore becomes S2 and the order becomes S1, W, S2.
								int balance = 0;
								Edge insertBefore = first;
								int minBalance = 0;
								for (Edge other = first; other != last; other = other.NextInEdge)
								{
									int num5 = inComparer.Compare(other, last);
									if (num5 < 0)
									{
										balance--;
										if (balance < minBalance)
										{
											minBalance = balance;
											insertBefore = other.NextInEdge;
										}
									}
									else if (num5 > 0)
									{
										balance++;
									}
								}
								Edge moved = last;
								// Advance before moving, because moving changes the neighbours of
								// moved.
								last = last.NextInEdge;
								if (insertBefore != moved)
								{
									// Only the edge's place among node's in-edges changes; the
									// source side is handed its current neighbour,
									// moved.PrevOutEdge.
									graph.vmethod_10(moved, moved.Source, moved.PrevOutEdge, Toggle.const_1, node, insertBefore, Toggle.const_0);
								}
							}
						}
					}
					// Same reinsertion for out-edges, using source constraints and outComparer.
					if (node.OutDegree > 1)
					{
						Edge last = node.LastOutEdge;
						PortSide lastSide = GetSourceConstraint(last);
						Edge first = node.FirstOutEdge;
						PortSide firstSide = GetSourceConstraint(first);
						if ((lastSide == null || !lastSide.Strong) && firstSide != null && firstSide.Strong)
						{
							for (Edge previous = last.PrevOutEdge; previous != null; previous = previous.PrevOutEdge)
							{
								if ((lastSide = GetSourceConstraint(previous)) != null && lastSide.Strong)
								{
									break;
								}
								last = previous;
							}
							while (last != null)
							{
								int balance = 0;
								Edge insertAfter = first;
								int minBalance = 0;
								for (Edge other = first; other != last; other = other.NextOutEdge)
								{
									int num5 = outComparer.Compare(other, last);
									if (num5 < 0)
									{
										balance--;
										if (balance < minBalance)
										{
											minBalance = balance;
											insertAfter = other.NextOutEdge;
										}
									}
									else if (num5 > 0)
									{
										balance++;
									}
								}
								Edge moved = last;
								last = last.NextOutEdge;
								if (insertAfter != moved)
								{
									graph.vmethod_10(moved, node, insertAfter, Toggle.const_0, moved.Target, moved.PrevInEdge, Toggle.const_1);
								}
							}
						}
					}
					leftDummyEdges.Clear();
					rightDummyEdges.Clear();
					double nodePosition = positionMap.GetDoubleValue(node);
					PortSide previousSide = null;
					// Out-edges with no constraint, AtAnySide or South go to the bottom middle
					// segment. East, West and North constraints go to side segments and also queue
					// the edge for a dummy, on the right for East and on the left for West and
					// North.
					for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						PortSide constraint = GetSourceConstraint(edge);
						if (reassignPortSides)
						{
							// Picks a side for an unconstrained edge from its neighbours.
							// ToSideIndex results are rotated by +3 so that, as the switch below
							// shows, 0..3 mean East, South, West and North, with South (1)
							// preferred. The previous edge defaults to index 2, which rotates to
							// South. The next side is the first non-null constraint further along
							// and defaults to index 1, which rotates to East.
							if (constraint == null || constraint.AtAnySide)
							{
								int previousIndex = (((previousSide == null) ? 2 : ToSideIndex((sbyte)previousSide.Side, 2)) + 3) % 4;
								PortSide nextSide = null;
								for (Edge following = edge.NextOutEdge; following != null; following = following.NextOutEdge)
								{
									if (nextSide != null)
									{
										break;
									}
									nextSide = GetSourceConstraint(following);
								}
								int nextIndex = (((nextSide != null) ? ToSideIndex((sbyte)nextSide.Side, 1) : 1) + 3) % 4;
								int preferred = 1;
								int chosen;
								// South is kept when the previous side is at or past South and the
								// next is East or South. If both are past South the smaller index
								// wins, otherwise the larger. Example: previous West (2) and next
								// North (3) give West; previous East (0) and next East (0) give
								// East.
								if (previousIndex >= 1 && nextIndex <= preferred)
								{
									chosen = preferred;
								}
								else if (previousIndex > preferred && nextIndex > preferred)
								{
									chosen = System.Math.Min(previousIndex, nextIndex);
								}
								else
								{
									chosen = System.Math.Max(previousIndex, nextIndex);
								}
								switch (chosen)
								{
								case 0:
									constraint = PortSide.ForSide(SideKind.East);
									break;
								case 1:
									constraint = PortSide.ForSide(SideKind.South);
									break;
								case 3:
									constraint = PortSide.ForSide(SideKind.North);
									break;
								default:
									constraint = PortSide.ForSide(SideKind.West);
									break;
								}
							}
						}
						// The reassigned side, not the original, becomes the previous side for the
						// next edge.
						previousSide = constraint;
						if (constraint == null || constraint.AtAnySide || constraint.AtSouth)
						{
							// The bottom middle segment hands out slots moving toward smaller x
							// from the bottom-right corner; edges are added at the front here,
							// while the top middle segment below appends.
							sides.GetMiddleSegment(2).Edges.AddFirst(edge);
							continue;
						}
						if (constraint.AtEast)
						{
							sides.GetRightSegment(1).Edges.Add(edge);
							rightDummyEdges.AddFirst(edge);
						}
						else if (constraint.AtWest)
						{
							sides.GetLeftSegment(3).Edges.AddFirst(edge);
							leftDummyEdges.Add(edge);
						}
						else if (constraint.AtNorth)
						{
							sides.GetLeftSegment(0).Edges.AddFirst(edge);
							leftDummyEdges.Add(edge);
						}
					}
					previousSide = null;
					// In-edges mirror this. No constraint, AtAnySide or North go to the top middle
					// segment. East uses the left segment of side 1 and queues a right dummy. West
					// and South use the right segments of sides 3 and 2 and queue left dummies.
					for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						PortSide constraint = GetTargetConstraint(edge);
						if (reassignPortSides)
						{
							// Same neighbour rule rotated by +2, so 0..3 mean South, West, North
							// and East, with North (2) preferred. The defaults rotate to South for
							// the previous side and East for the next one.
							if (constraint == null || constraint.AtAnySide)
							{
								int previousIndex = (((previousSide == null) ? 2 : ToSideIndex((sbyte)previousSide.Side, 2)) + 2) % 4;
								PortSide nextSide = null;
								for (Edge following = edge.NextInEdge; following != null; following = following.NextInEdge)
								{
									if (nextSide != null)
									{
										break;
									}
									nextSide = GetTargetConstraint(following);
								}
								int nextIndex = (((nextSide != null) ? ToSideIndex((sbyte)nextSide.Side, 1) : 1) + 2) % 4;
								int preferred = 2;
								int chosen;
								// North is kept when the previous side is at or before it and the
								// next at or after it. With no neighbours, South (0) and East (3)
								// bracket North, so North is chosen.
								if (previousIndex <= preferred && nextIndex >= preferred)
								{
									chosen = preferred;
								}
								else if (previousIndex > preferred && nextIndex > preferred)
								{
									chosen = System.Math.Min(previousIndex, nextIndex);
								}
								else
								{
									chosen = System.Math.Max(previousIndex, nextIndex);
								}
								switch (chosen)
								{
								case 0:
									constraint = PortSide.ForSide(SideKind.South);
									break;
								case 1:
									constraint = PortSide.ForSide(SideKind.West);
									break;
								case 3:
									constraint = PortSide.ForSide(SideKind.East);
									break;
								default:
									constraint = PortSide.ForSide(SideKind.North);
									break;
								}
							}
						}
						previousSide = constraint;
						if (constraint == null || constraint.AtNorth || constraint.AtAnySide)
						{
							sides.GetMiddleSegment(0).Edges.Add(edge);
							continue;
						}
						if (constraint.AtEast)
						{
							sides.GetLeftSegment(1).Edges.Add(edge);
							rightDummyEdges.AddFirst(edge);
						}
						else if (constraint.AtWest)
						{
							sides.GetRightSegment(3).Edges.AddFirst(edge);
							leftDummyEdges.Add(edge);
						}
						else if (constraint.AtSouth)
						{
							sides.GetRightSegment(2).Edges.AddFirst(edge);
							leftDummyEdges.Add(edge);
						}
					}
					// Start from the shared empty records so the per-side loop can read all nine
					// segments unconditionally.
					NodeSides bendSides = EmptySides;
					NodeSides loopSides = EmptySides;
					bool hasLoops;
					// Self-loop and bend data are NodeSides as well, so the code below treats all
					// three records alike.
					if (selfLoopRouter.HasNodeData(node))
					{
						loopSides = selfLoopRouter.GetNodeData(node);
						hasLoops = true;
					}
					else
					{
						hasLoops = false;
					}
					bool hasBends;
					if (bendRouter.vmethod_14(node))
					{
						bendSides = bendRouter.vmethod_15(node);
						bendRouter.vmethod_12(node, (BendRouter.BendData)bendSides);
						hasBends = true;
					}
					else
					{
						hasBends = false;
					}
					double spacing = LayerSpacing;
					double baseExtent = 0.0;
					// Sides are handled from 3 down to 0. On each side, every edge of the three
					// records shares one even spacing. Example: a 100-wide top side with three
					// edges and factor 0.5 gets gap 100 / (2 + 1) = 33.3 and offset (100 - 66.7) /
					// 2 = 16.7, so slots fall at 16.7, 50 and 83.3.
					for (int i = 3; i >= 0; i--)
					{
						PortSegment loopLeft = loopSides.GetLeftSegment(i);
						PortSegment loopMiddle = loopSides.GetMiddleSegment(i);
						PortSegment bendLeft = bendSides.GetLeftSegment(i);
						PortSegment left = sides.GetLeftSegment(i);
						PortSegment middle = sides.GetMiddleSegment(i);
						PortSegment bendMiddle = bendSides.GetMiddleSegment(i);
						PortSegment bendRight = bendSides.GetRightSegment(i);
						PortSegment right = sides.GetRightSegment(i);
						PortSegment loopRight = loopSides.GetRightSegment(i);
						// The count spans all nine segments on the side, so loop and bend ports
						// are spaced together with the node's own.
						int edgeCount = loopLeft.Edges.Count + loopMiddle.Edges.Count + left.Edges.Count + bendLeft.Edges.Count + middle.Edges.Count + bendMiddle.Edges.Count + bendRight.Edges.Count + right.Edges.Count + loopRight.Edges.Count;
						double sideLength = sides.GetSideLength(i);
						double gap = ComputeGap(sideLength, edgeCount);
						double offset = ComputeOffset(sideLength, edgeCount, gap);
						left.Spacing = (middle.Spacing = (right.Spacing = gap));
						if (hasLoops)
						{
							loopLeft.Spacing = (loopMiddle.Spacing = (loopRight.Spacing = gap));
						}
						if (hasBends)
						{
							bendLeft.Spacing = (bendMiddle.Spacing = (bendRight.Spacing = gap));
						}
						// On vertical sides (1 and 3) the first outward step is portSize minus the
						// layer spacing, not below zero; horizontal sides start a full portSize
						// out. Middle segments get no outward step.
						if ((i & 1) == 1)
						{
							left.SetGaps(System.Math.Max(portSize - spacing, 0.0), spacing);
							middle.SetGaps(0.0, 0.0);
							right.SetGaps(System.Math.Max(portSize - spacing, 0.0), spacing);
						}
						else
						{
							left.SetGaps(portSize, spacing);
							middle.SetGaps(0.0, 0.0);
							right.SetGaps(portSize, spacing);
						}
						loopLeft.SetGaps(portSize, spacing);
						loopMiddle.SetGaps(portSize, 0.0);
						loopRight.SetGaps(portSize, spacing);
						bendLeft.SetGaps(portSize, spacing);
						if ((i & 1) == 1)
						{
							bendMiddle.SetGaps(System.Math.Max(portSize - spacing, 0.0), 0.0);
						}
						else
						{
							bendMiddle.SetGaps(portSize, 0.0);
						}
						bendRight.SetGaps(portSize, spacing);
						// Slots are packed from the start corner in this order: loop left; left
						// and bend left, with bend first on vertical sides; then loop middle,
						// middle and bend middle. Each segment starts where the previous one
						// ended.
						double position = offset;
						if (hasLoops)
						{
							loopLeft.LayoutEdges(position, baseExtent);
							position = loopLeft.GetEndPosition();
						}
						if ((i & 1) == 1)
						{
							if (hasBends)
							{
								bendLeft.LayoutEdges(position, baseExtent);
								position = bendLeft.GetEndPosition();
							}
							left.SetGaps(System.Math.Max(portSize - spacing, 0.0), 0.0);
							left.LayoutEdges(position, baseExtent);
							position = left.GetEndPosition();
						}
						else
						{
							left.LayoutEdges(position, baseExtent);
							position = left.GetEndPosition();
							if (hasBends)
							{
								bendLeft.LayoutEdges(position, baseExtent);
								position = bendLeft.GetEndPosition();
							}
						}
						if (hasLoops)
						{
							loopMiddle.LayoutEdges(position, baseExtent);
							position = loopMiddle.GetEndPosition();
						}
						middle.LayoutEdges(position, baseExtent);
						position = middle.GetEndPosition();
						if (hasBends)
						{
							bendMiddle.LayoutEdges(position, baseExtent);
						}
						// Right segments count from the far corner, so their run restarts at the
						// same offset from that end and fills the side back toward the middle.
						position = offset;
						if (hasLoops)
						{
							loopRight.LayoutEdges(position, baseExtent);
							position = loopRight.GetEndPosition();
						}
						if ((i & 1) == 1)
						{
							if (hasBends)
							{
								bendRight.LayoutEdges(position, baseExtent);
								position = bendRight.GetEndPosition();
							}
							right.SetGaps(System.Math.Max(portSize - spacing, 0.0), 0.0);
							right.LayoutEdges(position, baseExtent);
							position = right.GetEndPosition();
						}
						else
						{
							right.LayoutEdges(position, baseExtent);
							position = right.GetEndPosition();
							if (hasBends)
							{
								bendRight.LayoutEdges(position, baseExtent);
								position = bendRight.GetEndPosition();
							}
						}
						// Bend segments get their ports at once; DistributeMiddlePorts then fits
						// the weak middle ports around the strong ones.
						if (hasBends)
						{
							PlaceSegmentPorts(bendLeft, node);
							PlaceSegmentPorts(bendMiddle, node);
							PlaceSegmentPorts(bendRight, node);
						}
						DistributeMiddlePorts(middle, node);
					}
					// array[j] becomes the outward extent of side j's middle segments; it stays 0
					// for all sides when the node has neither loops nor bends.
					double[] array = new double[4];
					if (hasLoops || hasBends)
					{
						if (hasLoops)
						{
							// Loops are routed first, so their extents are known before the node's
							// own segments are placed outside them.
							selfLoopRouter.RouteNodeLoops(node);
						}
						for (int j = 3; j >= 0; j--)
						{
							PortSegment loopLeft = loopSides.GetLeftSegment(j);
							PortSegment left = sides.GetLeftSegment(j);
							PortSegment bendLeft = bendSides.GetLeftSegment(j);
							PortSegment middle = sides.GetMiddleSegment(j);
							PortSegment loopMiddle = loopSides.GetMiddleSegment(j);
							PortSegment bendMiddle = bendSides.GetMiddleSegment(j);
							PortSegment bendRight = bendSides.GetRightSegment(j);
							PortSegment right = sides.GetRightSegment(j);
							PortSegment loopRight = loopSides.GetRightSegment(j);
							// On vertical sides the extents nest outward: loop segments innermost,
							// then bend segments, then the node's own. Each starts at the room the
							// inner one needs.
							if ((j & 1) == 1)
							{
								if (hasBends)
								{
									bendLeft.SetEdgeExtent(loopLeft.Extent);
									bendRight.SetEdgeExtent(loopRight.Extent);
									left.SetEdgeExtent(bendLeft.GetRequiredLength());
									right.SetEdgeExtent(bendRight.GetRequiredLength());
								}
								else
								{
									left.SetEdgeExtent(loopLeft.Extent);
									right.SetEdgeExtent(loopRight.Extent);
								}
								array[j] = System.Math.Max(left.GetRequiredLength(), right.GetRequiredLength());
							}
							else
							{
								// On horizontal sides the node's own segments sit inside the bend
								// segments instead.
								left.SetEdgeExtent(loopLeft.Extent);
								right.SetEdgeExtent(loopRight.Extent);
								if (hasBends)
								{
									bendLeft.SetEdgeExtent(left.GetRequiredLength());
									bendRight.SetEdgeExtent(right.GetRequiredLength());
									BendRouter.BendData bendData = (BendRouter.BendData)bendSides;
									// The top side reads the first two BendData.int_1 counts and
									// the bottom side the last two. With any bend edge present,
									// the result is at least portSize minus the layer spacing.
									if (j == 0)
									{
										array[j] = System.Math.Max(bendLeft.GetRequiredExtentFor(bendData.int_1[0]), bendRight.GetRequiredExtentFor(bendData.int_1[1]));
										if (bendLeft.Edges.Count > 0 || bendRight.Edges.Count > 0)
										{
											array[j] = System.Math.Max(portSize - LayerSpacing, array[j]);
										}
									}
									else
									{
										array[j] = System.Math.Max(bendLeft.GetRequiredExtentFor(bendData.int_1[2]), bendRight.GetRequiredExtentFor(bendData.int_1[3]));
										if (bendLeft.Edges.Count > 0 || bendRight.Edges.Count > 0)
										{
											array[j] = System.Math.Max(portSize - LayerSpacing, array[j]);
										}
									}
								}
								else
								{
									array[j] = System.Math.Max(left.GetRequiredLength(), right.GetRequiredLength());
									if (hasLoops)
									{
										array[j] = System.Math.Max(array[j], loopMiddle.Extent);
									}
								}
							}
							// Middle self-loops need their own required length plus one layer
							// spacing.
							if (loopMiddle.Edges.Count > 0)
							{
								array[j] = System.Math.Max(array[j], loopMiddle.GetRequiredLength() + LayerSpacing);
							}
							middle.SetEdgeExtent(array[j]);
							if (hasBends)
							{
								bendMiddle.SetEdgeExtent(array[j]);
							}
						}
					}
					double top;
					double bottom;
					// With bends, top and bottom depths come from array, and left and right depths
					// add BendData.int_0 counts times the layer spacing. Otherwise each depth is
					// the largest required extent of that side. Example without bends: two North
					// out-edges on the top-left segment with BaseExtent 0, Gap 20 and MinSize 10
					// need max(40, 30) = 40 beyond the top.
					if (hasBends)
					{
						BendRouter.BendData bendData = (BendRouter.BendData)bendSides;
						double leftExtra = (double)bendData.int_0[1] * LayerSpacing;
						double rightExtra = (double)bendData.int_0[0] * LayerSpacing;
						top = array[0];
						bottom = array[2];
						SetNodeBorders(node, top, bottom, bendSides.GetMaxRequired(3) + leftExtra, bendSides.GetMaxRequired(1) + rightExtra);
					}
					else
					{
						top = sides.GetMaxStart(0);
						bottom = sides.GetMaxStart(2);
						SetNodeBorders(node, top, bottom, sides.GetMaxRequired(3), sides.GetMaxRequired(1));
					}
					layerInfo.Height = System.Math.Max(layerInfo.Height, bounds.Height);
					object layerValue = layerIndexMap.GetValue(node);
					// Left dummies get positions from nodePosition - 0.4 in steps of 0.1 / count,
					// so they sort between this node and its left neighbour. With nodePosition 3
					// and two edges, they get 2.6 and 2.65.
					if (!leftDummyEdges.Empty)
					{
						double step = 0.1 / (double)leftDummyEdges.Count;
						double dummyPosition = nodePosition - 0.4;
						for (ChainLink edgeCell = leftDummyEdges.FirstCell; edgeCell != null; edgeCell = edgeCell.GetPrevious())
						{
							Edge edge = (Edge)edgeCell.Info;
							// Each dummy joins the owner's layer and takes over the edge's end at
							// the owner. The old end value is saved and the end reset to the
							// origin, so the reroute helpers can restore it for strong
							// constraints.
							Vertex dummy = graph.vmethod_2();
							dummyTypeMap.SetObject(dummy, DummyNodeFactory.object_2);
							graph.vmethod_67(dummy, 1.0, 0.5);
							layerIndexMap.SetObject(dummy, layerValue);
							if (edge.Source == node)
							{
								sideDummyOwnerMap.SetObject(dummy, edge.Source);
								savedSourcePorts.SetObject(edge, graph.vmethod_81(edge));
								graph.vmethod_83(edge, Point2.Origin);
								graph.vmethod_11(edge, dummy, edge.Target);
							}
							else
							{
								sideDummyOwnerMap.SetObject(dummy, edge.Target);
								savedTargetPorts.SetObject(edge, graph.vmethod_82(edge));
								graph.vmethod_84(edge, Point2.Origin);
								graph.vmethod_11(edge, edge.Source, dummy);
							}
							positionMap.SetDouble(dummy, dummyPosition);
							nodes.InsertAfter(dummy, nodeCell);
							dummyPosition += step;
						}
					}
					// Right dummies are placed from nodePosition + 0.1 in steps of 0.1 / count,
					// walking the list from its last cell.
					if (!rightDummyEdges.Empty)
					{
						double step = 0.1 / (double)rightDummyEdges.Count;
						double dummyPosition = nodePosition + 0.1;
						for (ChainLink edgeCell = rightDummyEdges.LastCell; edgeCell != null; edgeCell = edgeCell.GetNext())
						{
							Edge edge = (Edge)edgeCell.Info;
							Vertex dummy = graph.vmethod_2();
							dummyTypeMap.SetObject(dummy, DummyNodeFactory.object_2);
							graph.vmethod_67(dummy, 1.0, 0.5);
							layerIndexMap.SetObject(dummy, layerValue);
							if (edge.Source == node)
							{
								sideDummyOwnerMap.SetObject(dummy, edge.Source);
								savedSourcePorts.SetObject(edge, graph.vmethod_81(edge));
								graph.vmethod_83(edge, Point2.Origin);
								graph.vmethod_11(edge, dummy, edge.Target);
							}
							else
							{
								sideDummyOwnerMap.SetObject(dummy, edge.Target);
								savedTargetPorts.SetObject(edge, graph.vmethod_82(edge));
								graph.vmethod_84(edge, Point2.Origin);
								graph.vmethod_11(edge, edge.Source, dummy);
							}
							positionMap.SetDouble(dummy, dummyPosition);
							// nodeCell moves to the inserted cell, so the next dummy goes in
							// before it and the outer walk resumes from there.
							nodeCell = nodes.InsertBefore(dummy, nodeCell);
							dummyPosition += step;
						}
					}
				}
			}
			// positionMap is needed only during this pass.
			graph.vmethod_40(positionMap);
		}

		/// <summary>
		/// Each map is written only if it is allocated, which is the case between CreateBorderMaps
		/// and DisposeBorderMaps.
		/// </summary>
		private void SetNodeBorders(Vertex node, double top, double bottom, double left, double right)
		{
			if (topBorderMap != null)
			{
				topBorderMap.SetDouble(node, top);
			}
			if (bottomBorderMap != null)
			{
				bottomBorderMap.SetDouble(node, bottom);
			}
			if (leftBorderMap != null)
			{
				leftBorderMap.SetDouble(node, left);
			}
			if (leftBorderMap != null)
			{
				leftBorderMap.SetDouble(node, left);
			}
			if (rightBorderMap != null)
			{
				rightBorderMap.SetDouble(node, right);
			}
		}

		/// <summary>
		/// Only left and right depths are registered under graph keys; top and bottom stay private
		/// to RouteLayers.
		/// </summary>
		private void CreateBorderMaps()
		{
			leftBorderMap = graph.vmethod_38();
			rightBorderMap = graph.vmethod_38();
			graph.vmethod_42(NodeBorderKeys.NodeBorderLeftKey, leftBorderMap);
			graph.vmethod_42(NodeBorderKeys.NodeBorderRightKey, rightBorderMap);
			topBorderMap = graph.vmethod_38();
			bottomBorderMap = graph.vmethod_38();
		}

		/// <summary>
		/// Keys are unregistered before the maps they point to are released.
		/// </summary>
		private void DisposeBorderMaps()
		{
			if (leftBorderMap != null)
			{
				graph.vmethod_43(NodeBorderKeys.NodeBorderLeftKey);
				graph.vmethod_40(leftBorderMap);
				leftBorderMap = null;
			}
			if (rightBorderMap != null)
			{
				graph.vmethod_43(NodeBorderKeys.NodeBorderRightKey);
				graph.vmethod_40(rightBorderMap);
				rightBorderMap = null;
			}
			if (topBorderMap != null)
			{
				graph.vmethod_40(topBorderMap);
				topBorderMap = null;
			}
			if (bottomBorderMap != null)
			{
				graph.vmethod_40(bottomBorderMap);
				bottomBorderMap = null;
			}
		}

		/// <summary>
		/// Splits a side so that count slots leave edgeMarginFactor gaps at each end: length /
		/// (count - 1 + 2 * factor). With length 120, count 4 and factor 0.5 the gap is 120 / 4 =
		/// 30. Zero or one slot needs no gap.
		/// </summary>
		public virtual double ComputeGap(double length, int count)
		{
			if (count <= 1)
			{
				return 0.0;
			}
			return length / ((double)(count - 1) + 2.0 * edgeMarginFactor);
		}

		/// <summary>
		/// Position of the first slot, centring the run. For the case above it is (120 - 90) / 2 =
		/// 15, giving slots at 15, 45, 75 and 105; a single slot sits at half the length.
		/// </summary>
		public virtual double ComputeOffset(double length, int count, double gap)
		{
			if (count <= 1)
			{
				return length * 0.5;
			}
			return (length - gap * (double)(count - 1)) * 0.5;
		}

		/// <summary>
		/// Walks the layers in order and moves each one down by the accumulated shift. It sets the
		/// distance to the next routed layer from border depths, port space and, when needed,
		/// channel rows for sloped edges. Group connector layers right after a layer are consumed
		/// here: their nodes are placed on the channel and their cells are removed from layers.
		/// Afterwards it adds layer-top and layer-bottom bends and the side reroutes, and appends
		/// all collected bends to the edge paths.
		/// </summary>
		private void RouteLayers()
		{
			bendPoints = new HashMap();
			bendRouter.vmethod_16(layers);
			double shift = 0.0;
			// Every segment added below spans y from -2000 to 2000 and differs only in x. Each
			// run's y is channelStart plus its sub-channel index times the layer spacing.
			ChannelAssigner channels = new ChannelAssigner(-1000.0, 1000.0);
			int layerIndex = 0;
			double nextTopGap = 0.0;
			double spacing = LayerSpacing;
			ChainLink cell = layers.FirstCell;
			while (cell != null)
			{
				LayerInfo layer = (LayerInfo)cell.Info;
				NodeList nodes = layer.Nodes;
				double minTop = double.MaxValue;
				double maxBottom = double.MinValue;
				double maxNodeBottom = double.MinValue;
				for (ChainLink nodeCell = nodes.FirstCell; nodeCell != null; nodeCell = nodeCell.GetPrevious())
				{
					Vertex node = (Vertex)nodeCell.Info;
					IRectangle bounds = graph.imethod_5(node);
					// maxNodeBottom is taken before the shift is applied; minTop and maxBottom use
					// the shifted position plus each node's border depth.
					maxNodeBottom = System.Math.Max(maxNodeBottom, bounds.Y + bounds.Height);
					bounds.SetLocation(bounds.X, bounds.Y + shift);
					minTop = System.Math.Min(minTop, bounds.Y - topBorderMap.GetDoubleValue(node));
					maxBottom = System.Math.Max(maxBottom, bounds.Y + bounds.Height + bottomBorderMap.GetDoubleValue(node));
				}
				object layerType = DummyNodeFactory.smethod_1(nodes, dummyTypeMap);
				// bottomGap is how far the deepest bottom border reaches below the lowest node
				// bottom, plus the layer margin. Example: nodes ending at 100 with a bottom border
				// of 40 give maxBottom 140 and bottomGap 40.
				double bottomGap = maxBottom - (maxNodeBottom + shift) + layer.BottomMargin;
				double distance = bottomGap;
				layer.MinY = minTop;
				layer.MaxY = maxBottom;
				if (cell.GetPrevious() != null)
				{
					LayerInfo nextLayer = (LayerInfo)cell.GetPrevious().Info;
					// Null when the next layer is the last one.
					LayerInfo secondNextLayer = (cell.GetPrevious().GetPrevious() != null) ? ((LayerInfo)cell.GetPrevious().GetPrevious().Info) : null;
					int nextIndex = layerIndex + 1;
					bool sourceIsGroup;
					bool targetIsGroup;
					// If the next layer holds source-side group connectors, the routed target
					// skips it. When the layer after that holds target-side connectors, the target
					// skips that layer too. layerIndex advances past every skipped layer.
					if (groupBuilder != null && groupBuilder.GetSourceGroupEdges().Contains(nextIndex))
					{
						sourceIsGroup = true;
						targetIsGroup = secondNextLayer != null && groupBuilder.GetTargetGroupEdges().Contains(layerIndex + 2);
					}
					else if (groupBuilder != null && groupBuilder.GetTargetGroupEdges().Contains(nextIndex))
					{
						sourceIsGroup = false;
						targetIsGroup = true;
					}
					else
					{
						sourceIsGroup = false;
						targetIsGroup = false;
					}
					LayerInfo targetLayer;
					if (sourceIsGroup && targetIsGroup)
					{
						targetLayer = (LayerInfo)cell.GetPrevious().GetPrevious().GetPrevious().Info;
						layerIndex += 2;
					}
					else if (!sourceIsGroup && !targetIsGroup)
					{
						targetLayer = nextLayer;
					}
					else
					{
						targetLayer = (LayerInfo)cell.GetPrevious().GetPrevious().Info;
						layerIndex++;
					}
					object targetType = DummyNodeFactory.smethod_1(targetLayer.Nodes, dummyTypeMap);
					double minDistance = 0.0;
					double topPortSpace = 0.0;
					double bottomPortSpace = 0.0;
					bool checkStraight = true;
					// Layers typed object_1 need port space. One such layer asks for max(portSize,
					// portMargin / 2), and two ask for max(portSize, portMargin) and skip the
					// straightness test. Example with portSize 10 and portMargin 30: 15 for one,
					// 30 for both. A layer typed object_3 imposes no minimum.
					if (layerType != DummyNodeFactory.object_3 && targetType != DummyNodeFactory.object_3)
					{
						if (layerType == DummyNodeFactory.object_1)
						{
							minDistance = System.Math.Max(portSize, 0.5 * portMargin);
						}
						if (targetType == DummyNodeFactory.object_1)
						{
							minDistance += System.Math.Max(portSize, 0.5 * portMargin);
							if (layerType == targetType)
							{
								minDistance = System.Math.Max(portSize, portMargin);
								checkStraight = false;
							}
						}
					}
					bool bottomHasPorts;
					if (layerType == DummyNodeFactory.object_1)
					{
						bottomPortSpace = portSize;
						bottomHasPorts = true;
					}
					else
					{
						bottomHasPorts = false;
					}
					bool topHasPorts;
					if (targetType == DummyNodeFactory.object_1)
					{
						topPortSpace = portSize;
						topHasPorts = true;
					}
					else
					{
						topHasPorts = false;
					}
					// targetTop and the target layer's highest top border come from its bounds
					// before its own shift is applied.
					double targetTop = double.MaxValue;
					double targetBorderTop = double.MaxValue;
					for (ChainLink nodeCell = targetLayer.Nodes.FirstCell; nodeCell != null; nodeCell = nodeCell.GetPrevious())
					{
						Vertex node = (Vertex)nodeCell.Info;
						IRectangle bounds = graph.imethod_5(node);
						targetTop = System.Math.Min(targetTop, bounds.Y);
						targetBorderTop = System.Math.Min(targetBorderTop, bounds.Y - topBorderMap.GetDoubleValue(node));
					}
					nextTopGap = targetTop - targetBorderTop + targetLayer.TopMargin;
					distance += nextTopGap;
					// Padding tops up the border gaps to the port space where they fall short.
					double lowerPadding = (bottomGap < bottomPortSpace) ? (bottomPortSpace - bottomGap) : 0.0;
					double upperPadding = (nextTopGap < topPortSpace) ? (topPortSpace - nextTopGap) : 0.0;
					double channelStart = 0.0;
					// The assigner is reset for each layer gap, so channel rows are not carried
					// from one gap to the next.
					channels.Reset(-1000.0, 1000.0, Fill2.const_1);
					if (!sourceIsGroup && !targetIsGroup)
					{
						// Every out-edge whose ends differ in x gets a segment. Each sub-channel
						// after the first adds one spacing, and both sides get padding of at least
						// the spacing, or of portSize when that side has ports and portSize is
						// larger.
						if (preferStraightRoutes)
						{
							for (ChainLink nodeCell = nodes.FirstCell; nodeCell != null; nodeCell = nodeCell.GetPrevious())
							{
								Vertex node = (Vertex)nodeCell.Info;
								for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
								{
									Point2 source = graph.vmethod_85(edge);
									Point2 target = graph.vmethod_86(edge);
									if (source.XCoord != target.XCoord)
									{
										source = new Point2(source.XCoord, -2000.0);
										target = new Point2(target.XCoord, 2000.0);
										channels.AddSegment(edge, source, target);
									}
								}
							}
							channels.Assign();
							int channelCount = channels.SubChannelCount;
							if (channelCount > 0)
							{
								lowerPadding = System.Math.Max(lowerPadding, bottomHasPorts ? System.Math.Max(portSize, spacing) : spacing);
								upperPadding = System.Math.Max(upperPadding, topHasPorts ? System.Math.Max(portSize, spacing) : spacing);
								distance += (double)(channelCount - 1) * spacing + lowerPadding + upperPadding;
							}
							else
							{
								lowerPadding = 0.0;
								upperPadding = 0.0;
								// With no channels, a single spacing is added only if either layer
								// has border room.
								if (nextTopGap > 0.0 || bottomGap > 0.0)
								{
									distance += spacing;
								}
							}
							// A distance below the minimum is made up by growing shift, and the
							// channel rows are centred in the added space.
							if (distance < minDistance)
							{
								channelStart = targetTop + shift + bottomGap + lowerPadding + (minDistance - distance) * 0.5;
								shift += minDistance - distance;
							}
							else
							{
								channelStart = targetTop + shift + bottomGap + lowerPadding;
							}
							IObjectIterator items = channels.GetItems();
							while (items.HasNext)
							{
								Edge edge = (Edge)items.Next();
								Point2 source = graph.vmethod_85(edge);
								Point2 target = graph.vmethod_86(edge);
								double y = channelStart + (double)channels.GetSubChannelIndex(edge) * spacing;
								// Each sloped edge gets two bends at its channel y, one at the
								// source x and one at the target x.
								ObjectLinkedList bends = GetBendList(edge);
								bends.Add(new Point2(source.XCoord, y));
								bends.Add(new Point2(target.XCoord, y));
							}
						}
						else
						{
							// Without the straight preference no channels are assigned. If any
							// out-edge's ends differ in x by more than 2, minDistance becomes
							// portMargin; if all are nearly straight, the earlier minimum stays.
							bool straight = true;
							if (checkStraight)
							{
								for (ChainLink nodeCell = nodes.FirstCell; nodeCell != null && straight; nodeCell = nodeCell.GetPrevious())
								{
									Vertex node = (Vertex)nodeCell.Info;
									for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
									{
										Point2 source = graph.vmethod_85(edge);
										Point2 target = graph.vmethod_86(edge);
										if (!(System.Math.Abs(source.XCoord - target.XCoord) <= 2.0))
										{
											straight = false;
											break;
										}
									}
								}
								if (!straight)
								{
									minDistance = portMargin;
								}
							}
							else
							{
								minDistance = System.Math.Max(portSize, portMargin);
							}
							distance += minDistance;
						}
					}
					else if (sourceIsGroup && targetIsGroup)
					{
						// Both connector layers are consumed; their cells leave layers before
						// their nodes are placed.
						layers.RemoveCell(cell.GetPrevious().GetPrevious());
						layers.RemoveCell(cell.GetPrevious());
						for (ChainLink nodeCell = nextLayer.Nodes.FirstCell; nodeCell != null; nodeCell = nodeCell.GetPrevious())
						{
							Vertex node = (Vertex)nodeCell.Info;
							// Degree-2 nodes, and nodes without group data, act as pass-through
							// points. If the next node is one too, the pair gets one segment from
							// the in-edge's source x to the next out-edge's target x.
							object groupData = (node.Degree == 2) ? null : groupBuilder.GetNodeData(node);
							if (groupData == null)
							{
								Vertex next = node.FirstOutEdge.Target;
								object nextData = (next.Degree == 2) ? null : groupBuilder.GetNodeData(next);
								if (nextData == null)
								{
									Point2 source = graph.vmethod_85(node.FirstInEdge);
									Point2 target = graph.vmethod_86(next.FirstOutEdge);
									if (source.XCoord != target.XCoord)
									{
										source = new Point2(source.XCoord, -2000.0);
										target = new Point2(target.XCoord, 2000.0);
										// The segment is keyed by the in-edge; the placement pass
										// reads its sub-channel with that key.
										channels.AddSegment(node.FirstInEdge, source, target);
									}
								}
							}
							else
							{
								// A group node collects its in-edges into one group keyed by its
								// group data, each ending at the node's x.
								double groupX = graph.vmethod_55(node);
								Point2 groupPoint = new Point2(groupX, -2000.0);
								for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
								{
									Point2 source = graph.vmethod_85(inEdge);
									if (source.XCoord != groupPoint.XCoord)
									{
										source = new Point2(source.XCoord, -2000.0);
										channels.AddGroupedSegment(inEdge, groupData, source, groupPoint);
									}
								}
								// With useDummyMarkers, a group node's out-edges share one fresh
								// marker and are assigned as one group; otherwise each gets its
								// own segment.
								object outMarker = null;
								if (useDummyMarkers)
								{
									outMarker = new object();
								}
								for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
								{
									Vertex target = outEdge.Target;
									Point2 start = new Point2(groupX, -2000.0);
									object targetData = (target.Degree == 2) ? null : groupBuilder.GetNodeData(target);
									if (targetData == null)
									{
										Point2 end = graph.vmethod_86(target.FirstOutEdge);
										if (end.XCoord != start.XCoord)
										{
											end = new Point2(end.XCoord, 2000.0);
											if (useDummyMarkers)
											{
												channels.AddGroupedSegment(outEdge, outMarker, start, end);
											}
											else
											{
												channels.AddSegment(outEdge, start, end);
											}
										}
									}
									else if (!targetData.Equals(groupData))
									{
										Point2 end = new Point2(graph.vmethod_55(target), 2000.0);
										if (start.XCoord != end.XCoord)
										{
											channels.AddSegment(outEdge, start, end);
										}
									}
								}
							}
						}
						// Second connector layer: group nodes feed their out-edges from the group
						// x. Chains arriving through pass-through sources get a segment from the
						// chain's start x to the group x, keyed by the chain's first edge.
						for (ChainLink nodeCell = secondNextLayer.Nodes.FirstCell; nodeCell != null; nodeCell = nodeCell.GetPrevious())
						{
							Vertex node = (Vertex)nodeCell.Info;
							object groupData = (node.Degree == 2) ? null : groupBuilder.GetNodeData(node);
							if (groupData != null)
							{
								double groupX = graph.vmethod_55(node);
								Point2 groupPoint = new Point2(groupX, 2000.0);
								for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
								{
									Point2 target = graph.vmethod_86(outEdge);
									if (groupPoint.XCoord != target.XCoord)
									{
										target = new Point2(target.XCoord, 2000.0);
										channels.AddGroupedSegment(outEdge, groupData, groupPoint, target);
									}
								}
								Point2 end = new Point2(groupX, 2000.0);
								object inMarker = null;
								if (useDummyMarkers)
								{
									inMarker = new object();
								}
								for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
								{
									Vertex source = inEdge.Source;
									object sourceData = (source.Degree == 2) ? null : groupBuilder.GetNodeData(source);
									if (sourceData == null)
									{
										Edge chainEdge = source.FirstInEdge;
										Point2 start = graph.vmethod_85(chainEdge);
										if (start.XCoord != end.XCoord)
										{
											start = new Point2(start.XCoord, -2000.0);
											if (useDummyMarkers)
											{
												channels.AddGroupedSegment(chainEdge, inMarker, start, end);
											}
											else
											{
												channels.AddSegment(chainEdge, start, end);
											}
										}
									}
								}
							}
						}
						channels.Assign();
						int channelCount = channels.SubChannelCount;
						if (channelCount > 0)
						{
							lowerPadding = System.Math.Max(lowerPadding, spacing);
							upperPadding = System.Math.Max(upperPadding, spacing);
							distance += (double)(channelCount - 1) * spacing + lowerPadding + upperPadding;
						}
						else
						{
							lowerPadding = 0.0;
							upperPadding = 0.0;
							if (nextTopGap > 0.0 || bottomGap > 0.0)
							{
								distance += spacing;
							}
						}
						if (distance < minDistance)
						{
							channelStart = targetTop + shift + bottomGap + lowerPadding + (minDistance - distance) * 0.5;
							shift += minDistance - distance;
						}
						else
						{
							channelStart = targetTop + shift + bottomGap + lowerPadding;
						}
						// Placement pass: each connector node moves to channelStart, or to its
						// group's row when the group has a segment, and edge ends are set to the
						// row of their sub-channel.
						for (ChainLink nodeCell = nextLayer.Nodes.FirstCell; nodeCell != null; nodeCell = nodeCell.GetPrevious())
						{
							Vertex node = (Vertex)nodeCell.Info;
							double nodeX = graph.vmethod_55(node);
							graph.vmethod_66(node, nodeX, channelStart);
							object groupData = (node.Degree == 2) ? null : groupBuilder.GetNodeData(node);
							if (groupData == null)
							{
								Vertex next = node.FirstOutEdge.Target;
								object nextData = (next.Degree == 2) ? null : groupBuilder.GetNodeData(next);
								if (nextData == null)
								{
									Edge inEdge = node.FirstInEdge;
									Point2 source = graph.vmethod_85(inEdge);
									Point2 target = graph.vmethod_86(next.FirstOutEdge);
									graph.vmethod_66(node, source.XCoord, channelStart);
									graph.vmethod_66(next, target.XCoord, channelStart);
									if (source.XCoord != target.XCoord)
									{
										double y = channelStart + (double)channels.GetSubChannelIndex(inEdge) * spacing;
										graph.vmethod_88(inEdge, new Point2(source.XCoord, y));
										graph.vmethod_87(next.FirstOutEdge, new Point2(target.XCoord, y));
									}
									// The edge between the two pass-through nodes gets its ends
									// from the neighbouring edges' end points.
									graph.vmethod_87(node.FirstOutEdge, graph.vmethod_86(inEdge));
									graph.vmethod_88(node.FirstOutEdge, graph.vmethod_85(next.FirstOutEdge));
								}
							}
							else
							{
								// Only a group that received a segment has a row; otherwise the
								// node stays where the line above put it.
								if (channels.HasSegment(groupData))
								{
									double groupY = channelStart + (double)channels.GetNodeSubChannel(groupData) * spacing;
									graph.vmethod_66(node, nodeX, groupY);
									for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
									{
										Point2 source = graph.vmethod_85(inEdge);
										if (source.XCoord != nodeX)
										{
											double y = channelStart + (double)channels.GetSubChannelIndex(inEdge) * spacing;
											graph.vmethod_88(inEdge, new Point2(source.XCoord, y));
										}
										else
										{
											graph.vmethod_88(inEdge, new Point2(source.XCoord, groupY));
										}
									}
								}
								for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
								{
									Vertex target = outEdge.Target;
									object targetData = (target.Degree == 2) ? null : groupBuilder.GetNodeData(target);
									if (targetData == null)
									{
										Point2 end = graph.vmethod_86(target.FirstOutEdge);
										// A pass-through target takes the group node's x and
										// channelStart.
										graph.vmethod_66(target, nodeX, channelStart);
										if (end.XCoord != nodeX)
										{
											double y = channelStart + (double)channels.GetSubChannelIndex(outEdge) * spacing;
											graph.vmethod_88(outEdge, new Point2(nodeX, y));
											graph.vmethod_87(target.FirstOutEdge, new Point2(end.XCoord, y));
										}
									}
									else
									{
										double targetX = graph.vmethod_55(target);
										graph.vmethod_66(target, targetX, channelStart);
										if (!targetData.Equals(groupData) && nodeX != targetX)
										{
											double y = channelStart + (double)channels.GetSubChannelIndex(outEdge) * spacing;
											ObjectLinkedList bends = GetBendList(outEdge);
											bends.Add(new Point2(nodeX, y));
											bends.Add(new Point2(targetX, y));
										}
									}
								}
							}
						}
						// Second connector layer placement: group nodes move to their row, and
						// out-edge starts and incoming chain ends are set to their sub-channel y.
						for (ChainLink nodeCell = secondNextLayer.Nodes.FirstCell; nodeCell != null; nodeCell = nodeCell.GetPrevious())
						{
							Vertex node = (Vertex)nodeCell.Info;
							object groupData = (node.Degree == 2) ? null : groupBuilder.GetNodeData(node);
							if (groupData != null)
							{
								double nodeX = graph.vmethod_55(node);
								if (channels.HasSegment(groupData))
								{
									double groupY = channelStart + (double)channels.GetNodeSubChannel(groupData) * spacing;
									graph.vmethod_66(node, nodeX, groupY);
									for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
									{
										Point2 target = graph.vmethod_86(outEdge);
										if (target.XCoord != nodeX)
										{
											double y = channelStart + (double)channels.GetSubChannelIndex(outEdge) * spacing;
											graph.vmethod_87(outEdge, new Point2(target.XCoord, y));
										}
										else
										{
											graph.vmethod_87(outEdge, new Point2(target.XCoord, groupY));
										}
									}
								}
								else
								{
									graph.vmethod_66(node, nodeX, channelStart);
								}
								for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
								{
									Vertex source = inEdge.Source;
									object sourceData = (source.Degree == 2) ? null : groupBuilder.GetNodeData(source);
									if (sourceData == null)
									{
										Edge chainEdge = source.FirstInEdge;
										Point2 start = graph.vmethod_85(chainEdge);
										if (start.XCoord != nodeX)
										{
											double y = channelStart + (double)channels.GetSubChannelIndex(chainEdge) * spacing;
											graph.vmethod_88(chainEdge, new Point2(start.XCoord, y));
											graph.vmethod_87(inEdge, new Point2(nodeX, y));
										}
									}
								}
							}
						}
					}
					else if (sourceIsGroup)
					{
						// Source-only case: one connector layer is consumed and routed like the
						// first half of the two-layer case, with group nodes' out-edges bent
						// through bend lists.
						layers.RemoveCell(cell.GetPrevious());
						for (ChainLink nodeCell = nextLayer.Nodes.FirstCell; nodeCell != null; nodeCell = nodeCell.GetPrevious())
						{
							Vertex node = (Vertex)nodeCell.Info;
							object groupData = (node.Degree == 2) ? null : groupBuilder.GetNodeData(node);
							if (groupData == null)
							{
								Point2 source = graph.vmethod_85(node.FirstInEdge);
								Point2 target = graph.vmethod_86(node.FirstOutEdge);
								if (source.XCoord != target.XCoord)
								{
									source = new Point2(source.XCoord, -2000.0);
									target = new Point2(target.XCoord, 2000.0);
									channels.AddSegment(node.FirstInEdge, source, target);
								}
							}
							else
							{
								double groupX = graph.vmethod_55(node);
								Point2 groupPoint = new Point2(groupX, -2000.0);
								for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
								{
									Point2 source = graph.vmethod_85(inEdge);
									if (source.XCoord != groupPoint.XCoord)
									{
										source = new Point2(source.XCoord, -2000.0);
										channels.AddGroupedSegment(inEdge, groupData, source, groupPoint);
									}
								}
								object outMarker = null;
								if (useDummyMarkers)
								{
									outMarker = new object();
								}
								for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
								{
									Point2 start = new Point2(groupX, -2000.0);
									Point2 end = graph.vmethod_86(outEdge);
									if (end.XCoord != start.XCoord)
									{
										end = new Point2(end.XCoord, 2000.0);
										if (useDummyMarkers)
										{
											channels.AddGroupedSegment(outEdge, outMarker, start, end);
										}
										else
										{
											channels.AddSegment(outEdge, start, end);
										}
									}
								}
							}
						}
						channels.Assign();
						int channelCount = channels.SubChannelCount;
						if (channelCount > 0)
						{
							lowerPadding = System.Math.Max(lowerPadding, spacing);
							upperPadding = System.Math.Max(upperPadding, spacing);
							distance += (double)(channelCount - 1) * spacing + lowerPadding + upperPadding;
						}
						else
						{
							lowerPadding = 0.0;
							upperPadding = 0.0;
							if (nextTopGap > 0.0 || bottomGap > 0.0)
							{
								distance += spacing;
							}
						}
						if (distance < minDistance)
						{
							channelStart = targetTop + shift + bottomGap + lowerPadding + (minDistance - distance) * 0.5;
							shift += minDistance - distance;
						}
						else
						{
							channelStart = targetTop + shift + bottomGap + lowerPadding;
						}
						for (ChainLink nodeCell = nextLayer.Nodes.FirstCell; nodeCell != null; nodeCell = nodeCell.GetPrevious())
						{
							Vertex node = (Vertex)nodeCell.Info;
							object groupData = (node.Degree == 2) ? null : groupBuilder.GetNodeData(node);
							if (groupData == null)
							{
								Edge inEdge = node.FirstInEdge;
								Point2 source = graph.vmethod_85(inEdge);
								Point2 target = graph.vmethod_86(node.FirstOutEdge);
								graph.vmethod_66(node, source.XCoord, channelStart);
								if (source.XCoord != target.XCoord)
								{
									double y = channelStart + (double)channels.GetSubChannelIndex(inEdge) * spacing;
									graph.vmethod_88(inEdge, new Point2(source.XCoord, y));
									graph.vmethod_87(node.FirstOutEdge, new Point2(target.XCoord, y));
								}
							}
							else
							{
								double nodeX = graph.vmethod_55(node);
								if (channels.HasSegment(groupData))
								{
									double groupY = channelStart + (double)channels.GetNodeSubChannel(groupData) * spacing;
									graph.vmethod_66(node, nodeX, groupY);
									for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
									{
										Point2 source = graph.vmethod_85(inEdge);
										if (source.XCoord != nodeX)
										{
											double y = channelStart + (double)channels.GetSubChannelIndex(inEdge) * spacing;
											graph.vmethod_88(inEdge, new Point2(source.XCoord, y));
										}
										else
										{
											graph.vmethod_88(inEdge, new Point2(source.XCoord, groupY));
										}
									}
								}
								else
								{
									graph.vmethod_66(node, nodeX, channelStart);
								}
								for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
								{
									Point2 target = graph.vmethod_86(outEdge);
									if (target.XCoord != nodeX)
									{
										double y = channelStart + (double)channels.GetSubChannelIndex(outEdge) * spacing;
										ObjectLinkedList bends = GetBendList(outEdge);
										bends.Add(new Point2(nodeX, y));
										bends.Add(new Point2(target.XCoord, y));
									}
								}
							}
						}
					}
					else
					{
						// Target-only case mirrors the source-only case: pass-through segments are
						// keyed by the out-edge, and group nodes' in-edges are bent through bend
						// lists.
						layers.RemoveCell(cell.GetPrevious());
						for (ChainLink nodeCell = nextLayer.Nodes.FirstCell; nodeCell != null; nodeCell = nodeCell.GetPrevious())
						{
							Vertex node = (Vertex)nodeCell.Info;
							object groupData = (node.Degree == 2) ? null : groupBuilder.GetNodeData(node);
							if (groupData == null)
							{
								Point2 source = graph.vmethod_85(node.FirstInEdge);
								Point2 target = graph.vmethod_86(node.FirstOutEdge);
								if (source.XCoord != target.XCoord)
								{
									source = new Point2(source.XCoord, -2000.0);
									target = new Point2(target.XCoord, 2000.0);
									channels.AddSegment(node.FirstOutEdge, source, target);
								}
							}
							else
							{
								double groupX = graph.vmethod_55(node);
								Point2 groupPoint = new Point2(groupX, 2000.0);
								for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
								{
									Point2 target = graph.vmethod_86(outEdge);
									if (groupPoint.XCoord != target.XCoord)
									{
										target = new Point2(target.XCoord, 2000.0);
										channels.AddGroupedSegment(outEdge, groupData, groupPoint, target);
									}
								}
								object inMarker = null;
								if (useDummyMarkers)
								{
									inMarker = new object();
								}
								for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
								{
									Point2 end = new Point2(groupX, 2000.0);
									Point2 start = graph.vmethod_85(inEdge);
									if (start.XCoord != end.XCoord)
									{
										start = new Point2(start.XCoord, -2000.0);
										if (useDummyMarkers)
										{
											channels.AddGroupedSegment(inEdge, inMarker, start, end);
										}
										else
										{
											channels.AddSegment(inEdge, start, end);
										}
									}
								}
							}
						}
						channels.Assign();
						int channelCount = channels.SubChannelCount;
						if (channelCount > 0)
						{
							lowerPadding = System.Math.Max(lowerPadding, spacing);
							upperPadding = System.Math.Max(upperPadding, spacing);
							distance += (double)(channelCount - 1) * spacing + lowerPadding + upperPadding;
						}
						else
						{
							lowerPadding = 0.0;
							upperPadding = 0.0;
							if (nextTopGap > 0.0 || bottomGap > 0.0)
							{
								distance += spacing;
							}
						}
						if (distance < minDistance)
						{
							channelStart = targetTop + shift + bottomGap + lowerPadding + (minDistance - distance) * 0.5;
							shift += minDistance - distance;
						}
						else
						{
							channelStart = targetTop + shift + bottomGap + lowerPadding;
						}
						for (ChainLink nodeCell = nextLayer.Nodes.FirstCell; nodeCell != null; nodeCell = nodeCell.GetPrevious())
						{
							Vertex node = (Vertex)nodeCell.Info;
							object groupData = (node.Degree == 2) ? null : groupBuilder.GetNodeData(node);
							if (groupData == null)
							{
								Edge outEdge = node.FirstOutEdge;
								Point2 target = graph.vmethod_86(outEdge);
								Point2 source = graph.vmethod_85(node.FirstInEdge);
								graph.vmethod_66(node, source.XCoord, channelStart);
								if (source.XCoord != target.XCoord)
								{
									double y = channelStart + (double)channels.GetSubChannelIndex(outEdge) * spacing;
									graph.vmethod_88(node.FirstInEdge, new Point2(source.XCoord, y));
									graph.vmethod_87(outEdge, new Point2(target.XCoord, y));
								}
							}
							else
							{
								double nodeX = graph.vmethod_55(node);
								if (channels.HasSegment(groupData))
								{
									double groupY = channelStart + (double)channels.GetNodeSubChannel(groupData) * spacing;
									graph.vmethod_66(node, nodeX, groupY);
									for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
									{
										Point2 target = graph.vmethod_86(outEdge);
										if (target.XCoord != nodeX)
										{
											double y = channelStart + (double)channels.GetSubChannelIndex(outEdge) * spacing;
											graph.vmethod_87(outEdge, new Point2(target.XCoord, y));
										}
										else
										{
											graph.vmethod_87(outEdge, new Point2(target.XCoord, groupY));
										}
									}
								}
								else
								{
									graph.vmethod_66(node, nodeX, channelStart);
								}
								for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
								{
									Point2 source = graph.vmethod_85(inEdge);
									if (source.XCoord != nodeX)
									{
										double y = channelStart + (double)channels.GetSubChannelIndex(inEdge) * spacing;
										ObjectLinkedList bends = GetBendList(inEdge);
										bends.Add(new Point2(source.XCoord, y));
										bends.Add(new Point2(nodeX, y));
									}
								}
							}
						}
					}
					// shift now carries this layer's distance plus targetTop minus maxNodeBottom
					// into every later layer.
					shift += distance + (targetTop - maxNodeBottom);
				}
				else
				{
					// The last layer gets at least portSize of room below its lowest node.
					double extraSpace = (bottomGap < portSize) ? (portSize - bottomGap) : 0.0;
					layer.MaxY += extraSpace;
				}
				cell = cell.GetPrevious();
				layerIndex++;
			}
			// Self-loops are restored and their paths computed only after every layer has been
			// shifted.
			selfLoopRouter.RestoreSelfLoops();
			selfLoopRouter.ComputeLoopPaths();
			for (ChainLink layerCell = layers.FirstCell; layerCell != null; layerCell = layerCell.GetPrevious())
			{
				LayerInfo layer = (LayerInfo)layerCell.Info;
				NodeList nodes = layer.Nodes;
				// Final layer band including margins; the extra bends below are placed on its top
				// and bottom lines.
				double bottom = layer.MaxY + layer.BottomMargin;
				double top = layer.MinY - layer.TopMargin;
				for (ChainLink nodeCell = nodes.FirstCell; nodeCell != null; nodeCell = nodeCell.GetPrevious())
				{
					Vertex node = (Vertex)nodeCell.Info;
					if (sideDummyOwnerMap.GetValue(node) != null)
					{
						continue;
					}
					NodeSides sides = (NodeSides)nodeSidesMap.GetValue(node);
					if (sides != null)
					{
						// Segments are re-anchored on the node's final bounds before any port is
						// taken from them.
						sides.SetBounds(graph.imethod_5(node));
						if (!preferStraightRoutes)
						{
							for (ChainLink edgeCell = sides.GetMiddleSegment(0).Edges.FirstCell; edgeCell != null; edgeCell = edgeCell.GetPrevious())
							{
								Edge edge = (Edge)edgeCell.Info;
								Point2 target = graph.vmethod_86(edge);
								// An in-edge on the top middle segment whose target end lies more
								// than 12 below the layer top gets a last bend on the layer top at
								// the target x. Out-edges on the bottom middle segment mirror this
								// at the layer bottom.
								if (top + 12.0 < target.YCoord)
								{
									GetBendList(edge).AddLast(new Point2(target.XCoord, top));
								}
							}
							for (ChainLink edgeCell = sides.GetMiddleSegment(2).Edges.FirstCell; edgeCell != null; edgeCell = edgeCell.GetPrevious())
							{
								Edge edge = (Edge)edgeCell.Info;
								Point2 source = graph.vmethod_85(edge);
								if (bottom - 12.0 > source.YCoord)
								{
									GetBendList(edge).AddFirst(new Point2(source.XCoord, bottom));
								}
							}
						}
						// Side segments now take their edges back from the dummies. North
						// out-edges run beyond the top and on to the layer bottom, and South
						// in-edges run beyond the bottom and on to the layer top. East and West
						// edges leave at the side and reach the layer bottom or top at the dummy's
						// x.
						RerouteTopSideEdges(node, sides.GetLeftSegment(0), bottom);
						RerouteTopSideEdges(node, sides.GetRightSegment(0), bottom);
						RerouteBottomSideEdges(node, sides.GetLeftSegment(2), top);
						RerouteBottomSideEdges(node, sides.GetRightSegment(2), top);
						RerouteSideOutEdges(node, sides.GetRightSegment(1), bottom);
						RerouteSideInEdges(node, sides.GetLeftSegment(1), top);
						RerouteSideOutEdges(node, sides.GetLeftSegment(3), bottom);
						RerouteSideInEdges(node, sides.GetRightSegment(3), top);
					}
					else if (!preferStraightRoutes)
					{
						for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
						{
							Point2 target = graph.vmethod_86(inEdge);
							if (top + 12.0 < target.YCoord)
							{
								GetBendList(inEdge).AddLast(new Point2(target.XCoord, top));
							}
						}
						for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
						{
							Point2 source = graph.vmethod_85(outEdge);
							if (bottom - 12.0 > source.YCoord)
							{
								GetBendList(outEdge).AddFirst(new Point2(source.XCoord, bottom));
							}
						}
					}
				}
			}
			bendRouter.vmethod_5();
			bendRouter.vmethod_17(layers);
			// Bends are appended to each edge's path in list order; entries come from the map's
			// key iterator and are read as IMapEntry.
			IObjectIterator iterator = bendPoints.GetKeys().GetIterator();
			while (iterator.HasNext)
			{
				IMapEntry entry = (IMapEntry)iterator.Next();
				Edge key = (Edge)entry.Key;
				ObjectLinkedList points = (ObjectLinkedList)entry.Value;
				IPathLayout path = graph.imethod_6(key);
				for (ChainLink pointCell = points.FirstCell; pointCell != null; pointCell = pointCell.GetPrevious())
				{
					Point2 point = (Point2)pointCell.Info;
					path.AddPoint(point.XCoord, point.YCoord);
				}
			}
			// bendPoints is dropped here, so GetBendList works only inside RouteLayers.
			bendPoints = null;
			graph.vmethod_40(nodeSidesMap);
			graph.vmethod_41(savedSourcePorts);
			graph.vmethod_41(savedTargetPorts);
		}

		/// <summary>
		/// For an out-edge moved onto a side dummy: x is the dummy's column, and the edge is handed
		/// back to node as source. The port is either the saved one, for a strong constraint, or
		/// the segment's next slot. The former source, the dummy, is then passed to vmethod_5.
		/// </summary>
		private void RerouteSideOutEdges(Vertex node, PortSegment segment, double bottom)
		{
			for (ChainLink cell = segment.Edges.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Edge edge = (Edge)cell.Info;
				ObjectLinkedList bends = GetBendList(edge);
				Vertex source = edge.Source;
				double x = graph.vmethod_85(edge).XCoord;
				graph.vmethod_11(edge, node, edge.Target);
				double num;
				if (IsSourceStrong(edge))
				{
					graph.vmethod_83(edge, (Point2)savedSourcePorts.GetValue(edge));
					num = graph.vmethod_85(edge).YCoord;
				}
				else
				{
					Point2 port = segment.GetPointForSide(segment.AdvanceOffset(), 0.0);
					graph.vmethod_87(edge, port);
					num = port.YCoord;
				}
				// Added at the front in reverse order, so the path reads (x, port y), then (x,
				// bottom), then any earlier bends.
				bends.AddFirst(new Point2(x, bottom));
				bends.AddFirst(new Point2(x, num));
				graph.vmethod_5(source);
			}
		}

		/// <summary>
		/// Mirror of RerouteSideOutEdges for in-edges: the edge is handed back to node as target
		/// and the bends (x, top) and (x, port y) are appended at the end.
		/// </summary>
		private void RerouteSideInEdges(Vertex node, PortSegment segment, double top)
		{
			for (ChainLink cell = segment.Edges.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Edge edge = (Edge)cell.Info;
				ObjectLinkedList bends = GetBendList(edge);
				Vertex target = edge.Target;
				double x = graph.vmethod_86(edge).XCoord;
				graph.vmethod_11(edge, edge.Source, node);
				double num;
				if (IsTargetStrong(edge))
				{
					graph.vmethod_84(edge, (Point2)savedTargetPorts.GetValue(edge));
					num = graph.vmethod_86(edge).YCoord;
				}
				else
				{
					Point2 port = segment.GetPointForSide(segment.AdvanceOffset(), 0.0);
					graph.vmethod_88(edge, port);
					num = port.YCoord;
				}
				bends.AddLast(new Point2(x, top));
				bends.AddLast(new Point2(x, num));
				graph.vmethod_5(target);
			}
		}

		/// <summary>
		/// North out-edges: each edge gets its own run beyond the top side from ComputeExtent,
		/// growing by Gap per edge, so the runs stack. Example: Extent 0, Gap 20 and MinSize 10 put
		/// runs 20 and 40 beyond the top. The path then goes from the port to (port x, run y),
		/// (dummy x, run y) and (dummy x, bottom).
		/// </summary>
		private void RerouteTopSideEdges(Vertex node, PortSegment segment, double bottom)
		{
			for (ChainLink cell = segment.Edges.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Edge edge = (Edge)cell.Info;
				ObjectLinkedList bends = GetBendList(edge);
				double num = segment.GetLateralPosition(0.0, segment.ComputeExtent());
				Vertex source = edge.Source;
				double x = graph.vmethod_85(edge).XCoord;
				graph.vmethod_11(edge, node, edge.Target);
				double num2;
				if (IsSourceStrong(edge))
				{
					graph.vmethod_83(edge, (Point2)savedSourcePorts.GetValue(edge));
					num2 = graph.vmethod_85(edge).XCoord;
				}
				else
				{
					Point2 port = segment.GetPointForSide(segment.AdvanceOffset(), 0.0);
					graph.vmethod_87(edge, port);
					num2 = port.XCoord;
				}
				bends.AddFirst(new Point2(x, bottom));
				bends.AddFirst(new Point2(x, num));
				bends.AddFirst(new Point2(num2, num));
				graph.vmethod_5(source);
			}
		}

		/// <summary>
		/// South in-edges mirror RerouteTopSideEdges beyond the bottom side. Appending (x, top),
		/// (x, run y) and (port x, run y) makes the path end at the port.
		/// </summary>
		private void RerouteBottomSideEdges(Vertex node, PortSegment segment, double top)
		{
			for (ChainLink cell = segment.Edges.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Edge edge = (Edge)cell.Info;
				ObjectLinkedList bends = GetBendList(edge);
				double num = segment.GetLateralPosition(0.0, segment.ComputeExtent());
				Vertex target = edge.Target;
				double x = graph.vmethod_86(edge).XCoord;
				graph.vmethod_11(edge, edge.Source, node);
				double num2;
				if (IsTargetStrong(edge))
				{
					graph.vmethod_84(edge, (Point2)savedTargetPorts.GetValue(edge));
					num2 = graph.vmethod_86(edge).XCoord;
				}
				else
				{
					Point2 port = segment.GetPointForSide(segment.AdvanceOffset(), 0.0);
					graph.vmethod_88(edge, port);
					num2 = port.XCoord;
				}
				bends.AddLast(new Point2(x, top));
				bends.AddLast(new Point2(x, num));
				bends.AddLast(new Point2(num2, num));
				graph.vmethod_5(target);
			}
		}

		/// <summary>
		/// Creates the list on first use, so callers can AddFirst or AddLast without checks.
		/// </summary>
		private ObjectLinkedList GetBendList(Edge edge)
		{
			ObjectLinkedList list = (ObjectLinkedList)bendPoints.Get(edge);
			if (list == null)
			{
				list = new ObjectLinkedList();
				bendPoints.Put(edge, list);
			}
			return list;
		}

		/// <summary>
		/// Gives every weak end on the segment the next slot; strong ends keep their ports and take
		/// no slot. Edges not in the graph are passed to vmethod_14 before their port is written
		/// and to vmethod_13 after it. The flag ties the second call to edges that needed the
		/// first.
		/// </summary>
		private void PlaceSegmentPorts(PortSegment segment, Vertex node)
		{
			bool flag = false;
			ChainLink cell = segment.Edges.FirstCell;
			while (cell != null)
			{
				Edge edge = (Edge)cell.Info;
				if (!graph.Contains(edge))
				{
					graph.vmethod_14(edge);
					flag = true;
				}
				if (edge.Source == node)
				{
					if (!IsSourceStrong(edge))
					{
						graph.vmethod_87(edge, segment.GetPointForSide(segment.AdvanceOffset(), 0.0));
					}
				}
				else if (!IsTargetStrong(edge))
				{
					graph.vmethod_88(edge, segment.GetPointForSide(segment.AdvanceOffset(), 0.0));
				}
				if (flag)
				{
					flag = false;
					graph.vmethod_13(edge);
				}
				cell = cell.GetPrevious();
			}
		}

		/// <summary>
		/// Keeps strong ports where they are and spreads weak ports evenly between them, with the
		/// segment's first and last slot positions as the outer limits. Example: slots 10 to 70 and
		/// edges W, S at 40, W, W. The first W goes to 10, then spacing (70 - 40) / 2 = 15 places
		/// the others at 55 and 70.
		/// </summary>
		private void DistributeMiddlePorts(PortSegment segment, Vertex node)
		{
			if (segment.Edges.Count < 1)
			{
				return;
			}
			// Single-element and two-element arrays serve as out parameters: the steps counted by
			// FindStrongCell and the from/to range filled by ReadNeighborOffsets.
			int[] array = new int[1];
			double[] array2 = new double[2];
			double start = segment.Start;
			double end = segment.GetStartPosition();
			ChainLink previousStrong = null;
			ChainLink nextStrong = FindStrongCell(segment.Edges.FirstCell, node, array);
			// Without any strong edge, n weak edges span n - 1 gaps; with one, the k weak edges
			// before it span k gaps ending at it.
			int num = array[0] - ((nextStrong != null) ? 0 : 1);
			array2[0] = start;
			array2[1] = end;
			ReadNeighborOffsets(previousStrong, nextStrong, segment, node, array2);
			if (num > 0)
			{
				segment.Spacing = (array2[1] - array2[0]) / (double)num;
			}
			segment.SetStart(array2[0]);
			bool flag = false;
			ChainLink cell = segment.Edges.FirstCell;
			while (cell != null)
			{
				Edge edge = (Edge)cell.Info;
				if (!graph.Contains(edge))
				{
					graph.vmethod_14(edge);
					flag = true;
				}
				if (edge.Source == node)
				{
					if (IsSourceStrong(edge))
					{
						previousStrong = cell;
						nextStrong = FindStrongCell(cell.GetPrevious(), node, array);
						// Weak edges between two strong ones split the span into steps + 1 gaps,
						// and after the last strong one they take steps gaps up to the last slot.
						// A zero count leaves Spacing and Offset as they were.
						int num2 = array[0] + ((previousStrong != null) ? 1 : 0) + (((nextStrong != null) ? 1 : 0) - 1);
						array2[0] = start;
						array2[1] = end;
						ReadNeighborOffsets(previousStrong, nextStrong, segment, node, array2);
						if (num2 > 0)
						{
							segment.Spacing = (array2[1] - array2[0]) / (double)num2;
							// Start one step past the strong port, since that position is taken.
							segment.SetStart(array2[0] + segment.Spacing);
						}
					}
					else
					{
						graph.vmethod_87(edge, segment.GetPointForSide(segment.AdvanceOffset(), 0.0));
					}
				}
				else if (IsTargetStrong(edge))
				{
					previousStrong = cell;
					nextStrong = FindStrongCell(cell.GetPrevious(), node, array);
					int num3 = array[0] + ((previousStrong != null) ? 1 : 0) + (((nextStrong != null) ? 1 : 0) - 1);
					array2[0] = start;
					array2[1] = end;
					ReadNeighborOffsets(previousStrong, nextStrong, segment, node, array2);
					if (num3 > 0)
					{
						segment.Spacing = (array2[1] - array2[0]) / (double)num3;
						segment.SetStart(array2[0] + segment.Spacing);
					}
				}
				else
				{
					graph.vmethod_88(edge, segment.GetPointForSide(segment.AdvanceOffset(), 0.0));
				}
				if (flag)
				{
					flag = false;
					graph.vmethod_13(edge);
				}
				cell = cell.GetPrevious();
			}
		}

		/// <summary>
		/// Replaces range[1] with the along-side position of the next strong edge's current port at
		/// node and range[0] with that of the previous one. A bound is left unchanged when there is
		/// no such edge.
		/// </summary>
		private void ReadNeighborOffsets(ChainLink previousCell, ChainLink nextCell, PortSegment segment, Vertex node, double[] range)
		{
			if (nextCell != null)
			{
				Edge edge = (Edge)nextCell.Info;
				Point2 point = ((node == edge.Source) ? graph.vmethod_85(edge) : graph.vmethod_86(edge));
				range[1] = segment.GetOffsetAlongSide(point.XCoord, point.YCoord);
			}
			if (previousCell != null)
			{
				Edge edge2 = (Edge)previousCell.Info;
				Point2 point2 = ((node == edge2.Source) ? graph.vmethod_85(edge2) : graph.vmethod_86(edge2));
				range[0] = segment.GetOffsetAlongSide(point2.XCoord, point2.YCoord);
			}
		}

		/// <summary>
		/// Scans from cell for the first edge whose end at node is strong. It returns that cell and
		/// stores in steps how many weak cells came before it; with none found it returns null and
		/// steps holds the number of cells scanned. Example: W, W, S gives S with steps 2; W, W
		/// gives null with steps 2.
		/// </summary>
		private ChainLink FindStrongCell(ChainLink cell, Vertex node, int[] steps)
		{
			if (cell == null)
			{
				steps[0] = 0;
				return null;
			}
			Edge edge = (Edge)cell.Info;
			bool isStrong = ((edge.Source != node) ? IsTargetStrong(edge) : IsSourceStrong(edge));
			if (isStrong)
			{
				steps[0] = 0;
				return cell;
			}
			int num = 0;
			do
			{
				cell = cell.GetPrevious();
				num++;
				if (cell == null)
				{
					steps[0] = num;
					return null;
				}
				edge = (Edge)cell.Info;
				isStrong = ((edge.Source != node) ? IsTargetStrong(edge) : IsSourceStrong(edge));
			}
			while (!isStrong);
			steps[0] = num;
			return cell;
		}

		public virtual EdgeList2 RoutedEdges
		{
			get
			{
				return bendRouter.vmethod_6();
			}
		}

		/// <summary>
		/// Without constraint copies, every source defaults to the South side. With copies, a
		/// missing entry comes back null, which callers treat as unconstrained.
		/// </summary>
		internal virtual PortSide GetSourceConstraint(Edge edge)
		{
			if (sourcePortConstraints == null)
			{
				return DefaultSourceSide;
			}
			return (PortSide)sourcePortConstraints.GetValue(edge);
		}

		internal virtual PortSide GetTargetConstraint(Edge edge)
		{
			if (targetPortConstraints == null)
			{
				return DefaultTargetSide;
			}
			return (PortSide)targetPortConstraints.GetValue(edge);
		}

		/// <summary>
		/// A null edge or a missing constraint is never strong.
		/// </summary>
		private bool IsSourceStrong(Edge edge)
		{
			if (edge == null)
			{
				return false;
			}
			PortSide side = GetSourceConstraint(edge);
			if (side != null)
			{
				return side.Strong;
			}
			return false;
		}

		private bool IsTargetStrong(Edge edge)
		{
			if (edge == null)
			{
				return false;
			}
			PortSide side = GetTargetConstraint(edge);
			if (side != null)
			{
				return side.Strong;
			}
			return false;
		}

		/// <summary>
		/// Maps a PortSide.Side value to the 0..3 side index of NodeSides. Any value outside the
		/// four cases yields defaultIndex, which the side reassignment uses for its neighbour
		/// defaults.
		/// </summary>
		internal static int ToSideIndex(sbyte side, int defaultIndex)
		{
			switch (side)
			{
			case 1:
				return 0;
			case 2:
				return 2;
			case 4:
				return 1;
			case 8:
				return 3;
			default:
				return defaultIndex;
			}
		}

		/// <summary>
		/// Also sets the bend router's port size and the self-loop spacing.
		/// </summary>
		public virtual double PortSize
		{
			get
			{
				return portSize;
			}
			set
			{
				portSize = value;
				bendRouter.vmethod_19(value);
				selfLoopRouter.Spacing = value;
			}
		}

		/// <summary>
		/// Used in RouteLayers for minimum gaps next to layers with ports and, when straight routes
		/// are not preferred, for gaps crossed by sloped edges.
		/// </summary>
		public virtual double PortMargin
		{
			set
			{
				portMargin = value;
			}
		}

		/// <summary>
		/// Read only in the group connector routing of RouteLayers.
		/// </summary>
		public virtual bool UseDummyMarkers
		{
			get
			{
				return useDummyMarkers;
			}
			set
			{
				useDummyMarkers = value;
			}
		}
	}
}
