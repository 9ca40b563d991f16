/*
 * Lays out a rooted tree by combining subtree outlines children-first and then shifting them into
 * place root-first. ApplyLayout hides group nodes and checks that the rest is a tree. It reverses
 * and restores the tree edges around the run and maps each group to the lowest tree node above all
 * its members. CalculateLayout orders nodes children-first, lets each node's placer build a
 * SubtreeShape from its children's shapes, records how far each child moved, and then pushes those
 * moves down so descendants follow their ancestors. SubtreeShape keeps its outline as four
 * piecewise border functions, with a connector point and bends stored relative to its origin.
 * Per-run state lives in node maps and provider wrappers that ApplyLayout sets up at its start and
 * clears in its finally blocks.
 */
using GraphLayout;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Ranking;
using Algorithms;
using Geometry;
using System;

namespace TreeLayout
{
	/// <summary>
	/// Node placer, port assignment and child order can be set per node through data providers
	/// under the three keys below. A node without a value falls back to the matching Default*
	/// property.
	/// </summary>
	internal class GenericTreeLayouter : CanonicalMultiStageLayouter
	{
		/// <summary>
		/// Gives placers a fresh SubtreeShape for a node, built by CreateNodeShape around the
		/// node's current layout box.
		/// </summary>
		private sealed class NodeLayoutCreator : DataProviderBase2
		{
			private readonly GenericTreeLayouter layouter;

			public NodeLayoutCreator(GenericTreeLayouter layouter)
			{
				this.layouter = layouter;
			}

			public override object GetValue(object dataHolder)
			{
				Vertex node = (Vertex)dataHolder;
				return this.layouter.CreateNodeShape(node);
			}
		}

		/// <summary>
		/// Gives placers the shape already computed for a node, read from shapeMap through
		/// GetShape.
		/// </summary>
		private sealed class ShapeOriginProvider : DataProviderBase2
		{
			private readonly GenericTreeLayouter layouter;

			public ShapeOriginProvider(GenericTreeLayouter layouter)
			{
				this.layouter = layouter;
			}

			public override object GetValue(object dataHolder)
			{
				return this.layouter.GetShape((Vertex)dataHolder);
			}
		}

		/// <summary>
		/// Wraps a group bounds calculator so an empty group keeps its place: bounds for a group
		/// without children are recentred on the group node's current center, while groups with
		/// children get the inner result unchanged.
		/// </summary>
		private sealed class GroupBoundsDecorator : IRanker
		{
			private readonly IRanker inner;

			public GroupBoundsDecorator(IRanker inner)
			{
				this.inner = inner;
			}

			public RectangleBase Rank(LayoutGraph graph, Vertex groupNode, NodeList children)
			{
				if (children.Empty)
				{
					RectangleBase result = this.inner.Rank(graph, groupNode, children);
					double centerX = graph.GetCenterX(groupNode);
					double centerY = graph.GetCenterY(groupNode);
					// Example: a center of (50,40) and a 20x10 result give bounds starting at
					// (40,35), with the size unchanged.
					result.SetBounds(centerX - result.Width * 0.5, centerY - result.Height * 0.5, result.Width, result.Height);
					return result;
				}
				return this.inner.Rank(graph, groupNode, children);
			}
		}

		/// <summary>
		/// Outline of a laid-out subtree. borderLines[0] is the top edge (y over x, kept as a
		/// minimum), [1] the right edge (x over y, maximum), [2] the bottom edge (y over x,
		/// maximum) and [3] the left edge (x over y, minimum). Translate, the Apply* calls and the
		/// Min/Max properties all rely on this pairing of domain axis and value axis.
		/// </summary>
		public sealed class SubtreeShape
		{
			private PiecewiseFunction[] borderLines;

			/// <summary>
			/// CalculateLayout uses DeltaX/DeltaY as scratch values in three stages. First they
			/// hold the child's origin before its parent's placer runs. Then they hold the distance
			/// the placer moved it. Finally they hold that distance plus all its ancestors' moves.
			/// </summary>
			internal double DeltaX;

			internal double DeltaY;

			private double originX;

			private double originY;

			/// <summary>
			/// Bend points of the incoming edge, stored relative to originX/originY so Translate
			/// only has to move the origin; null until AddBendPoint is first called.
			/// </summary>
			private IObjectList connectorPoints;

			/// <summary>
			/// Point where the incoming edge attaches, also relative to the origin.
			/// </summary>
			private double connectorX;

			private double connectorY;

			/// <summary>
			/// Kept as an sbyte and exposed as EdgeStyle by ConnectorDirection; CreateTransformed
			/// copies it unchanged.
			/// </summary>
			private sbyte connectorDirection = 1;

			private Vertex node;

			/// <summary>
			/// Box the shape was built around; Translate moves it together with the outline. For
			/// shapes from CreateNodeShape it is the rectangle returned by GetNodeLayout.
			/// </summary>
			private IRectangle nodeLayout;

			/// <summary>
			/// Box of the node alone, without children, bends or labels, returned as a new
			/// rectangle.
			/// </summary>
			public RectangleBase.FrameRectangle CoreBounds
			{
				get
				{
					return new RectangleBase.FrameRectangle(this.nodeLayout.X, this.nodeLayout.Y, this.nodeLayout.Width, this.nodeLayout.Height);
				}
			}

			/// <summary>
			/// Bounding box of the whole outline, taken from the four border functions.
			/// </summary>
			public RectangleBase Bounds
			{
				get
				{
					double minX = this.MinX;
					double minY = this.MinY;
					return new RectangleBase.FrameRectangle(minX, minY, this.MaxX - minX, this.MaxY - minY);
				}
			}

			public double ConnectorX
			{
				get
				{
					if (this.connectorPoints == null)
					{
						return this.connectorX + this.originX;
					}
					// Once bends exist, the last added bend is the connector, so an edge attached
					// to this subtree meets it there rather than at the node.
					return ((Point2)this.connectorPoints.GetElementAt(this.connectorPoints.Count - 1)).XCoord + this.originX;
				}
			}

			public double ConnectorY
			{
				get
				{
					if (this.connectorPoints == null)
					{
						return this.connectorY + this.originY;
					}
					return ((Point2)this.connectorPoints.GetElementAt(this.connectorPoints.Count - 1)).YCoord + this.originY;
				}
			}

			public EdgeStyle ConnectorDirection
			{
				get
				{
					return (EdgeStyle)this.connectorDirection;
				}
			}

			public double MinX
			{
				get
				{
					// Leftmost x: the domain starts of the top and bottom borders and the smallest
					// value of the left border.
					return System.Math.Min(this.borderLines[0].Min, System.Math.Min(this.borderLines[2].Min, this.borderLines[3].MinValue));
				}
			}

			public double MinY
			{
				get
				{
					// Topmost y: the domain starts of the right and left borders and the smallest
					// value of the top border.
					return System.Math.Min(this.borderLines[0].MinValue, System.Math.Min(this.borderLines[1].Min, this.borderLines[3].Min));
				}
			}

			public double MaxX
			{
				get
				{
					return System.Math.Max(this.borderLines[0].Max, System.Math.Max(this.borderLines[2].Max, this.borderLines[1].MaxValue));
				}
			}

