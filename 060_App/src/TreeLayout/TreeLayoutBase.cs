namespace TreeLayout
{
	using System;
	using System.Text;
	using ObjectList = GraphLayout.ObjectList;
	using ArraySorter = GraphLayout.ArraySorter;
	using CollectionUtils = GraphLayout.CollectionUtils;
	using BoxExtent = GraphLayout.BoxExtent;
	using EdgeLayoutPath = GraphLayout.EdgeRouting.EdgeLayoutPath;
	using EdgeEndpointPair = GraphLayout.EdgeRouting.EdgeEndpointPair;
	using Edge = GraphAlgorithms.Edge;
	using Vertex = GraphAlgorithms.Vertex;
	using ITypedAccessor = GraphAlgorithms.ITypedAccessor;
	using IBackingMap = GraphAlgorithms.IBackingMap;
	using IObjectIterator = Collections.IObjectIterator;
	using IObjectList = Collections.IObjectList;
	using Point2 = App.Geometry.Point2;
	using LayoutGraph = App.Maps.LayoutGraph;
	using SideKind = App.Maps.SideKind;
	using ILabelLayoutHost = App.Maps.ILabelLayoutHost;
	using RectangleBase = Geometry.RectangleBase;
	using FrameRectangle = Geometry.RectangleBase.FrameRectangle;

	/// <summary>
	/// Provides the basis for a tree layout.
	/// 
	/// <para>
	/// All precedences passed to specialized methods are: -1 (no knowledge), -2 (last) and
	/// 0-3 for the respective graph direction
	/// </para>
	/// 
	/// <para>
	/// It expects that all layout and port settings have been made in the original
	/// coordinate system, e.g. the instance of this class can be thought of as facing
	/// upwards and operating facing upwards as well.
	/// </para>
	/// </summary>
	internal abstract class TreeLayoutBase : ILayoutStage
	{
		/// <summary>
		/// Base implementation supplies no context; callers must handle a null return.
		/// </summary>
		public virtual ILayoutContext CreateContext(GenericTreeLayouter layouter, LayoutGraph layoutGraph, Vertex root)
		{
			return null;
		}

		/// <summary>
		/// Set only for the duration of Prepare or Compute; Prepare resets it to null in its
		/// finally block.
		/// </summary>
		protected LayoutGraph graph;
		/// <summary>
		/// One of the eight OrientationMatrix constants; its inverse must be set, since ports,
		/// sides and precedences all go through GetInverse.
		/// </summary>
		protected readonly OrientationMatrix modificationMatrix;
		protected ITypedAccessor shapeMap;
		protected ITypedAccessor nodeShapeMap;
		protected IObjectList nodeLayouts;

		/// <summary>
		/// Lays out the subtree rooted at the specified node, coming from the specified precedence.
		/// </summary>
		protected abstract LayoutNodeWrapper LayoutSubtree(Vertex node, sbyte precedence);

		/// <summary>
		/// Computes the direction in which the specified node is placed relative to its parent.
		/// </summary>
		protected abstract sbyte ComputeDirection(Vertex node);

		/// <summary>
		/// The distance (in pixels) of the trees.
		/// </summary>
		internal double spacing = 20;

		/// <summary>
		/// Creates a new instance of <see cref="TreeLayoutBase">TreeLayoutBase</see> using
		/// the specified <see cref="TreeLayoutBase.ModificationMatrix">ModificationMatrix</see>. The modification matrix
		/// determines the general layout direction.
		/// 
		/// </summary>
		/// <seealso cref="TreeLayoutBase.ModificationMatrix">ModificationMatrix</seealso>
		protected TreeLayoutBase(OrientationMatrix modificationMatrix)
		{
			this.modificationMatrix = modificationMatrix;
			return;
		}

		/// <summary>
		/// Retrieves the source port location of the given edge, transformed into the
		/// coordinate system of this layout.
		/// <para>
		/// Override this method to easily implement special port locations.
		/// </para>
		/// </summary>
		/// <param name="edge">The edge whose port location is requested.</param>
		/// <returns>The transformed port location.</returns>
		protected virtual Point2 TransformPosition(Edge edge)
		{
			// Only the direction of the port offset survives: TransformPoint maps it to one of the
			// unit vectors or Zero, so an offset of (5, 0) becomes East (1, 0) before the inverse
			// matrix is applied.
			return TreeLayoutBase.TransformPoint(this.modificationMatrix, this.graph.GetSourcePointRel(edge));
		}

		/// <summary>
		/// Creates the layout path of the specified edge.
		/// </summary>
		/// <param name="edge">The edge to be laid out.</param>
		/// <param name="nodeLayout">The layout information of the node the edge belongs to.</param>
		/// <returns>The layout path of the edge.</returns>
		internal virtual EdgeLayoutPath CreateEdgeLayout(Edge edge, LayoutNodeWrapper nodeLayout)
		{
			return new EdgeLayoutPath(this.modificationMatrix, this.graph, edge, nodeLayout);
		}

		internal virtual EdgeEndpointPair CreateEdgeEndpoints(Vertex node, LayoutNodeWrapper nodeLayout)
		{
			// The first element is built from nodeShapeMap, not shapeMap, and is not added to
			// nodeLayouts, unlike CreateAndRegisterNodeLayout.
			return new EdgeEndpointPair(CreateNodeLayout(node), nodeLayout);
		}

		/// <summary>
		/// Retrieves layout information about the specified node and
		/// prepares it for the calculation.
		/// 
		/// Returns a wrapper around the node and layout information.
		/// </summary>
		/// <param name="node">The node to be selected.</param>
		/// <returns>A container object with layout information for the specified node.</returns>
		protected virtual LayoutNodeWrapper CreateNodeLayout(Vertex node)
		{
			// Uses the plain node shape; nothing is registered, so the result is never applied by
			// Compute.
			return new LayoutNodeWrapper(this.modificationMatrix, (GenericTreeLayouter.SubtreeShape)this.nodeShapeMap.GetValue(node));
		}

		protected virtual LayoutNodeWrapper CreateAndRegisterNodeLayout(Vertex node)
		{
			// Every wrapper built here is added to nodeLayouts, so calling it twice for one node
			// registers two wrappers.
			LayoutNodeWrapper @out = new LayoutNodeWrapper(this.modificationMatrix, (GenericTreeLayouter.SubtreeShape)this.shapeMap.GetValue(node));
			this.nodeLayouts.Add(@out);
			return @out;
		}

		/// <summary>
		/// Stores for each child of the specified node the precedence it is connected with,
		/// transformed into the coordinate system of this layout.
		/// </summary>
		/// <param name="node">The node whose children are prepared.</param>
		/// <param name="map">The map receiving the precedences of the children.</param>
		/// <seealso cref="TreeLayoutBase.ModificationMatrix">modification matrix</seealso>
		public virtual void Prepare(Vertex node, IBackingMap map)
		{
			// The graph is needed by ComputeDirection in subclasses and is cleared in the finally
			// block, so Prepare leaves no graph reference behind even if ComputeDirection throws.
			this.graph = (LayoutGraph)node.Graph;
			try
			{
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					Vertex target = edge.Target;
					// Subclasses return -1, -2 or 0-3; any other value makes ApplyModification
					// throw ArgumentException.
					sbyte precedence = ComputeDirection(target);
					sbyte inPrecedence = ApplyModification(precedence);
					map.SetInt(target, inPrecedence);
				}
			}
			finally
			{
				this.graph = null;
			}
			return;
		}

		/// <summary>
		/// Retrieves the side at which the incoming edge of the specified node ends.
		/// 
		/// <para>
		/// This method is used internally by this algorithm.
		/// </para>
		/// </summary>
		/// <param name="node">The node to be checked.</param>
		/// <returns>The side of the incoming edge, transformed into the coordinate system of this layout.</returns>
		protected virtual App.Maps.PortSide GetIncomingSide(Vertex node)
		{
			Edge edge = node.FirstInEdge;
			App.Maps.PortSide result;
			if (edge == null)
			{
				// A node without an incoming edge, or whose edge has no target constraint, reports
				// Any, which TransformSide returns unchanged.
				result = App.Maps.PortSide.ForSide(SideKind.Any);
			}
			else
			{
				result = App.Maps.PortSide.GetTargetConstraint(this.graph, edge);
				if (result == null)
				{
					result = App.Maps.PortSide.ForSide(SideKind.Any);
				}
			}
			return this.TransformSide(result);
		}

		/// <summary>
		/// Only the four single sides are rotated; any other side, such as Any, passes through
		/// untouched because it has no direction to rotate.
		/// </summary>
		private App.Maps.PortSide TransformSide(App.Maps.PortSide side)
		{
			CompassDirection direction;
			if (side.AtNorth)
			{
				direction = CompassDirection.North;
			}
			else if (side.AtEast)
			{
				direction = CompassDirection.East;
			}
			else if (side.AtSouth)
			{
				direction = CompassDirection.South;
			}
			else if (side.AtWest)
			{
				direction = CompassDirection.West;
			}
			else
			{
				return side;
			}
			// The inverse maps from the original coordinate system into this layout's; with
			// Rotate90 the inverse is Rotate270.
			direction = direction.Transform(this.modificationMatrix.GetInverse());
			if (direction.Equals(CompassDirection.North))
			{
				return App.Maps.PortSide.ForSide(SideKind.North);
			}
			if (direction.Equals(CompassDirection.East))
			{
				return App.Maps.PortSide.ForSide(SideKind.East);
			}
			if (direction.Equals(CompassDirection.South))
			{
				return App.Maps.PortSide.ForSide(SideKind.South);
			}
			if (direction.Equals(CompassDirection.West))
			{
				return App.Maps.PortSide.ForSide(SideKind.West);
			}
			// Unreachable while every matrix maps a unit vector to a unit vector, which holds for
			// all eight constants.
			throw new Exception("" + "Should not reach... " + side);
		}

		/// <summary>
		/// Transforms the specified precedence from the original coordinate system into an
		/// incoming precedence in the current modification matrix's coordinate system.
		/// 
		/// <para>
		/// This method is used internally by this algorithm.
		/// </para>
		/// </summary>
		/// <param name="precedence">The specified precedence to be transformed.</param>
		/// <returns>The specified precedence transformed into an incoming precedence.</returns>
		protected virtual sbyte ApplyModification(sbyte precedence)
		{
			// We didn't know where the prec came from
			CompassDirection d1;
			// -1 (unknown) and -2 (last) carry no direction, so they are returned unchanged; 0-3
			// are North, East, South and West.
			switch ((sbyte) precedence)
			{

				case -1:
				{
						return -1;
				}

				case -2:
				{
						return -2;
				}

				case 0:
				{
						d1 = CompassDirection.North;
						break;
				}

				case 1:
				{
						d1 = CompassDirection.East;
						break;
				}

				case 2:
				{
						d1 = CompassDirection.South;
						break;
				}

				case 3:
				{
						d1 = CompassDirection.West;
						break;
				}

				default:
				{
						throw new System.ArgumentException("Not implemented for " + precedence);
				}

			}
			// With Rotate90, North (0,-1) dotted with the columns (0,1) and (-1,0) gives (-1,0),
			// West, so precedence 0 becomes 3.
			CompassDirection d2 = d1.Transform(this.modificationMatrix);
			if (d2.Equals(CompassDirection.North))
			{
				return 0;
			}
			else if (d2.Equals(CompassDirection.East))
			{
				return 1;
			}
			else if (d2.Equals(CompassDirection.South))
			{
				return 2;
			}
			else if (d2.Equals(CompassDirection.West))
			{
				return 3;
			}
			else
			{
				throw new Exception("" + "Should not reach... " + precedence);
			}
		}

		/// <summary>
		/// Transforms the specified precedence with the inverse of the modification matrix.
		/// </summary>
		/// <param name="precedence">A precedence that should be transformed.</param>
		/// <returns>The transformed precedence.</returns>
		protected virtual sbyte ApplyInverseModification(sbyte precedence)
		{
			// We didn't know where the prec came from
			CompassDirection d1;
			switch ((sbyte) precedence)
			{

				case -1:
				{
						return -1;
				}

				case -2:
				{
						return -2;
				}

				case 0:
				{
						d1 = CompassDirection.North;
						break;
				}

				case 1:
				{
						d1 = CompassDirection.East;
						break;
				}

				case 2:
				{
						d1 = CompassDirection.South;
						break;
				}

				case 3:
				{
						d1 = CompassDirection.West;
						break;
				}

				default:
				{
						throw new System.ArgumentException("Not implemented for " + precedence);
				}

			}
			// Uses the inverse matrix, so this undoes ApplyModification: for Rotate90, precedence
			// 3 maps back to 0.
			CompassDirection d2 = d1.Transform(this.modificationMatrix.GetInverse());
			if (d2.Equals(CompassDirection.North))
			{
				return 0;
			}
			else if (d2.Equals(CompassDirection.East))
			{
				return 1;
			}
			else if (d2.Equals(CompassDirection.South))
			{
				return 2;
			}
			else if (d2.Equals(CompassDirection.West))
			{
				return 3;
			}
			else
			{
				throw new Exception("" + "Should not reach... " + precedence);
			}
		}

		/// <summary>
		/// Performs the actual layout calculation of the subtree rooted at the specified node.
		/// </summary>
		/// <param name="nodeShapeMap">Provides the shapes used for plain node layouts.</param>
		/// <param name="shapeMap">Provides the shapes of the nodes to be laid out.</param>
		/// <param name="layoutGraph">Graph to be laid out.</param>
		/// <param name="root">Root node to start with.</param>
		/// <param name="placement">The placement of the root relative to its parent.</param>
		/// <seealso cref="TreeLayoutBase.ModificationMatrix">ModificationMatrix</seealso>
		public virtual GenericTreeLayouter.SubtreeShape Compute(ITypedAccessor nodeShapeMap, ITypedAccessor shapeMap, LayoutGraph layoutGraph, Vertex root, LayerPlacement placement)
		{
			this.shapeMap = shapeMap;
			this.nodeShapeMap = nodeShapeMap;
			this.graph = layoutGraph;
			LayoutNodeWrapper rootLayoutInfo;
			GenericTreeLayouter.SubtreeShape result;
			try
			{
				this.nodeLayouts = new ObjectList();
				// The placement arrives in original coordinates and is turned into this layout's
				// system before the recursion starts.
				rootLayoutInfo = this.LayoutSubtree(root, this.ApplyInverseModification((sbyte) placement));
				// Apply writes the computed positions back before the original-coordinate shape is
				// read.
				rootLayoutInfo.Apply();
				result = rootLayoutInfo.GetOriginalShape();
			}
			finally
			{
				// These assignments clear the fields, so shapeMap, nodeShapeMap and graph
				// hold no references after Compute returns.
				this.shapeMap = null;
				this.nodeShapeMap = null;
				this.graph = null;
			}
			return result;
		}

		/// <summary>
		/// The modification matrix used as user coordinate system.
		/// </summary>
		public virtual OrientationMatrix ModificationMatrix
		{
			get
			{
				return this.modificationMatrix;
			}
		}

		/// <summary>
		/// Returns a nodeinfo comparator matching the direction used for layout. 
		/// </summary>
		public virtual System.Collections.IComparer CreateComparer()
		{
			TreeNodePlacer.ChildComparer comparator;
			// A zero at (0,0) means the matrix swaps axes (a 90/270 rotation or a diagonal
			// reflection), so the comparer is built with true instead of false.
			if (this.modificationMatrix.GetValue(0, 0) == 0)
			{
				comparator = new TreeNodePlacer.ChildComparer(true);
				// A negative column sum means that axis is flipped, so child order is reversed;
				// for Rotate90 column 1 is (-1,0), sum -1.
				if (this.modificationMatrix.GetColumn(1).Sum() < 0)
				{
					comparator.SetDirection(- 1);
				}
			}
			else
			{
				comparator = new TreeNodePlacer.ChildComparer(false);
				if (this.modificationMatrix.GetColumn(0).Sum() < 0)
				{
					comparator.SetDirection(- 1);
				}
			}
			return comparator;
		}

		public static Point2 TransformPoint(OrientationMatrix matrix, Point2 point)
		{
			if (point == null)
			{
				return null;
			}
			// Only unit vectors or Zero map to shared constants; any other offset becomes an ad
			// hoc vector whose components are rotated as-is.
			CompassDirection globalDirection = CompassDirection.FromComponents(point.X, point.Y);
			CompassDirection localDirection = globalDirection.Transform(matrix.GetInverse());
			return new Point2(localDirection.GetComponent(0), localDirection.GetComponent(1));
		}

		/// <summary>
		/// Gets or sets the minimum distance between subtrees and subgraphs respectively.
		/// </summary>
		public virtual double Spacing
		{
			get
			{
				return this.spacing;
			}

			set
			{
				this.spacing = value;
				return;
			}
		}
		public abstract class Alignment
		{
			public static readonly TreeLayoutBase.Alignment Center;
			public static readonly TreeLayoutBase.Alignment Median;
			public static readonly TreeLayoutBase.Alignment Left;
			public static readonly TreeLayoutBase.Alignment Right;
			public static readonly TreeLayoutBase.Alignment LeftEdge;
			public static readonly TreeLayoutBase.Alignment RightEdge;
			public static readonly TreeLayoutBase.Alignment ChildrenMidpoint;
			public static readonly TreeLayoutBase.Alignment[] All;
			protected abstract void Apply(LayoutNodeWrapper node, IObjectList children, RectangleBase bounds, double spacing);

			internal void Align(LayoutNodeWrapper node, IObjectList children, double spacing)
			{
				// Bounds cover all children, so each alignment positions the parent in x against
				// the children's combined extent.
				this.Apply(node, children, Alignment.ComputeBounds(children), spacing);
				return;
			}

			internal void AlignArray(LayoutNodeWrapper node, LayoutNodeWrapper[] children, double spacing)
			{
				this.Align(node, ArraySorter.AsList(children), spacing);
				return;
			}

			protected static RectangleBase ComputeBounds(IObjectList children)
			{
				// Width and height begin at 0 with x and y at MaxValue, so with no children the
				// bounds keep x and y at MaxValue.
				FrameRectangle bounds = new FrameRectangle(double.MaxValue, double.MaxValue, 0, 0);
				IObjectIterator enumerator = children.GetIterator();
				while (enumerator.HasNext)
				{
					LayoutNodeWrapper current = (LayoutNodeWrapper) enumerator.Next();
					double X = current.GetMinX();
					if (X < bounds.x)
					{
						if (bounds.x != double.MaxValue)
						{
							bounds.width += bounds.x - X;
						}
						bounds.x = X;
					}
					double Y = current.GetMinY();
					if (Y < bounds.y)
					{
						bounds.y = Y;
					}
					double X2 = current.GetMaxX();
					if (X2 > bounds.x + bounds.width)
					{
						bounds.width = X2 - bounds.x;
					}
					double Y2 = current.GetMaxY();
					if (Y2 > bounds.y + bounds.height)
					{
						bounds.height = Y2 - bounds.y;
					}
				}
				return bounds;
			}

			protected Alignment()
			{
			}

			static Alignment()
			{
				Center = new TreeLayoutBase.Alignment.CenterAlignment();
				Median = new TreeLayoutBase.Alignment.MedianAlignment();
				Left = new TreeLayoutBase.Alignment.LeftAlignment();
				Right = new TreeLayoutBase.Alignment.RightAlignment();
				LeftEdge = new TreeLayoutBase.Alignment.LeftEdgeAlignment();
				RightEdge = new TreeLayoutBase.Alignment.RightEdgeAlignment();
				ChildrenMidpoint = new TreeLayoutBase.Alignment.ChildrenMidpointAlignment();
				// Median is not included in All.
				All = new TreeLayoutBase.Alignment[]{Center, ChildrenMidpoint, Left, LeftEdge, RightEdge, Right};
				return;
			}

			private sealed class CenterAlignment : TreeLayoutBase.Alignment
			{
				public CenterAlignment()
				{
				}

				protected override void Apply(LayoutNodeWrapper node, IObjectList children, RectangleBase bounds, double spacing)
				{
					node.ShiftX(- node.GetBounds().CenterX + bounds.CenterX);
					return;
				}
			}

			private sealed class MedianAlignment : TreeLayoutBase.Alignment
			{
				public MedianAlignment()
				{
				}

				protected override void Apply(LayoutNodeWrapper node, IObjectList children, RectangleBase bounds, double spacing)
				{
					Vertex vertex = node.GetOriginalShape().GetNode();
					ILabelLayoutHost graph = (ILabelLayoutHost) vertex.Graph;
					double l;
					// With an even count the anchor is the midpoint of the two middle connectors;
					// for 4 children those are at indices 2 and 1. An empty list reads index -1.
					if (children.Count % 2 == 0)
					{
						LayoutNodeWrapper i = (LayoutNodeWrapper) children.GetElementAt(children.Count / 2);
						LayoutNodeWrapper im = (LayoutNodeWrapper) children.GetElementAt(children.Count / 2 - 1);
						l = (i.GetConnectorX() + im.GetConnectorX()) / 2;
					}
					else
					{
						LayoutNodeWrapper im = (LayoutNodeWrapper) children.GetElementAt(children.Count / 2);
						l = im.GetConnectorX();
					}
					// The anchor of the node's own layout, brought into this layout's coordinates,
					// is moved onto the median connector x.
					BoxExtent nodesBounds = new BoxExtent((node.GetModificationMatrix()).GetInverse(), graph.GetNodeLayout(vertex));
					node.ShiftX(- nodesBounds.GetAnchorX() + l);
					return;
				}
			}

			private sealed class LeftAlignment : TreeLayoutBase.Alignment
			{
				public LeftAlignment()
				{
				}

				protected override void Apply(LayoutNodeWrapper node, IObjectList children, RectangleBase bounds, double spacing)
				{
					// Places the node wholly to the left of the children, one spacing away: its
					// right edge ends at bounds.MinX - spacing.
					node.ShiftX(- node.GetMinX() + bounds.MinX - node.GetBounds().Width - spacing);
					return;
				}
			}

			private sealed class RightAlignment : TreeLayoutBase.Alignment
			{
				public RightAlignment()
				{
				}

				protected override void Apply(LayoutNodeWrapper node, IObjectList children, RectangleBase bounds, double spacing)
				{
					// Places the node's left edge one spacing beyond the children's right edge.
					node.ShiftX(- node.GetMinX() + (bounds.MaxX + spacing));
					return;
				}
			}

			private sealed class LeftEdgeAlignment : TreeLayoutBase.Alignment
			{
				public LeftEdgeAlignment()
				{
				}

				protected override void Apply(LayoutNodeWrapper node, IObjectList children, RectangleBase bounds, double spacing)
				{
					node.ShiftX(- node.GetMinX() + bounds.MinX);
					return;
				}
			}

			private sealed class RightEdgeAlignment : TreeLayoutBase.Alignment
			{
				public RightEdgeAlignment()
				{
				}

				protected override void Apply(LayoutNodeWrapper node, IObjectList children, RectangleBase bounds, double spacing)
				{
					// Aligns the node's right edge with the children's right edge.
					node.ShiftX(- node.GetMinX() + bounds.MaxX - node.GetBounds().Width);
					return;
				}
			}

			private sealed class ChildrenMidpointAlignment : TreeLayoutBase.Alignment
			{
				public ChildrenMidpointAlignment()
				{
				}

				protected override void Apply(LayoutNodeWrapper node, IObjectList children, RectangleBase bounds, double spacing)
				{
					OrientationMatrix layoutData = node.GetModificationMatrix();
					Vertex root = node.GetOriginalShape().GetNode();
					ILabelLayoutHost graph = (ILabelLayoutHost) root.Graph;
					double minX = double.MaxValue;
					double maxX = double.MinValue;
					// Reads the children's current node layouts from the graph, not the passed
					// wrappers; with no out edges minX stays MaxValue and the x computed below is
					// not finite.
					for (Edge edge = root.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						Vertex child = edge.Target;
						BoxExtent nodeBounds = new BoxExtent(layoutData.inverse, (graph).GetNodeLayout(child));
						double childX = nodeBounds.GetX();
						double childW = nodeBounds.GetWidth();
						if (childX < minX)
						{
							minX = childX;
						}
						if (childX + childW > maxX)
						{
							maxX = childX + childW;
						}
					}
					double rootW = node.GetWidth();
					// Centers the root over the span of its direct children: children spanning
					// 0..100 with a root width 20 give x = 40.
					double x = (minX + maxX) / 2 - rootW / 2;
					node.ShiftX(- node.GetMinX() + x);
					return;
				}
			}
		}

		/// <summary>
		/// Represents one of 8 transformation matrices that can be used
		/// to modify the user layout coordinate system.
		/// </summary>
		/// <seealso cref="TreeLayoutBase.ModificationMatrix">Matrix</seealso>
		public class OrientationMatrix
		{
			public static readonly TreeLayoutBase.OrientationMatrix Identity;
			public static readonly TreeLayoutBase.OrientationMatrix Rotate90;
			public static readonly TreeLayoutBase.OrientationMatrix Rotate180;
			public static readonly TreeLayoutBase.OrientationMatrix Rotate270;
			public static readonly TreeLayoutBase.OrientationMatrix FlipVertical;
			public static readonly TreeLayoutBase.OrientationMatrix FlipHorizontal;
			public static readonly TreeLayoutBase.OrientationMatrix ReflectAntiDiagonal;
			public static readonly TreeLayoutBase.OrientationMatrix ReflectDiagonal;
			public static readonly IObjectList AllMatrices;
			private readonly double[][] values;

			internal TreeLayoutBase.OrientationMatrix inverse;

			/// <summary>
			/// The transformed direction (to the transformed coordinate system) vectors
			/// for the modification matrix.
			/// In reality the columns of the transformation matrix
			/// </summary>
			private CompassDirection[] columns;

			/// <summary>
			/// The original coordinate system represented in the transformed coordinate
			/// system.
			/// (In reality the rows of the transformation matrix!)
			/// </summary>
			private CompassDirection[] rows;

			/// <summary>
			/// Exact floating-point comparison works because every entry is -1, 0 or 1, and the
			/// products of two such matrices are too.
			/// </summary>
			private static TreeLayoutBase.OrientationMatrix FindMatrix(double m00, double m01, double m10, double m11)
			{
				for (int i = 0; i < TreeLayoutBase.OrientationMatrix.AllMatrices.Count; i++)
				{
					TreeLayoutBase.OrientationMatrix t = (TreeLayoutBase.OrientationMatrix) TreeLayoutBase.OrientationMatrix.AllMatrices.GetElementAt(i);
					if (t.GetValue(0, 0) == m00 && t.GetValue(1, 0) == m10 && t.GetValue(0, 1) == m01 && t.GetValue(1, 1) == m11)
					{
						return t;
					}
				}
				// Reached only if the values are not one of the eight constants, such as a product
				// of matrices built outside this class.
				throw new System.ArgumentException("No matrix found for the values " + m00 + " " + m01 + " " + m10 + " " + m11);
			}

			static OrientationMatrix()
			{
				Identity = new TreeLayoutBase.OrientationMatrix(1d, 0d, 0d, 1d);
				Rotate90 = new TreeLayoutBase.OrientationMatrix(0d, - 1d, 1d, 0d);
				Rotate180 = new TreeLayoutBase.OrientationMatrix(- 1d, 0d, 0d, - 1d);
				Rotate270 = new TreeLayoutBase.OrientationMatrix(0d, 1d, - 1d, 0d);
				FlipVertical = new TreeLayoutBase.OrientationMatrix(1d, 0d, 0d, - 1d);
				FlipHorizontal = new TreeLayoutBase.OrientationMatrix(- 1d, 0d, 0d, 1d);
				ReflectAntiDiagonal = new TreeLayoutBase.OrientationMatrix(0d, - 1d, - 1d, 0d);
				ReflectDiagonal = new TreeLayoutBase.OrientationMatrix(0d, 1d, 1d, 0d);
				IObjectList matrices = new ObjectList(10);
				matrices.Add(Identity);
				matrices.Add(Rotate90);
				matrices.Add(Rotate180);
				matrices.Add(Rotate270);
				matrices.Add(FlipVertical);
				matrices.Add(FlipHorizontal);
				matrices.Add(ReflectAntiDiagonal);
				matrices.Add(ReflectDiagonal);
				AllMatrices = CollectionUtils.WrapReadOnlyList(matrices);
				// Rotations by 90 and 270 invert each other; 180 and every reflection are their
				// own inverse.
				Identity.inverse = Identity;
				Rotate90.inverse = Rotate270;
				Rotate270.inverse = Rotate90;
				Rotate180.inverse = Rotate180;
				FlipVertical.inverse = FlipVertical;
				FlipHorizontal.inverse = FlipHorizontal;
				ReflectAntiDiagonal.inverse = ReflectAntiDiagonal;
				ReflectDiagonal.inverse = ReflectDiagonal;
				return;
			}

			/// <summary>
			/// Creates a new modification matrix with the specified values.
			/// The values should determine a valid matrix, otherwise this class fails
			/// to behave correctly.
			/// </summary>
			internal OrientationMatrix(double m00, double m01, double m10, double m11)
			{
				this.values = new double[][] { new double[] { m00, m01 }, new double[] { m10, m11 } };
				// Columns give where the x and y axes go; Rotate90 has columns (0,1) and (-1,0).
				this.columns = new CompassDirection[]
				{
					CompassDirection.Create(new double[] { this.values[0][0], this.values[1][0] }),
					CompassDirection.Create(new double[] { this.values[0][1], this.values[1][1] })
				};
				this.rows = new CompassDirection[]
				{
					CompassDirection.Create(this.values[0]),
					CompassDirection.Create(this.values[1])
				};
				return;
			}

			internal virtual double GetValue(int row, int column)
			{
				return this.values[row][column];
			}

			internal virtual TreeLayoutBase.CompassDirection GetRow(int index)
			{
				return this.rows[index];
			}

			internal virtual TreeLayoutBase.CompassDirection GetColumn(int index)
			{
				return this.columns[index];
			}

			/// <summary>
			/// Multiplies this matrix and the given matrix.
			/// 
			/// <para>The resulting matrix contains the same transformation as applying this matrix first
			/// and then the given matrix. If you want to transform a point with both matrices then
			/// you do not need to call this method. Instead call this matrix's transformation and then
			/// the other's transformation. A single combined transformation can be achieved using this
			/// method. It can be seen as an optimized way to combine two transformations to a single one.</para>
			/// </summary>
			/// <param name="other">The matrix to multiply with this matrix.</param>
			public virtual TreeLayoutBase.OrientationMatrix Multiply(TreeLayoutBase.OrientationMatrix other)
			{
				// Entry (i,j) is row i of this matrix dotted with column j of other; the result is
				// looked up so the shared constant, with its inverse set, is returned.
				double t1 = this.GetRow(0).Dot(other.GetColumn(0));
				double t2 = this.GetRow(0).Dot(other.GetColumn(1));
				double t3 = this.GetRow(1).Dot(other.GetColumn(0));
				double t4 = this.GetRow(1).Dot(other.GetColumn(1));
				return FindMatrix(t1, t2, t3, t4);
			}

			/// <summary>
			/// A string representation of this matrix.
			/// </summary>
			public override string ToString()
			{
				System.Text.StringBuilder result = new System.Text.StringBuilder("Matrix:\n");
				for (int i = 0; i < this.values.Length; i++)
				{
					double[] row = this.values[i];
					result.Append(i).Append(": ");
					for (int j = 0; j < row.Length; j++)
					{
						double d = row[j];
						result.Append(d);
						result.Append(' ');
					}
					result.Append('\n');
				}
				return result.ToString();
			}

			/// <summary>
			/// Returns the inverse of this matrix.
			/// </summary>
			/// <returns>the inverse matrix</returns>
			internal virtual TreeLayoutBase.OrientationMatrix GetInverse()
			{
				return inverse;
			}

			/// <summary>
			/// Returns true if this matrix equals the specified one.
			/// 
			/// <para>Both matrices equal if their internal values are equal.</para>
			/// </summary>
			/// <param name="other">The matrix to test.</param>
			public virtual bool IsEqualTo(TreeLayoutBase.OrientationMatrix other)
			{
				// Compares by values through the rows, so a matrix built with the same entries
				// counts as equal to the constant.
				if (rows[0].IsEqualTo(other.rows[0]))
				{
					return rows[1].IsEqualTo(other.rows[1]);
				}
				return false;
			}
		}
		internal class CompassDirection
		{
			internal static readonly TreeLayoutBase.CompassDirection North;
			internal static readonly TreeLayoutBase.CompassDirection East;
			internal static readonly TreeLayoutBase.CompassDirection South;
			internal static readonly TreeLayoutBase.CompassDirection West;

			/// <summary>
			/// A null vector.
			/// </summary>
			internal static readonly TreeLayoutBase.CompassDirection Zero;

			/// <summary>
			/// The array representing this vector.
			/// </summary>
			private readonly double[] components;

			/// <summary>
			/// The cached sum of the components of this vector.
			/// </summary>
			private double sum = double.NaN;

				/// <summary>
				/// Creates a new vector with the specified array as internal values.
				/// </summary>
				/// <param name="components">The internal array representing this vector</param>
				private CompassDirection(double[] components)
			{
				this.components = components;
				return;
			}

			private CompassDirection(double x, double y) : this(new double[]{x, y})
			{
			}

			internal virtual double Dot(TreeLayoutBase.CompassDirection other)
			{
				double r = 0.0d;
				for (int i = 0; i < this.components.Length; i++)
				{
					double vi = this.components[i];
					double ti = other.GetComponent(i);
					r += vi * ti;
				}
				return r;
			}

			internal virtual double GetComponent(int index)
			{
				return this.components[index];
			}

			/// <summary>
			/// Takes a modification matrix and calculates the transformed unit vector for this vector.
			/// </summary>
			/// <param name="transform">The modification matrix of a <see cref="TreeLayoutBase">TreeLayoutBase</see>.</param>
			/// <returns>The vector in the new coordinate system.</returns>
			internal virtual TreeLayoutBase.CompassDirection Transform(TreeLayoutBase.OrientationMatrix transform)
			{
				double x = Dot(transform.GetColumn(0));
				double y = Dot(transform.GetColumn(1));
				return FromComponents(x, y);
			}

			public  virtual bool IsEqualTo( object other)
			{
				// Reference equality covers the shared unit constants returned by FromComponents.
				if (this == other)
				{
					return true;
				}
				if (other != null)
				{
					if (GetType() == other.GetType())
					{
						TreeLayoutBase.CompassDirection point = (TreeLayoutBase.CompassDirection) other;
						return ArraySorter.ArraysEqual(this.components, point.components);
					}
				}
				return false;
			}

            /// <summary>
            /// Returns a string representation of this vector.
            /// <para>
            /// The components are followed by NORTH, EAST, SOUTH or WEST if this is one of the unit vector constants.
            /// </para>
            /// </summary>
            public override string ToString()
			{
				System.Text.StringBuilder result = new StringBuilder("Vector:\n");
				for (int i = 0; i < this.components.Length; i++)
				{
					double a = this.components[i];
					result.Append(a).Append(' ');
				}
				if (this == CompassDirection.North)
				{
					result.Append("\n NORTH");
				}
				if (this == CompassDirection.East)
				{
					result.Append("\n EAST");
				}
				if (this == CompassDirection.South)
				{
					result.Append("\n SOUTH");
				}
				if (this == CompassDirection.West)
				{
					result.Append("\n WEST");
				}
				return result.ToString();
			}

			/// <summary>
			/// Creates a multiple of this vector with the specified factor.
			/// Specifying -1 will create the opposite direction vector.
			/// </summary>
			internal virtual TreeLayoutBase.CompassDirection Scale(double factor)
			{
				double[] result = new double[this.components.Length];
				for (int i = 0; i < this.components.Length; i++)
				{
					double a = this.components[i];
					result[i] = a * factor;
				}
				return CompassDirection.Create(result);
			}

			internal virtual double Sum()
			{
				// NaN marks an uncomputed sum; components are never changed after construction, so
				// caching is sound.
				if (Double.IsNaN(this.sum))
				{
					this.sum = 0;
					for (int i = 0; i < this.components.Length; i++)
					{
						this.sum += this.components[i];
					}
				}
				return this.sum;
			}

			/// <summary>
			/// Gets a numeric direction representation for the unit direction vector.
			/// 
			/// <para>
			/// Main constants are converted in the order <see cref="CompassDirection.North">NORTH</see>,
			/// <see cref="CompassDirection.East">EAST</see>, <see cref="CompassDirection.South">SOUTH</see> and
			/// <see cref="CompassDirection.West">WEST</see>.
			/// </para>
			/// </summary>
			/// <exception cref="ArgumentException">This exception is thrown if we can't determine a
			/// numeric representation</exception>
			internal virtual int ToIndex()
			{
				// Uses reference comparison, so it only recognizes the shared constants, which
				// FromComponents and Create return for unit values.
				if (this == CompassDirection.North)
				{
					return 0;
				}
				if (this == CompassDirection.East)
				{
					return 1;
				}
				if (this == CompassDirection.South)
				{
					return 2;
				}
				if (this == CompassDirection.West)
				{
					return 3;
				}
				throw new System.ArgumentException("" + "not a direction " + this);
			}

			internal static TreeLayoutBase.CompassDirection FromIndex(int index)
			{
				if (index == 0)
				{
					return CompassDirection.North;
				}
				else if (index == 1)
				{
					return CompassDirection.East;
				}
				else if (index == 2)
				{
					return CompassDirection.South;
				}
				else if (index == 3)
				{
					return CompassDirection.West;
				}
				else
				{
					throw new System.ArgumentException("" + "Invalid direction " + index);
				}
			}

			internal static TreeLayoutBase.CompassDirection Create(double[] values)
			{
				if (values.Length == 2)
				{
					return CompassDirection.FromComponents(values[0], values[1]);
				}
				return new TreeLayoutBase.CompassDirection(values);
			}

			/// <summary>
			/// Creates a vector with the values specified.
			/// 
			/// <para>
			/// If one of the constant directions is created it will
			/// return that constant.
			/// </para>
			/// </summary>
			internal static TreeLayoutBase.CompassDirection FromComponents(double x, double y)
			{
				// Returning the shared instances lets reference checks like ToIndex and ToString
				// work on computed vectors.
				if (CompassDirection.Zero.components[0] == x && CompassDirection.Zero.components[1] == y)
				{
					return CompassDirection.Zero;
				}
				if (CompassDirection.North.components[0] == x && CompassDirection.North.components[1] == y)
				{
					return CompassDirection.North;
				}
				if (CompassDirection.East.components[0] == x && CompassDirection.East.components[1] == y)
				{
					return CompassDirection.East;
				}
				if (CompassDirection.South.components[0] == x && CompassDirection.South.components[1] == y)
				{
					return CompassDirection.South;
				}
				if (CompassDirection.West.components[0] == x && CompassDirection.West.components[1] == y)
				{
					return CompassDirection.West;
				}
				return new TreeLayoutBase.CompassDirection(x, y);
			}

			/// <summary>
			/// Creates a new vector representing the given point.
			/// </summary>
			internal static TreeLayoutBase.CompassDirection FromPoint(Point2 point)
			{
				return CompassDirection.FromComponents(point.X, point.Y);
			}

			static CompassDirection()
			{
				// North is (0,-1) because y grows downward; South is (0,1).
				North = new TreeLayoutBase.CompassDirection(0, - 1);
				East = new TreeLayoutBase.CompassDirection(1, 0);
				South = new TreeLayoutBase.CompassDirection(0, 1);
				West = new TreeLayoutBase.CompassDirection(- 1, 0);
				Zero = new TreeLayoutBase.CompassDirection(0, 0);
				return;
			}
		}
	}
}