			public double MaxY
			{
				get
				{
					return System.Math.Max(this.borderLines[1].Max, System.Math.Max(this.borderLines[2].MaxValue, this.borderLines[3].Max));
				}
			}

			public double OriginX
			{
				get
				{
					return this.originX;
				}
			}

			public double OriginY
			{
				get
				{
					return this.originY;
				}
			}

			/// <summary>
			/// A zero or negative size is replaced by 1 and the origin pulled back by 0.5. A 0x0
			/// node at (10,10) thus becomes a 1x1 box from (9.5,9.5), centred on the same point,
			/// and each border function gets a non-empty domain.
			/// </summary>
			internal SubtreeShape(Vertex node, IRectangle nodeLayout)
			{
				this.borderLines = new PiecewiseFunction[4];
				this.node = node;
				this.nodeLayout = nodeLayout;
				this.originX = nodeLayout.X;
				this.originY = nodeLayout.Y;
				double width = nodeLayout.Width;
				if (width <= 0.0)
				{
					width = 1.0;
					this.originX -= 0.5;
				}
				double height = nodeLayout.Height;
				if (height <= 0.0)
				{
					height = 1.0;
					this.originY -= 0.5;
				}
				// Each border starts as a constant along one side of the box. For example, a 30x20
				// box at (100,50) gives top y=50 and bottom y=70 over x in [100,130], and right
				// x=130 and left x=100 over y in [50,70].
				this.borderLines[0] = new PiecewiseFunction(0.0, width, 0.0);
				this.borderLines[0].OffsetDomain(this.originX);
				this.borderLines[0].OffsetValues(this.originY);
				this.borderLines[2] = new PiecewiseFunction(0.0, width, 0.0);
				this.borderLines[2].OffsetDomain(this.originX);
				this.borderLines[2].OffsetValues(this.originY + height);
				this.borderLines[1] = new PiecewiseFunction(0.0, height, 0.0);
				this.borderLines[1].OffsetDomain(this.originY);
				this.borderLines[1].OffsetValues(this.originX + width);
				this.borderLines[3] = new PiecewiseFunction(0.0, height, 0.0);
				this.borderLines[3].OffsetDomain(this.originY);
				this.borderLines[3].OffsetValues(this.originX);
				// The connector is the first incoming edge's relative target point plus half the
				// width and height, giving an offset from the box corner. A relative point (0,-10)
				// on a 30x20 node gives (15,0), the middle of the top side.
				if (node.InDegree > 0)
				{
					LayoutGraph graph = (LayoutGraph)node.Graph;
					Point2 targetPoint = graph.GetTargetPointRel(node.FirstInEdge);
					this.connectorX = targetPoint.XCoord + width * 0.5;
					this.connectorY = targetPoint.YCoord + height * 0.5;
					return;
				}
				// A node without incoming edges gets its connector at the origin.
				this.connectorX = 0.0;
				this.connectorY = 0.0;
			}

			/// <summary>
			/// Grows the outline to cover the polyline from the connector through every stored bend
			/// in insertion order. Call it after all AddBendPoint calls so each segment is
			/// included.
			/// </summary>
			public void AddBendSegments()
			{
				if (this.connectorPoints != null)
				{
					double lastX = this.connectorX + this.originX;
					double lastY = this.connectorY + this.originY;
					for (int i = 0; i < this.connectorPoints.Count; i++)
					{
						Point2 point = (Point2)this.connectorPoints.GetElementAt(i);
						this.AddSegmentBorders(lastX, lastY, point.XCoord + this.originX, point.YCoord + this.originY);
						lastX = point.XCoord + this.originX;
						lastY = point.YCoord + this.originY;
					}
				}
			}

			public void AddBendPoint(double x, double y)
			{
				if (this.connectorPoints == null)
				{
					this.connectorPoints = new ObjectList(8);
				}
				// x and y are absolute; subtracting the current origin keeps the bend attached to
				// the shape when it is later translated.
				this.connectorPoints.Add(new Point2(x - this.originX, y - this.originY));
			}

			/// <summary>
			/// Grows the outline by each segment of an edge's absolute route: the source point,
			/// every bend, then the target point.
			/// </summary>
			public void AddEdgeSegments(LayoutGraph graph, Edge edge)
			{
				IPathLayout path = graph.GetEdgeLayout(edge);
				Point2 sourcePoint = graph.GetSourcePointAbs(edge);
				double lastX = sourcePoint.XCoord;
				double lastY = sourcePoint.YCoord;
				for (int i = 0; i < path.GetPointCount(); i++)
				{
					Point2 point = path.GetPoint(i);
					this.AddSegmentBorders(lastX, lastY, point.XCoord, point.YCoord);
					lastX = point.XCoord;
					lastY = point.YCoord;
				}
				Point2 targetPoint = graph.GetTargetPointAbs(edge);
				this.AddSegmentBorders(lastX, lastY, targetPoint.XCoord, targetPoint.YCoord);
			}

			/// <summary>
			/// Appends the bends to the path in absolute coordinates, last-added first.
			/// </summary>
			public void CopyBendPointsTo(IPathLayout path)
			{
				if (this.connectorPoints != null)
				{
					for (int i = this.connectorPoints.Count - 1; i >= 0; i--)
					{
						Point2 point = (Point2)this.connectorPoints.GetElementAt(i);
						path.AddPoint(point.XCoord + this.originX, point.YCoord + this.originY);
					}
				}
			}

			/// <summary>
			/// Grows all four borders to cover the segment's bounding box. Where the segment has no
			/// extent along an axis, that range is widened by 0.5 on each side so the update covers
			/// a non-empty interval. For example, horizontal (0,5)-(10,5) lowers the top border to
			/// 5 over x 0..10 and pushes the right border to 10 over y 4.5..5.5.
			/// </summary>
			public void AddSegmentBorders(double x1, double y1, double x2, double y2)
			{
				double minX = System.Math.Min(x1, x2);
				double minY = System.Math.Min(y1, y2);
				double maxX = System.Math.Max(x1, x2);
				double maxY = System.Math.Max(y1, y2);
				if (x1 != x2)
				{
					// A diagonal segment is covered by its full bounding box, not just by the
					// line.
					if (y1 != y2)
					{
						this.borderLines[0].ApplyMinRange(minX, maxX, minY);
						this.borderLines[1].ApplyMaxRange(minY, maxY, maxX);
						this.borderLines[2].ApplyMaxRange(minX, maxX, maxY);
						this.borderLines[3].ApplyMinRange(minY, maxY, minX);
						return;
					}
					this.borderLines[0].ApplyMinRange(minX, maxX, minY);
					this.borderLines[1].ApplyMaxRange(minY - 0.5, maxY + 0.5, maxX);
					this.borderLines[2].ApplyMaxRange(minX, maxX, maxY);
					this.borderLines[3].ApplyMinRange(minY - 0.5, maxY + 0.5, minX);
					return;
				}
				else
				{
					if (y1 != y2)
					{
						this.borderLines[0].ApplyMinRange(minX - 0.5, maxX + 0.5, minY);
						this.borderLines[1].ApplyMaxRange(minY, maxY, maxX);
						this.borderLines[2].ApplyMaxRange(minX - 0.5, maxX + 0.5, maxY);
						this.borderLines[3].ApplyMinRange(minY, maxY, minX);
						return;
					}
					this.borderLines[0].ApplyMinRange(minX - 0.5, maxX + 0.5, minY);
					this.borderLines[1].ApplyMaxRange(minY - 0.5, maxY + 0.5, maxX);
					this.borderLines[2].ApplyMaxRange(minX - 0.5, maxX + 0.5, maxY);
					this.borderLines[3].ApplyMinRange(minY - 0.5, maxY + 0.5, minX);
					return;
				}
			}

			/// <summary>
			/// Grows the outline to cover a rectangle: each border is only pushed outward through
			/// ApplyMin or ApplyMax.
			/// </summary>
			public void SetBounds(double x, double y, double width, double height)
			{
				PiecewiseFunction top = this.GetBorderLine(0);
				PiecewiseFunction right = this.GetBorderLine(1);
				PiecewiseFunction bottom = this.GetBorderLine(2);
				PiecewiseFunction left = this.GetBorderLine(3);
				top.ApplyMinRange(x, x + width, y);
				bottom.ApplyMaxRange(x, x + width, y + height);
				right.ApplyMaxRange(y, y + height, x + width);
				left.ApplyMinRange(y, y + height, x);
			}

			/// <summary>
			/// Merges another outline into this one, taking the outer value of each border: minimum
			/// for top and left, maximum for right and bottom.
			/// </summary>
			public void CopyBordersFrom(GenericTreeLayouter.SubtreeShape other)
			{
				this.borderLines[0].ApplyMin(other.borderLines[0]);
				this.borderLines[1].ApplyMax(other.borderLines[1]);
				this.borderLines[2].ApplyMax(other.borderLines[2]);
				this.borderLines[3].ApplyMin(other.borderLines[3]);
			}

			public PiecewiseFunction GetBorderLine(int index)
			{
				return this.borderLines[index];
			}

			/// <summary>
			/// Moves the outline, origin and node box together. Top and bottom borders shift their
			/// domain by dx and their values by dy, while right and left do the reverse. Bends and
			/// connector need no change because they are stored relative to the origin.
			/// </summary>
			public void Translate(double dx, double dy)
			{
				this.borderLines[0].OffsetDomain(dx);
				this.borderLines[0].OffsetValues(dy);
				this.borderLines[1].OffsetDomain(dy);
				this.borderLines[1].OffsetValues(dx);
				this.borderLines[2].OffsetDomain(dx);
				this.borderLines[2].OffsetValues(dy);
				this.borderLines[3].OffsetDomain(dy);
				this.borderLines[3].OffsetValues(dx);
				this.originX += dx;
				this.originY += dy;
				this.nodeLayout.SetLocation(this.nodeLayout.X + dx, this.nodeLayout.Y + dy);
			}

			/// <summary>
			/// Builds a transformed copy on a new NodeRectangle with the same node and connector
			/// direction.
			/// </summary>
			public GenericTreeLayouter.SubtreeShape CreateTransformed(TreeLayoutBase.OrientationMatrix matrix)
			{
				GenericTreeLayouter.SubtreeShape shape = new GenericTreeLayouter.SubtreeShape(this.node, new NodeRectangle());
				shape.connectorDirection = this.connectorDirection;
				this.TransformInto(shape, matrix);
				return shape;
			}

			/// <summary>
			/// Size, origin and connector pass through the matrix as vectors. Each border function
			/// is then mirrored by the signs of the inverse matrix's column sums. It is stored in
			/// the slot of the side its direction maps to, so a transform mapping the top side to
			/// the right side puts the mirrored top border at index 1.
			/// </summary>
			public void TransformInto(GenericTreeLayouter.SubtreeShape target, TreeLayoutBase.OrientationMatrix matrix)
			{
				TreeLayoutBase.CompassDirection size = TreeLayoutBase.CompassDirection.FromComponents(this.nodeLayout.Width, this.nodeLayout.Height);
				TreeLayoutBase.CompassDirection transformedSize = size.Transform(matrix);
				target.nodeLayout.SetSize(transformedSize.GetComponent(0), transformedSize.GetComponent(1));
				TreeLayoutBase.CompassDirection origin = TreeLayoutBase.CompassDirection.FromComponents(this.originX, this.originY);
				TreeLayoutBase.CompassDirection transformedOrigin = origin.Transform(matrix);
				target.originX = transformedOrigin.GetComponent(0);
				target.originY = transformedOrigin.GetComponent(1);
				target.nodeLayout.SetLocation(transformedOrigin.GetComponent(0), transformedOrigin.GetComponent(1));
				TreeLayoutBase.CompassDirection connector = TreeLayoutBase.CompassDirection.FromComponents(this.connectorX, this.connectorY);
				TreeLayoutBase.CompassDirection transformedConnector = connector.Transform(matrix);
				target.connectorX = transformedConnector.GetComponent(0);
				target.connectorY = transformedConnector.GetComponent(1);
				PiecewiseFunction[] transformedLines = new PiecewiseFunction[4];
				for (int i = 0; i < this.borderLines.Length; i++)
				{
					PiecewiseFunction line = this.borderLines[i];
					TreeLayoutBase.OrientationMatrix inverse = matrix.GetInverse();
					PiecewiseFunction mirrored;
					// Right and left borders run over y, so the two mirror flags are passed in the
					// opposite order from top and bottom.
					if (i != 0 && i != 2)
					{
						TreeLayoutBase.CompassDirection column0 = inverse.GetColumn(0);
						TreeLayoutBase.CompassDirection column1 = inverse.GetColumn(1);
						mirrored = line.Mirror(column0.Sum() < 0.0, column1.Sum() < 0.0);
					}
					else
					{
						TreeLayoutBase.CompassDirection column0 = inverse.GetColumn(0);
						TreeLayoutBase.CompassDirection column1 = inverse.GetColumn(1);
						mirrored = line.Mirror(column1.Sum() < 0.0, column0.Sum() < 0.0);
					}
					int index = TreeLayoutBase.CompassDirection.FromIndex(i).Transform(matrix).ToIndex();
					transformedLines[index] = mirrored;
				}
				target.borderLines = transformedLines;
				// Bends are transformed as vectors and stay relative to the origin.
				if (this.connectorPoints != null)
				{
					IObjectList points = new ObjectList();
					IObjectIterator iterator = this.connectorPoints.GetIterator();
					while (iterator.HasNext)
					{
						Point2 point = (Point2)iterator.Next();
						TreeLayoutBase.CompassDirection direction = TreeLayoutBase.CompassDirection.FromPoint(point);
						TreeLayoutBase.CompassDirection transformed = direction.Transform(matrix);
						points.Add(new Point2(transformed.GetComponent(0), transformed.GetComponent(1)));
					}
					target.connectorPoints = points;
				}
			}

			internal Vertex GetNode()
			{
				return this.node;
			}

			internal IRectangle GetNodeBox()
			{
				return this.nodeLayout;
			}

			/// <summary>
			/// Text form listing origin, deltas and borders, for inspection.
			/// </summary>
			public override string ToString()
			{
				object[] parts = new object[11];
				parts[0] = "SubtreeShape{x=";
				parts[1] = this.originX;
				parts[2] = ", y=";
				parts[3] = this.originY;
				parts[4] = ", dx=";
				parts[5] = this.DeltaX;
				parts[6] = ", dy=";
				parts[7] = this.DeltaY;
				parts[8] = ", borderLines=";
				parts[9] = ((this.borderLines == null) ? null : ArraySorter.FormatArray(this.borderLines));
				parts[10] = "}";
				return string.Concat(parts);
			}
		}

		/// <summary>
		/// Keys under which the graph may hold per-node placers, port assignments and child
		/// comparators.
		/// </summary>
		public static readonly object NodePlacerKey;

		public static readonly object PortAssignmentKey;

		public static readonly object ChildComparatorKey;

		/// <summary>
		/// Maps each node to its SubtreeShape. CalculateLayout fills it children-first, and placers
		/// read children's shapes through ShapeOriginProvider.
		/// </summary>
		private IMutableStore shapeMap;

		/// <summary>
		/// Maps each node to an int placement value. It is handed to each placer's Prepare and read
		/// back as LayerPlacement in CreateShape.
		/// </summary>
		private IMutableStore placementMap;

		private ITypedAccessor nodeShapeProvider;

		private ITypedAccessor shapeProvider;

		/// <summary>
		/// These wrappers exist only during ApplyLayout. Outside a run they are null, which makes
		/// the Get* lookups fall back to the defaults.
		/// </summary>
		private ProviderWrapper nodePlacerProvider;

		private ProviderWrapper portAssignmentProvider;

		private ProviderWrapper childComparatorProvider;

		private ProviderWrapper sourcePortConstraintProvider;

		private ProviderWrapper targetPortConstraintProvider;

		/// <summary>
		/// Graph being laid out; ApplyLayout sets it and clears it in its final cleanup.
		/// </summary>
		protected LayoutGraph LayoutGraph;

		private ILayoutStage defaultNodePlacer;

		private ILayoutStage defaultLeafPlacer;

		private IEdgeRouter defaultPortAssignment;

		private System.Collections.IComparer defaultChildComparator;

		private bool integratedNodeLabeling;

		private bool integratedEdgeLabeling;

		/// <summary>
		/// Spacing passed to LabelSidePlacer.PlaceLabels when edge labels are integrated.
		/// </summary>
		private double labelSpacing = 2.0;

		/// <summary>
		/// Maps a tree node to the groups for which it is the lowest common ancestor of their
		/// members. groupAncestorMap holds the reverse link, from group to that node.
		/// </summary>
		private IMutableStore groupMembersMap;

		private IMutableStore groupAncestorMap;

		/// <summary>
		/// Built only in runs where grouping applies and reset to null at the start of each run;
		/// WrapForGroups does nothing while it is null.
		/// </summary>
		private GroupTree groupTree;

		private bool groupingSupported = true;

		/// <summary>
		/// The setter also sets HideGroupNodes to the opposite value, so disabling grouping hides
		/// group nodes.
		/// </summary>
		public virtual bool GroupingSupported
		{
			get
			{
				return this.groupingSupported;
			}
			set
			{
				this.groupingSupported = value;
				this.HideGroupNodes = !value;
			}
		}

		public virtual ILayoutStage DefaultNodePlacer
		{
			get
			{
				return this.defaultNodePlacer;
			}
			set
			{
				this.defaultNodePlacer = value;
			}
		}

		public virtual ILayoutStage DefaultLeafPlacer
		{
			get
			{
				return this.defaultLeafPlacer;
			}
			set
			{
				this.defaultLeafPlacer = value;
			}
		}

		public virtual IEdgeRouter DefaultPortAssignment
		{
			get
			{
				return this.defaultPortAssignment;
			}
			set
			{
				this.defaultPortAssignment = value;
			}
		}

		public virtual System.Collections.IComparer DefaultChildComparator
		{
			get
			{
				return this.defaultChildComparator;
			}
			set
			{
				this.defaultChildComparator = value;
			}
		}

		/// <summary>
		/// Each change to a labeling flag reruns ConfigureLabelLayouter, keeping the label layouter
		/// in step with both flags.
		/// </summary>
		public virtual bool IntegratedNodeLabeling
		{
			get
			{
				return this.integratedNodeLabeling;
			}
			set
			{
				this.integratedNodeLabeling = value;
				this.ConfigureLabelLayouter();
			}
		}

		public virtual bool IntegratedEdgeLabeling
		{
			get
			{
				return this.integratedEdgeLabeling;
			}
			set
			{
				this.integratedEdgeLabeling = value;
				this.ConfigureLabelLayouter();
			}
		}

		/// <summary>
		/// Writable port constraint maps; they are valid only during ApplyLayout while the wrappers
		/// exist.
		/// </summary>
		protected virtual IBackingMap SourcePortConstraintDataAcceptor
		{
			get
			{
				return (IBackingMap)this.sourcePortConstraintProvider.WrappingProvider;
			}
		}

		protected virtual IBackingMap TargetPortConstraintDataAcceptor
		{
			get
			{
				return (IBackingMap)this.targetPortConstraintProvider.WrappingProvider;
			}
		}

		static GenericTreeLayouter()
		{
			GenericTreeLayouter.NodePlacerKey = "y.layout.tree.GenericTreeLayouter.NODE_PLACER_DPKEY";
			GenericTreeLayouter.PortAssignmentKey = "y.layout.tree.GenericTreeLayouter.PORT_ASSIGNMENT_DPKEY";
			GenericTreeLayouter.ChildComparatorKey = "y.layout.tree.GenericTreeLayouter.CHILD_COMPARATOR_DPKEY";
		}

		/// <summary>
		/// Defaults: TreeNodePlacer for inner nodes, LabelPlacer for leaves, EdgeAnchorer for
		/// ports, and no child sorting.
		/// </summary>
		public GenericTreeLayouter()
		{
			this.defaultLeafPlacer = new LabelPlacer();
			this.nodeShapeProvider = new GenericTreeLayouter.NodeLayoutCreator(this);
			this.shapeProvider = new GenericTreeLayouter.ShapeOriginProvider(this);
			this.defaultChildComparator = null;
			this.defaultPortAssignment = new EdgeAnchorer();
			this.defaultNodePlacer = new TreeNodePlacer();
			this.HideGroupNodes = !this.GroupingSupported;
		}

		/// <summary>
		/// Group nodes are hidden for the tree test because they are not part of the tree. A graph
		/// that is empty only after hiding them still passes, and the hidden nodes are restored
		/// before returning.
		/// </summary>
		public override bool CanApplyLayout(LayoutGraph graph)
		{
			if (graph == null)
			{
				return false;
			}
			GraphMutator hider = null;
			bool hasGroupNodes = false;
			if (this.groupingSupported && GroupTree.IsGrouped(graph))
			{
				hider = new GraphMutator(graph);
				ITypedAccessor groupProvider = graph.GetDataProvider(DataKeys.GroupDpKey);
				INodeCursor cursor = graph.GetNodeCursor();
				while (cursor.IsValid)
				{
					Vertex node = cursor.Node;
					if (groupProvider.GetBoolValue(node))
					{
						hider.AddVertex(node);
						hasGroupNodes = true;
					}
					cursor.Advance();
				}
			}
			bool result = (!graph.Empty || hasGroupNodes) && TreeAlgorithms.IsTreeByTraversal(graph);
			if (hider != null)
			{
				hider.ProcessPending();
			}
			return result;
		}

		/// <summary>
		/// Walks the group hierarchy from its root, descending only into group nodes. A group is
		/// added before any group nested in it, so reversing the list puts every nested group ahead
		/// of the group that contains it. WrapForGroups depends on that order to wrap inner groups
		/// first.
		/// </summary>
		private NodeList CollectGroupNodes(GroupTree tree)
		{
			NodeList groupNodes = new NodeList();
			NodeList pending = tree.GetChildren(tree.Root);
			while (!pending.Empty)
			{
				Vertex node = pending.PopNode();
				if (tree.IsGroupNode(node))
				{
					groupNodes.Add(node);
					pending.AddAll(tree.GetChildren(node));
				}
			}
			groupNodes.Reverse();
			return groupNodes;
		}

		/// <summary>
		/// Steps in order: hide groups, check the tree, reverse the tree edges, and map groups to
		/// ancestors. Then create placer contexts, adjust layers for insets and compute positions.
		/// Finally restore the edges and groups and fit group bounds around their members.
		/// </summary>
		public override void ApplyLayout(LayoutGraph graph)
		{
			bool grouped = GroupTree.IsGrouped(graph) && this.groupingSupported;
			this.groupTree = null;
			NodeList groupNodes = null;
			GraphMutator hider = null;
			if (grouped)
			{
				this.groupTree = new GroupTree(graph);
				groupNodes = this.CollectGroupNodes(this.groupTree);
				hider = new GraphMutator(graph);
				hider.AddVertices(groupNodes);
			}
			// With only group nodes there is nothing to place, so they are shown again and the
			// graph is left as it was.
			if (grouped && graph.Empty && !groupNodes.Empty)
			{
				hider.ProcessPending();
				return;
			}
			// Hidden groups are restored before throwing, so a rejected graph keeps its group
			// nodes.
			if (!this.CanApplyLayout(graph))
			{
				if (grouped)
				{
					hider.ProcessPending();
				}
				throw new zaldaNia.yFiles.Algorithms.InvalidGraphStructureException("Graph is not a tree");
			}
			this.LayoutGraph = graph;
			this.shapeMap = graph.CreateNodeMap();
			this.placementMap = graph.CreateNodeMap();
			try
			{
				this.nodePlacerProvider = ProviderWrapper.CreateForView(graph, GenericTreeLayouter.NodePlacerKey);
				this.portAssignmentProvider = ProviderWrapper.CreateForView(graph, GenericTreeLayouter.PortAssignmentKey);
				this.childComparatorProvider = ProviderWrapper.CreateForView(graph, GenericTreeLayouter.ChildComparatorKey);
				this.sourcePortConstraintProvider = ProviderWrapper.CreateForProvider(graph, PortConstraintKeys.SourcePortConstraintKey);
				this.targetPortConstraintProvider = ProviderWrapper.CreateForProvider(graph, PortConstraintKeys.TargetPortConstraintKey);
				// RestorePortConstraints runs here and again in the finally block. Each call
				// reverses the edges it walks, with their routes, and swaps their source and
				// target port constraints.
				EdgeList2 reversedEdges = this.ExtractSpanningEdges();
				this.RestorePortConstraints(reversedEdges);
				try
				{
					Vertex root = TreeAlgorithms.FindRootNode(graph);
					if (grouped)
					{
						// Each group is attached to the lowest tree node above all its non-group
						// members, and that node's placer is later wrapped per group in
						// WrapForGroups. A group without non-group members gets no entry.
						IMutableStore depthMap = this.ComputeNodeDepths(graph, root);
						this.groupMembersMap = graph.CreateNodeMap();
						this.groupAncestorMap = graph.CreateNodeMap();
						INodeCursor cursor = groupNodes.GetNodeCursor();
						while (cursor.IsValid)
						{
							Vertex groupNode = cursor.Node;
							NodeList descendants = this.GetNonGroupDescendants(groupNode, this.groupTree);
							if (!descendants.Empty)
							{
								Vertex ancestor = GenericTreeLayouter.FindCommonAncestorOfAll(root, descendants, depthMap);
								this.groupAncestorMap.SetObject(groupNode, ancestor);
								if (this.groupMembersMap.GetValue(ancestor) == null)
								{
									NodeList members = new NodeList(groupNode);
									this.groupMembersMap.SetObject(ancestor, members);
								}
								else
								{
									NodeList members = (NodeList)this.groupMembersMap.GetValue(ancestor);
									members.Add(groupNode);
								}
							}
							cursor.Advance();
						}
					}
					// Contexts are created before placement; each one receives the placer, port
					// and comparator data views that the following steps read.
					IObjectList contexts = this.CreateContexts(root, graph);
					// Insets are only applied when group nodes exist and layer data are present.
					if (grouped && !groupNodes.Empty && graph.GetDataProvider(LayeredNodePlacer.DistanceKey) != null)
					{
						this.AdjustLayersForGroupInsets(groupNodes);
					}
					this.CalculateLayout(root);
					this.FinishContexts(graph, contexts);
				}
				finally
				{
					// Runs even after a failure, and CollinearBendRemover then processes the
					// graph.
					this.RestorePortConstraints(reversedEdges);
					new CollinearBendRemover().Apply(graph);
				}
			}
			finally
			{
				// Groups are shown again before their bounds are computed around the laid-out
				// members.
				if (grouped)
				{
					hider.ProcessPending();
					new GroupLayouting.CompositeLayouter(null, new GenericTreeLayouter.GroupBoundsDecorator(new DefaultGroupBoundsCalculator())).Apply(graph);
					graph.RegisterNodeMap(this.groupMembersMap);
					graph.RegisterNodeMap(this.groupAncestorMap);
				}
				// Nulling the wrappers sends later Get* calls back to the defaults.
				this.portAssignmentProvider.Dispose();
				this.portAssignmentProvider = null;
				this.nodePlacerProvider.Dispose();
				this.nodePlacerProvider = null;
				this.sourcePortConstraintProvider.Dispose();
				this.sourcePortConstraintProvider = null;
				this.targetPortConstraintProvider.Dispose();
				this.targetPortConstraintProvider = null;
				this.childComparatorProvider.Dispose();
				this.childComparatorProvider = null;
				this.LayoutGraph.RegisterNodeMap(this.placementMap);
				this.LayoutGraph.RegisterNodeMap(this.shapeMap);
				this.placementMap = null;
				this.shapeMap = null;
				this.LayoutGraph = null;
			}
		}

		/// <summary>
		/// For each group with insets, its members in the smallest layer index get the top inset
		/// and those in the largest get the bottom inset, summed over nested groups. Example: top
		/// 10 and bottom 5 with members in layers 2, 2 and 4 add 10 to both layer-2 nodes and 5 to
		/// the layer-4 node. Then each node whose placer, unwrapped from one GroupedNodePlacer, is
		/// a LayeredNodePlacer registers its subtree with its layer using these paddings.
		/// </summary>
		private void AdjustLayersForGroupInsets(NodeList groupNodes)
		{
			ITypedAccessor layerProvider = this.LayoutGraph.GetDataProvider(LayeredNodePlacer.DistanceKey);
			ITypedAccessor insetsProvider = this.LayoutGraph.GetDataProvider(DataKeys.GroupNodeInsetsDpKey);
			if (layerProvider != null && insetsProvider != null)
			{
				IMutableStore topInsets = MapFactory.NodeMapFromDoubles(new double[this.LayoutGraph.NodeCount]);
				IMutableStore bottomInsets = MapFactory.NodeMapFromDoubles(new double[this.LayoutGraph.NodeCount]);
				INodeCursor groupCursor = groupNodes.GetNodeCursor();
				while (groupCursor.IsValid)
				{
					Vertex groupNode = groupCursor.Node;
					Insets insets = UtilityHelpers.AsSyncToken(insetsProvider.GetValue(groupNode));
					if (insets != null)
					{
						int minLayer = 2147483647;
						int maxLayer = int.MinValue;
						NodeList topNodes = new NodeList();
						NodeList bottomNodes = new NodeList();
						NodeList descendants = this.GetNonGroupDescendants(groupNode, this.groupTree);
						INodeCursor descendantCursor = descendants.GetNodeCursor();
						while (descendantCursor.IsValid)
						{
							Vertex node = descendantCursor.Node;
							LayeredNodePlacer.Layer layer = (LayeredNodePlacer.Layer)layerProvider.GetValue(node);
							if (layer != null)
							{
								// Ties are all kept, and a strictly larger index restarts the
								// list. If all members share one layer, the same nodes land in
								// both lists.
								if (layer.GetIndex() >= maxLayer)
								{
									if (layer.GetIndex() > maxLayer)
									{
										maxLayer = layer.GetIndex();
										bottomNodes.Clear();
									}
									bottomNodes.Add(node);
								}
								if (layer.GetIndex() <= minLayer)
								{
									if (layer.GetIndex() < minLayer)
									{
										minLayer = layer.GetIndex();
										topNodes.Clear();
									}
									topNodes.Add(node);
								}
							}
							descendantCursor.Advance();
						}
						INodeCursor topCursor = topNodes.GetNodeCursor();
						while (topCursor.IsValid)
						{
							Vertex node = topCursor.Node;
							topInsets.SetDouble(node, topInsets.GetDoubleValue(node) + insets.top);
							topCursor.Advance();
						}
						INodeCursor bottomCursor = bottomNodes.GetNodeCursor();
						while (bottomCursor.IsValid)
						{
							Vertex node = bottomCursor.Node;
							bottomInsets.SetDouble(node, bottomInsets.GetDoubleValue(node) + insets.bottom);
							bottomCursor.Advance();
						}
					}
					groupCursor.Advance();
				}
				INodeCursor cursor = this.LayoutGraph.GetNodeCursor();
				while (cursor.IsValid)
				{
					Vertex node = cursor.Node;
					LayeredNodePlacer.Layer layer = (LayeredNodePlacer.Layer)layerProvider.GetValue(node);
					if (layer != null)
					{
						ILayoutStage placer = this.GetNodePlacer(node);
						if (placer is GroupedNodePlacer)
						{
							placer = ((GroupedNodePlacer)placer).GetInnerPlacer();
						}
						if (placer is LayeredNodePlacer)
						{
							layer.AddSubtree(node, this, ((LayeredNodePlacer)placer).ModificationMatrix, topInsets.GetDoubleValue(node), bottomInsets.GetDoubleValue(node));
						}
					}
					cursor.Advance();
				}
			}
		}

		/// <summary>
		/// Depth is the breadth-first layer index counted from the root; FindCommonAncestor uses it
		/// to bring two nodes to the same level.
		/// </summary>
		private IMutableStore ComputeNodeDepths(Graph2 graph, Vertex root)
		{
			IMutableStore depthMap = MapFactory.NodeMapFromInts(new int[graph.NodeCount]);
			NodeList[] layers = BreadthFirstLayers.ComputeLayers(graph, new NodeList(root));
			for (int i = 0; i < layers.Length; i++)
			{
				INodeCursor cursor = layers[i].GetNodeCursor();
				while (cursor.IsValid)
				{
					depthMap.SetInt(cursor.Node, i);
					cursor.Advance();
				}
			}
			return depthMap;
		}

		/// <summary>
		/// Lowest common ancestor: the deeper node climbs parent edges until both depths match,
		/// then both climb together until they meet. Each non-root node must have its parent as the
		/// source of FirstInEdge. Example: depths 1 and 3 lift the second node twice before the
		/// joint climb.
		/// </summary>
		private static Vertex FindCommonAncestor(Vertex first, Vertex second, IMutableStore depthMap)
		{
			if (first == second)
			{
				return first;
			}
			Vertex firstAncestor = first;
			Vertex secondAncestor = second;
			while (depthMap.GetIntValue(firstAncestor) < depthMap.GetIntValue(secondAncestor))
			{
				secondAncestor = secondAncestor.FirstInEdge.Source;
			}
			while (depthMap.GetIntValue(firstAncestor) > depthMap.GetIntValue(secondAncestor))
			{
				firstAncestor = firstAncestor.FirstInEdge.Source;
			}
			while (firstAncestor != secondAncestor)
			{
				firstAncestor = firstAncestor.FirstInEdge.Source;
				secondAncestor = secondAncestor.FirstInEdge.Source;
			}
			return firstAncestor;
		}

		/// <summary>
		/// Folds the pair search over the list and stops once the root is reached, since no lower
		/// ancestor can follow. The first step pairs the first node with itself.
		/// </summary>
		private static Vertex FindCommonAncestorOfAll(Vertex root, NodeList nodes, IMutableStore depthMap)
		{
			Vertex ancestor = nodes.GetFirstNode();
			INodeCursor cursor = nodes.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				ancestor = GenericTreeLayouter.FindCommonAncestor(ancestor, node, depthMap);
				if (ancestor == root)
				{
					return root;
				}
				cursor.Advance();
			}
			return ancestor;
		}

		/// <summary>
		/// Members of a group at any depth, with nested group nodes removed.
		/// </summary>
		private NodeList GetNonGroupDescendants(Vertex groupNode, GroupTree tree)
		{
			NodeList descendants = tree.GetDescendants(groupNode);
			NodeList result = new NodeList();
			INodeCursor cursor = descendants.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				if (!tree.IsGroupNode(node))
				{
					result.Add(node);
				}
				cursor.Advance();
			}
			return result;
		}

		/// <summary>
		/// Three passes over the children-first order. Pass one, root first, sorts each parent's
		/// children and lets its placer prepare. Pass two, children first, saves the child origins,
		/// builds the node's shape, then turns the saved origins into the distance the placer moved
		/// each child. Pass three, root first, adds the parent's accumulated move to each node's
		/// own move and applies it.
		/// </summary>
		private void CalculateLayout(Vertex root)
		{
			Vertex[] order = this.GetBottomUpOrder(root);
			for (int i = order.Length - 1; i >= 0; i--)
			{
				Vertex node = order[i];
				if (node.OutDegree > 0)
				{
					System.Collections.IComparer comparer = this.GetChildComparator(node);
					if (comparer != null)
					{
						node.SortOutEdges(comparer);
					}
					this.GetNodePlacer(node).Prepare(node, this.placementMap);
				}
			}
			for (int j = 0; j < order.Length; j++)
			{
				Vertex node = order[j];
				this.StoreChildOrigins(node);
				GenericTreeLayouter.SubtreeShape shape = this.CreateShape(node);
				this.shapeMap.SetObject(node, shape);
				this.ComputeChildOffsets(node);
			}
			// Example: if P moved by (10,0) under its parent and C by (5,3) under P, C's delta
			// becomes (15,3). C's shape is translated by P's (10,0) because its own move already
			// happened. Bends on C's outgoing edges, set before C moved, shift by the full (15,3).
			for (int k = order.Length - 1; k >= 0; k--)
			{
				double dx = 0.0;
				double dy = 0.0;
				Vertex node = order[k];
				// The root has no parent, so it is translated by (0,0) and its delta stays 0.
				if (node != root)
				{
					Vertex parent = node.FirstInEdge.Source;
					GenericTreeLayouter.SubtreeShape parentShape = this.GetShape(parent);
					dx = parentShape.DeltaX;
					dy = parentShape.DeltaY;
				}
				GenericTreeLayouter.SubtreeShape shape = this.GetShape(node);
				shape.DeltaX += dx;
				shape.DeltaY += dy;
				this.MoveSubtree(node, dx, dy);
			}
		}

		/// <summary>
		/// Depth-first from the root, since PopLast takes the newest entry. A placer may return
		/// null for no context. AddFirst keeps the newest context first, so FinishContexts resets
		/// them in reverse creation order.
		/// </summary>
		private IObjectList CreateContexts(Vertex root, LayoutGraph graph)
		{
			ObjectLinkedList contexts = new ObjectLinkedList();
			ObjectLinkedList queue = new ObjectLinkedList();
			queue.Add(root);
			while (!queue.Empty)
			{
				Vertex node = (Vertex)queue.PopLast();
				ILayoutContext context = this.GetNodePlacer(node).CreateContext(this, graph, node);
				if (context != null)
				{
					context.Apply(this.nodePlacerProvider.DataMapView, this.portAssignmentProvider.DataMapView, this.childComparatorProvider.DataMapView);
					contexts.AddFirst(context);
				}
				// Children are pushed in out-edge order, so the last child is visited first.
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					queue.Add(edge.Target);
				}
			}
			return contexts;
		}

		private void FinishContexts(LayoutGraph graph, IObjectList contexts)
		{
			this.TranslateEdgeLabels(graph);
			IObjectIterator iterator = contexts.GetIterator();
			while (iterator.HasNext)
			{
				ILayoutContext context = (ILayoutContext)iterator.Next();
				if (context != null)
				{
					context.Reset();
				}
			}
		}

		/// <summary>
		/// Adds the target node's top-left corner to each edge label position. It runs only with
		/// integrated edge labeling and an edge label data provider.
		/// </summary>
		private void TranslateEdgeLabels(LayoutGraph graph)
		{
			if (!this.integratedEdgeLabeling)
			{
				return;
			}
			ITypedAccessor labelProvider = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
			if (labelProvider == null)
			{
				return;
			}
			IEdgeCursor cursor = graph.GetEdgeCursor();
			LabelCandidate2[] labels;
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				IRectangle targetLayout = graph.GetNodeLayout(edge.Target);
				labels = (LabelCandidate2[])labelProvider.GetValue(edge);
				if (labels != null)
				{
					for (int i = 0; i < labels.Length; i++)
					{
						LabelCandidate2 label = labels[i];
						double x = label.X;
						double y = label.Y;
						label.SetPosition(x + targetLayout.X, y + targetLayout.Y);
					}
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Must run before the node's shape is created: it saves each child's origin so
		/// ComputeChildOffsets can measure how far the placer moved the child.
		/// </summary>
		private void StoreChildOrigins(Vertex node)
		{
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				Vertex child = edge.Target;
				GenericTreeLayouter.SubtreeShape shape = this.GetShape(child);
				shape.DeltaX = shape.OriginX;
				shape.DeltaY = shape.OriginY;
			}
		}

		private void ComputeChildOffsets(Vertex node)
		{
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				Vertex child = edge.Target;
				GenericTreeLayouter.SubtreeShape shape = this.GetShape(child);
				// Example: an origin of 20 before placement and 35 after gives DeltaX 15.
				shape.DeltaX = shape.OriginX - shape.DeltaX;
				shape.DeltaY = shape.OriginY - shape.DeltaY;
			}
		}

		protected virtual GenericTreeLayouter.SubtreeShape GetShape(Vertex node)
		{
			return (GenericTreeLayouter.SubtreeShape)this.shapeMap.GetValue(node);
		}

		/// <summary>
		/// Translates the shape by (dx, dy), the parent's accumulated move, but shifts the bends of
		/// outgoing edges by the node's own total DeltaX/DeltaY.
		/// </summary>
		private void MoveSubtree(Vertex node, double dx, double dy)
		{
			GenericTreeLayouter.SubtreeShape shape = this.GetShape(node);
			shape.Translate(dx, dy);
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				IPathLayout path = this.LayoutGraph.GetEdgeLayout(edge);
				for (int i = 0; i < path.GetPointCount(); i++)
				{
					Point2 point = path.GetPoint(i);
					path.SetPoint(i, point.XCoord + shape.DeltaX, point.YCoord + shape.DeltaY);
				}
			}
		}

		protected virtual GenericTreeLayouter.SubtreeShape CreateShape(Vertex node)
		{
			IEdgeRouter portAssignment = this.GetPortAssignment(node);
			ILayoutStage placer = this.GetNodePlacer(node);
			// Ports are assigned before the placer computes, so the placer works with the assigned
			// ports. With integrated edge labeling, labels are then placed against the resulting
			// shape.
			portAssignment.Route(this.LayoutGraph, node);
			GenericTreeLayouter.SubtreeShape result = placer.Compute(this.nodeShapeProvider, this.shapeProvider, this.LayoutGraph, node, (LayerPlacement)this.placementMap.GetIntValue(node));
			if (this.IntegratedEdgeLabeling)
			{
				LabelSidePlacer labelPlacer = new LabelSidePlacer(node, this.LayoutGraph);
				labelPlacer.PlaceLabels(result, (sbyte)this.placementMap.GetIntValue(node), this.labelSpacing);
			}
			return result;
		}

		/// <summary>
		/// A per-node value wins; otherwise the default is used, including outside a run when the
		/// wrapper is null.
		/// </summary>
		protected virtual IEdgeRouter GetPortAssignment(Vertex node)
		{
			if (this.portAssignmentProvider != null)
			{
				IEdgeRouter portAssignment = (IEdgeRouter)this.portAssignmentProvider.GetValue(node);
				if (portAssignment != null)
				{
					return portAssignment;
				}
			}
			return this.defaultPortAssignment;
		}

		protected virtual System.Collections.IComparer GetChildComparator(Vertex node)
		{
			if (this.childComparatorProvider != null)
			{
				System.Collections.IComparer comparer = (System.Collections.IComparer)this.childComparatorProvider.GetValue(node);
				if (comparer != null)
				{
					return comparer;
				}
			}
			return this.defaultChildComparator;
		}

		/// <summary>
		/// Lookup order: the provider value, then the default node placer for nodes with children,
		/// then the leaf placer. Whichever is found is wrapped for any groups owned by the node.
		/// </summary>
		protected virtual ILayoutStage GetNodePlacer(Vertex node)
		{
			ILayoutStage placer = null;
			if (this.nodePlacerProvider != null)
			{
				placer = (ILayoutStage)this.nodePlacerProvider.GetValue(node);
			}
			if (placer != null)
			{
				return this.WrapForGroups(node, placer);
			}
			if (node.OutDegree > 0)
			{
				return this.WrapForGroups(node, this.defaultNodePlacer);
			}
			return this.WrapForGroups(node, this.defaultLeafPlacer);
		}

		/// <summary>
		/// Nests one GroupedNodePlacer per group whose lowest common ancestor is this node. The
		/// first group in the list wraps the plain placer and is wrapped in turn by the next. By
		/// CollectGroupNodes order, an inner group comes before its outer one.
		/// </summary>
		private ILayoutStage WrapForGroups(Vertex node, ILayoutStage placer)
		{
			if (this.groupTree != null && this.groupMembersMap != null && this.groupMembersMap.GetValue(node) != null)
			{
				ITypedAccessor insetsProvider = this.LayoutGraph.GetDataProvider(DataKeys.GroupNodeInsetsDpKey);
				NodeList groupNodes = (NodeList)this.groupMembersMap.GetValue(node);
				ILayoutStage wrapped = null;
				INodeCursor cursor = groupNodes.GetNodeCursor();
				while (cursor.IsValid)
				{
					Vertex groupNode = cursor.Node;
					object insetsValue = (insetsProvider == null) ? null : insetsProvider.GetValue(groupNode);
					Insets insets = UtilityHelpers.AsSyncToken(insetsValue);
					NodeList descendants = this.groupTree.GetDescendants(groupNode);
					if (wrapped == null)
					{
						wrapped = new GroupedNodePlacer(placer, groupNode, descendants, this.shapeMap, this.groupAncestorMap, insets);
					}
					else
					{
						wrapped = new GroupedNodePlacer(wrapped, groupNode, descendants, this.shapeMap, this.groupAncestorMap, insets);
					}
					cursor.Advance();
				}
				return wrapped;
			}
			return placer;
		}

		/// <summary>
		/// Builds the shape around the node's layout box; with integrated node labeling,
		/// LabelSidePlacer.ShiftLabels then works on that shape.
		/// </summary>
		protected internal virtual GenericTreeLayouter.SubtreeShape CreateNodeShape(Vertex node)
		{
			IRectangle nodeLayout = this.LayoutGraph.GetNodeLayout(node);
			GenericTreeLayouter.SubtreeShape shape = new GenericTreeLayouter.SubtreeShape(node, nodeLayout);
			if (this.integratedNodeLabeling)
			{
				LabelSidePlacer labelPlacer = new LabelSidePlacer(node, this.LayoutGraph);
				labelPlacer.ShiftLabels(shape);
			}
			return shape;
		}

		/// <summary>
		/// Builds a children-first order by counting unprocessed children: leaves start on a stack,
		/// and a parent is pushed when its last child is popped, so each node follows all its
		/// children and the root comes last. remainingChildren is indexed by node Index. Example:
		/// node array R,A,B,C with A and B under R and C under B. The stack starts as [A, C].
		/// Popping C pushes B, popping B lowers R to 1, and popping A pushes R. The result is
		/// C,B,A,R.
		/// </summary>
		protected virtual Vertex[] GetBottomUpOrder(Vertex root)
		{
			IObjectList queue = new ObjectList(this.LayoutGraph.NodeTally);
			int[] remainingChildren = new int[this.LayoutGraph.NodeTally];
			Vertex[] nodes = this.LayoutGraph.GetNodeArray();
			for (int i = 0; i < nodes.Length; i++)
			{
				int outDegree = nodes[i].OutDegree;
				remainingChildren[i] = outDegree;
				if (outDegree == 0)
				{
					queue.Add(nodes[i]);
				}
			}
			int count = 0;
			while (!queue.Empty)
			{
				// Removing the last element makes the queue a stack.
				Vertex node = (Vertex)queue.Remove(queue.Count - 1);
				if (node != root)
				{
					Vertex parent = node.FirstInEdge.Source;
					if (--remainingChildren[parent.Index] == 0)
					{
						queue.Add(parent);
					}
				}
				// The order is written into the same array the nodes came from; the stack already
				// holds the references it needs.
				nodes[count++] = node;
			}
			// A mismatch means some node was never reached from the leaves, such as a parent whose
			// child count never dropped to zero.
			if (count != this.LayoutGraph.NodeTally)
			{
				throw new System.Exception("Not all nodes found!");
			}
			return nodes;
		}

		/// <summary>
		/// Reverses each edge returned by GetTreeEdges and returns the list for
		/// RestorePortConstraints.
		/// </summary>
		protected virtual EdgeList2 ExtractSpanningEdges()
		{
			EdgeList2 edges = TreeAlgorithms.GetTreeEdges(this.LayoutGraph);
			IEdgeCursor cursor = edges.GetCursor2();
			while (cursor.IsValid)
			{
				this.LayoutGraph.ReverseEdge(cursor.Edge);
				cursor.Advance();
			}
			return edges;
		}

		/// <summary>
		/// Constraints are read after the route is reversed but before the edge is, then stored
		/// swapped, so each constraint stays with the same physical end of the edge across the
		/// reversal.
		/// </summary>
		protected virtual void RestorePortConstraints(EdgeList2 edges)
		{
			ChainLink cell = edges.FirstCell;
			while (cell != null)
			{
				Edge edge = (Edge)cell.Info;
				LayoutUtilities.ReverseEdgePath(this.LayoutGraph.GetEdgeLayout(edge));
				App.Maps.PortSide sourceConstraint = App.Maps.PortSide.GetSourceConstraint(this.LayoutGraph, edge);
				App.Maps.PortSide targetConstraint = App.Maps.PortSide.GetTargetConstraint(this.LayoutGraph, edge);
				this.LayoutGraph.ReverseEdge(edge);
				this.SourcePortConstraintDataAcceptor.SetObject(edge, targetConstraint);
				this.TargetPortConstraintDataAcceptor.SetObject(edge, sourceConstraint);
				cell = cell.GetPrevious();
			}
		}

		/// <summary>
		/// With neither labeling flag set, the label layouter is switched off. Otherwise a new
		/// LabelLayoutTranslator is installed that translates and writes back edge labels and
		/// translates node labels according to the flags.
		/// </summary>
		private void ConfigureLabelLayouter()
		{
			if (!this.integratedEdgeLabeling && !this.integratedNodeLabeling)
			{
				this.LabelLayouterEnabled = false;
				return;
			}
			this.LabelLayouter = new LabelLayoutTranslator();
			ICoreLayouterHolder labelLayouter = this.LabelLayouter;
			if (labelLayouter is LabelLayoutTranslator)
			{
				((LabelLayoutTranslator)labelLayouter).TranslateEdgeLabels = this.integratedEdgeLabeling;
				((LabelLayoutTranslator)labelLayouter).WriteBackEdgeLabels = this.integratedEdgeLabeling;
				((LabelLayoutTranslator)labelLayouter).TranslateNodeLabels = this.integratedNodeLabeling;
				this.LabelLayouterEnabled = true;
				return;
			}
			throw new System.InvalidOperationException("No LabelLayoutTranslator registered");
		}
	}
}
