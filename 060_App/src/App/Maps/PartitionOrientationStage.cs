/*
 * Runs a core layout in a rotated and optionally mirrored coordinate frame, then maps the result
 * back. Apply publishes the stage under a graph key. ApplyOrientation then rotates node centers
 * and sizes, edge points and labels, and wraps the port-side, group-inset and minimum-size
 * providers in mappers that rotate values as they are read. The core layouter runs next, and
 * RestoreOrientation undoes each step. The original port providers live in fields between those
 * two calls, so the calls must be paired on one graph. A partition grid, if present, then computes
 * positions through an OrientationPointMapper that converts points back.
 */
using GraphLayout;
using App.Geometry;
using Collections;
using Ranking;
using Algorithms;
using Geometry;
using GraphAlgorithms;
using App.Grid.Layout;

namespace App.Maps
{
	internal class PartitionOrientationStage : LayoutStageBase
	{
		private const sbyte FlipYMode = 0;

		private const sbyte FlipXMode = 1;

		/// <summary>
		/// Original port providers saved by WrapPortConstraints and reinstalled and cleared by
		/// RestorePortConstraints; the rotated fields hold the wrappers that are installed in
		/// between.
		/// </summary>
		internal ITypedAccessor sourcePortProvider;

		internal ITypedAccessor targetPortProvider;

		internal ITypedAccessor rotatedSourcePortProvider;

		internal ITypedAccessor rotatedTargetPortProvider;

		/// <summary>
		/// Raw orientation code: 0 leaves points unchanged, 1 and 3 are opposite quarter turns and
		/// 2 is a half turn, as RotatePoint defines them.
		/// </summary>
		private sbyte orientation;

		private static readonly string PartitionOrientationKey;

		/// <summary>
		/// Bit set read by HasMirrorFlag; the default value 4 sets only the bit for orientation
		/// code 2.
		/// </summary>
		private int mirrorMask = 4;

		public virtual Direction Orientation
		{
			get
			{
				return (Direction)orientation;
			}
			set
			{
				orientation = (sbyte)value;
			}
		}

		public virtual GroupFlags MirrorMask
		{
			get
			{
				return (GroupFlags)mirrorMask;
			}
			set
			{
				mirrorMask = (int)value;
			}
		}

		/// <summary>
		/// True for the quarter-turn codes 1 and 3, the only cases where widths and heights are
		/// swapped.
		/// </summary>
		public virtual bool HorizontalOrientation
		{
			get
			{
				if (orientation != 1)
				{
					return orientation == 3;
				}
				return true;
			}
		}

		public PartitionOrientationStage()
		{
		}

		/// <summary>
		/// Sets TopToBottom here, while the parameterless constructor leaves the code at its field
		/// default of 0.
		/// </summary>
		public PartitionOrientationStage(ILayoutStep coreLayouter)
			: this()
		{
			CoreLayouter = coreLayouter;
			Orientation = Direction.TopToBottom;
		}

		public PartitionOrientationStage(Direction orientation)
		{
			Orientation = orientation;
		}

		public override bool TryApply(LayoutGraph graph)
		{
			return CanLayoutCore(graph);
		}

		/// <summary>
		/// The stage stays reachable under PartitionOrientationKey while the core layout runs, and
		/// the key is removed at the end. With no core layouter the graph is still rotated and
		/// restored. The point mapper reads the graph bounds on each call, so the grid sees the
		/// restored graph.
		/// </summary>
		public override void Apply(LayoutGraph graph)
		{
			graph.SetDataProvider(PartitionOrientationKey, ProviderFactory.Constant(this));
			ApplyOrientation(graph);
			if (CoreLayouter != null)
			{
				LayoutCore(graph);
			}
			RestoreOrientation(graph);
			OrientationPointMapper key = new OrientationPointMapper(this, graph);
			PartitionGrid grid = PartitionGrid.GetPartitionGrid(graph);
			if (grid != null)
			{
				grid.ComputePositions(this, key);
			}
			graph.RemoveDataProvider(PartitionOrientationKey);
		}

		/// <summary>
		/// Reflects the drawing across the center line of the current bounds: mode 0 changes y, any
		/// other mode changes x. Empty or zero-size bounds return with no change. Centers, bends
		/// and edge label boxes use the absolute flip, while port offsets, which are relative to
		/// the node center, are only negated. Node label candidates are not moved here.
		/// </summary>
		private void MirrorGraph(LayoutGraph graph, sbyte mode)
		{
			GraphBounds bounds = graph.GetBounds();
			if (bounds.Width <= 0 || bounds.Height <= 0)
			{
				return;
			}
			ITypedAccessor edgeLabels = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
			if (mode == 0)
			{
				INodeCursor nodes = graph.GetNodeCursor();
				while (nodes.IsValid)
				{
					Vertex node = nodes.Node;
					Point2 point = graph.GetCenter(node);
					graph.SetCenter(node, FlipY(point, bounds));
					nodes.Advance();
				}
				IEdgeCursor edges = graph.GetEdgeCursor();
				while (edges.IsValid)
				{
					Edge edge = edges.Edge;
					Point2 first = graph.GetSourcePointRel(edge);
					// The offset is measured from the node center, which was just flipped, so
					// negating Y keeps the port on the mirrored side.
					graph.SetSourcePointRel(edge, new Point2(first.X, 0.0 - first.Y));
					Point2 second = graph.GetTargetPointRel(edge);
					graph.SetTargetPointRel(edge, new Point2(second.X, 0.0 - second.Y));
					ObjectList points = new ObjectList();
					IPointHolder pathPoints = graph.GetPath(edge).GetPointIterator();
					while (pathPoints.IsValid)
					{
						points.Add(FlipY(pathPoints.Point, bounds));
						pathPoints.Advance();
					}
					graph.SetPath(edge, new PointPath(points));
					if (edgeLabels != null)
					{
						LabelCandidate2[] labels = (LabelCandidate2[])edgeLabels.GetValue(edge);
						if (labels != null)
						{
							for (int i = 0; i < labels.Length; i++)
							{
								LabelCandidate2 label = labels[i];
								Rectangle2 labelBounds = label.Bounds;
								// The label's center is flipped and its top-left rebuilt from it,
								// so the box keeps its size; flipping the corner itself would
								// shift the box by its height.
								Point2 center = new Point2(labelBounds.Left + labelBounds.Width / 2.0, labelBounds.Top + labelBounds.Height / 2.0);
								Point2 flipped = FlipY(center, bounds);
								label.SetPosition(flipped.XCoord - labelBounds.Width / 2.0, flipped.YCoord - labelBounds.Height / 2.0);
							}
						}
					}
					edges.Advance();
				}
				return;
			}
			INodeCursor nodes2 = graph.GetNodeCursor();
			while (nodes2.IsValid)
			{
				Vertex node2 = nodes2.Node;
				Point2 point2 = graph.GetCenter(node2);
				graph.SetCenter(node2, FlipX(point2, bounds));
				nodes2.Advance();
			}
			ObjectList points2 = new ObjectList();
			IEdgeCursor edges2 = graph.GetEdgeCursor();
			while (edges2.IsValid)
			{
				Edge edge2 = edges2.Edge;
				Point2 first2 = graph.GetSourcePointRel(edge2);
				graph.SetSourcePointRel(edge2, new Point2(0.0 - first2.X, first2.Y));
				Point2 second2 = graph.GetTargetPointRel(edge2);
				graph.SetTargetPointRel(edge2, new Point2(0.0 - second2.X, second2.Y));
				points2.Clear();
				IPointHolder pathPoints2 = graph.GetPath(edge2).GetPointIterator();
				while (pathPoints2.IsValid)
				{
					points2.Add(FlipX(pathPoints2.Point, bounds));
					pathPoints2.Advance();
				}
				graph.SetPath(edge2, new PointPath(points2));
				if (edgeLabels != null)
				{
					LabelCandidate2[] labels = (LabelCandidate2[])edgeLabels.GetValue(edge2);
					if (labels != null)
					{
						for (int j = 0; j < labels.Length; j++)
						{
							LabelCandidate2 label2 = labels[j];
							Rectangle2 labelBounds2 = label2.Bounds;
							Point2 center2 = new Point2(labelBounds2.Left + labelBounds2.Width / 2.0, labelBounds2.Top + labelBounds2.Height / 2.0);
							Point2 flipped2 = FlipX(center2, bounds);
							label2.SetPosition(flipped2.XCoord - labelBounds2.Width / 2.0, flipped2.YCoord - labelBounds2.Height / 2.0);
						}
					}
				}
				edges2.Advance();
			}
		}

		/// <summary>
		/// Reflects about y = Y + Height / 2; e.g. Y = 10 and Height = 20 send y = 12 to 40 - 12 =
		/// 28 and keep y = 20 fixed.
		/// </summary>
		internal static Point2 FlipY(Point2 point, GraphBounds bounds)
		{
			return new Point2(point.XCoord, (double)(2 * bounds.Y + bounds.Height) - point.YCoord);
		}

		/// <summary>
		/// Same reflection about the vertical center line x = X + Width / 2.
		/// </summary>
		internal static Point2 FlipX(Point2 point, GraphBounds bounds)
		{
			return new Point2((double)(2 * bounds.X + bounds.Width) - point.XCoord, point.YCoord);
		}

		/// <summary>
		/// Each orientation code has its own mask bit: 0 uses 1, 1 uses 8, 2 uses 4 and 3 uses 2.
		/// Codes outside 0 to 3 give false.
		/// </summary>
		public virtual bool HasMirrorFlag(sbyte value)
		{
			bool result = false;
			switch (value)
			{
			case 0:
				result = (1 & mirrorMask) != 0;
				break;
			case 1:
				result = (8 & mirrorMask) != 0;
				break;
			case 2:
				result = (4 & mirrorMask) != 0;
				break;
			case 3:
				result = (2 & mirrorMask) != 0;
				break;
			}
			return result;
		}

		/// <summary>
		/// The mirror runs last, on already rotated coordinates: quarter turns flip along y and the
		/// other codes flip along x.
		/// </summary>
		protected internal virtual void ApplyOrientation(LayoutGraph graph)
		{
			RotateNodes(graph);
			RotateEdges(graph);
			WrapPortConstraints(graph);
			RotateLabels(graph);
			WrapInsetsProvider(graph);
			WrapMinimumSizeProvider(graph);
			if (HasMirrorFlag(orientation))
			{
				if (HorizontalOrientation)
				{
					MirrorGraph(graph, 0);
				}
				else
				{
					MirrorGraph(graph, 1);
				}
			}
		}

		/// <summary>
		/// Readers of the minimum size during the core layout get width and height swapped for
		/// quarter turns.
		/// </summary>
		private void WrapMinimumSizeProvider(LayoutGraph graph)
		{
			ITypedAccessor provider = graph.GetDataProvider(DataKeys.MinimumNodeSizeDpKey);
			if (provider != null)
			{
				provider = new SizeOrientationMapper(this, provider);
				graph.SetDataProvider(DataKeys.MinimumNodeSizeDpKey, provider);
			}
		}

		/// <summary>
		/// Expects the provider under the key to be the wrapper from WrapMinimumSizeProvider and
		/// reinstalls the provider it wraps.
		/// </summary>
		private void UnwrapMinimumSizeProvider(LayoutGraph graph)
		{
			ITypedAccessor provider = graph.GetDataProvider(DataKeys.MinimumNodeSizeDpKey);
			if (provider != null)
			{
				provider = ((SizeOrientationMapper)provider).original;
				graph.RemoveDataProvider(DataKeys.MinimumNodeSizeDpKey);
				graph.SetDataProvider(DataKeys.MinimumNodeSizeDpKey, provider);
			}
		}

		/// <summary>
		/// Insets are wrapped only when the graph is grouped and a provider exists.
		/// </summary>
		private void WrapInsetsProvider(LayoutGraph graph)
		{
			ITypedAccessor provider = graph.GetDataProvider(DataKeys.GroupNodeInsetsDpKey);
			if (GroupTree.IsGrouped(graph) && provider != null)
			{
				provider = new RectangleOrientationMapper(this, provider);
				graph.SetDataProvider(DataKeys.GroupNodeInsetsDpKey, provider);
			}
		}

		/// <summary>
		/// The type test makes this do nothing when no wrapper was installed.
		/// </summary>
		private void UnwrapInsetsProvider(LayoutGraph graph)
		{
			ITypedAccessor provider = graph.GetDataProvider(DataKeys.GroupNodeInsetsDpKey);
			if (GroupTree.IsGrouped(graph) && provider is RectangleOrientationMapper)
			{
				provider = ((RectangleOrientationMapper)provider).original;
				graph.RemoveDataProvider(DataKeys.GroupNodeInsetsDpKey);
				graph.SetDataProvider(DataKeys.GroupNodeInsetsDpKey, provider);
			}
		}

		/// <summary>
		/// The center is read before the size swap, so the node is placed on its rotated center
		/// with its new dimensions.
		/// </summary>
		private void RotateNodes(LayoutGraph graph)
		{
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				Point2 point = graph.GetCenter(node);
				if (HorizontalOrientation)
				{
					IRectangle layout = graph.GetNodeLayout(node);
					double height = layout.Height;
					double width = layout.Width;
					layout.SetSize(height, width);
				}
				graph.SetCenter(node, RotatePoint(point));
				nodes.Advance();
			}
		}

		/// <summary>
		/// Reverses ApplyOrientation step by step. Here the mirror runs after the inverse rotation,
		/// on bounds measured from the restored graph, the same order MapPointBack follows.
		/// </summary>
		protected internal virtual void RestoreOrientation(LayoutGraph graph)
		{
			RestoreNodes(graph);
			RestoreEdges(graph);
			RestorePortConstraints(graph);
			RestoreLabels(graph);
			UnwrapInsetsProvider(graph);
			UnwrapMinimumSizeProvider(graph);
			if (HasMirrorFlag(orientation))
			{
				if (HorizontalOrientation)
				{
					MirrorGraph(graph, 0);
				}
				else
				{
					MirrorGraph(graph, 1);
				}
			}
		}

		private void RestoreNodes(LayoutGraph graph)
		{
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				Point2 point = graph.GetCenter(node);
				if (HorizontalOrientation)
				{
					IRectangle layout = graph.GetNodeLayout(node);
					double height = layout.Height;
					double width = layout.Width;
					layout.SetSize(height, width);
				}
				graph.SetCenter(node, InverseRotatePoint(point));
				nodes.Advance();
			}
		}

		private void RestoreEdges(LayoutGraph graph)
		{
			IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				IPathLayout layout = graph.GetEdgeLayout(edges.Edge);
				Point2 point = layout.SourcePoint;
				layout.SourcePoint = InverseRotatePoint(point);
				point = layout.TargetPoint;
				layout.TargetPoint = InverseRotatePoint(point);
				for (int i = 0; i < layout.GetPointCount(); i++)
				{
					point = InverseRotatePoint(layout.GetPoint(i));
					layout.SetPoint(i, point.X, point.Y);
				}
				edges.Advance();
			}
		}

		/// <summary>
		/// Rotation is linear about the origin, so one function maps the end points and every bend.
		/// </summary>
		private void RotateEdges(LayoutGraph graph)
		{
			IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				IPathLayout layout = graph.GetEdgeLayout(edges.Edge);
				Point2 point = layout.SourcePoint;
				layout.SourcePoint = RotatePoint(point);
				point = layout.TargetPoint;
				layout.TargetPoint = RotatePoint(point);
				for (int i = 0; i < layout.GetPointCount(); i++)
				{
					point = RotatePoint(layout.GetPoint(i));
					layout.SetPoint(i, point.X, point.Y);
				}
				edges.Advance();
			}
		}

		protected virtual Point2 MapPoint(Point2 point, bool forward)
		{
			if (!forward)
			{
				return InverseRotatePoint(point);
			}
			return RotatePoint(point);
		}

		/// <summary>
		/// Code 1 turns (x, y) into (-y, x); e.g. (3, 1) becomes (-1, 3). Code 3 is the opposite
		/// quarter turn and code 2 negates both axes. Any other code leaves the point as it is.
		/// </summary>
		protected virtual Point2 RotatePoint(Point2 point)
		{
			switch (orientation)
			{
			default:
				return point;
			case 0:
				return point;
			case 1:
				return new Point2(0.0 - point.Y, point.X);
			case 2:
				return new Point2(0.0 - point.X, 0.0 - point.Y);
			case 3:
				return new Point2(point.Y, 0.0 - point.X);
			}
		}

		/// <summary>
		/// Undoes RotatePoint for each code; e.g. code 1 sends (-1, 3) back to (3, 1). Code 2 is
		/// its own inverse.
		/// </summary>
		protected internal virtual Point2 InverseRotatePoint(Point2 point)
		{
			switch (orientation)
			{
			default:
				return point;
			case 0:
				return point;
			case 1:
				return new Point2(point.Y, 0.0 - point.X);
			case 2:
				return new Point2(0.0 - point.X, 0.0 - point.Y);
			case 3:
				return new Point2(0.0 - point.Y, point.X);
			}
		}

		/// <summary>
		/// Only keys that had a provider are reset, and the fields are cleared so the next run
		/// starts from nothing.
		/// </summary>
		private void RestorePortConstraints(LayoutGraph graph)
		{
			if (sourcePortProvider != null)
			{
				graph.SetDataProvider(PortConstraintKeys.SourcePortConstraintKey, sourcePortProvider);
				sourcePortProvider = null;
				rotatedSourcePortProvider = null;
			}
			if (targetPortProvider != null)
			{
				graph.SetDataProvider(PortConstraintKeys.TargetPortConstraintKey, targetPortProvider);
				targetPortProvider = null;
				rotatedTargetPortProvider = null;
			}
		}

		private void RestoreLabels(LayoutGraph graph)
		{
			TransformLabels(graph, false);
		}

		/// <summary>
		/// The originals are held in fields, so RestorePortConstraints must run before this is
		/// called again.
		/// </summary>
		private void WrapPortConstraints(LayoutGraph graph)
		{
			sourcePortProvider = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintKey);
			if (sourcePortProvider != null)
			{
				rotatedSourcePortProvider = new PortSideOrientationMapper(this, sourcePortProvider);
				graph.SetDataProvider(PortConstraintKeys.SourcePortConstraintKey, rotatedSourcePortProvider);
			}
			targetPortProvider = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintKey);
			if (targetPortProvider != null)
			{
				rotatedTargetPortProvider = new PortSideOrientationMapper(this, targetPortProvider);
				graph.SetDataProvider(PortConstraintKeys.TargetPortConstraintKey, rotatedTargetPortProvider);
			}
		}

		private void RotateLabels(LayoutGraph graph)
		{
			TransformLabels(graph, true);
		}

		/// <summary>
		/// Label candidates are changed in place; forward selects RotatePoint, otherwise
		/// InverseRotatePoint.
		/// </summary>
		private void TransformLabels(LayoutGraph graph, bool forward)
		{
			ITypedAccessor nodeLabels = graph.GetDataProvider(LabelLayoutKeys.NodeLabelLayoutKey);
			if (nodeLabels != null)
			{
				INodeCursor nodes = graph.GetNodeCursor();
				while (nodes.IsValid)
				{
					LabelCandidate2[] labels = (LabelCandidate2[])nodeLabels.GetValue(nodes.Node);
					if (labels != null && labels.Length > 0)
					{
						for (int i = 0; i < labels.Length; i++)
						{
							LabelCandidate2 label = labels[i];
							TransformNodeLabel(label, forward);
						}
					}
					nodes.Advance();
				}
			}
			ITypedAccessor edgeLabels = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
			if (edgeLabels != null)
			{
				IEdgeCursor edges = graph.GetEdgeCursor();
				while (edges.IsValid)
				{
					Edge edge = edges.Edge;
					LabelCandidate2[] labels = (LabelCandidate2[])edgeLabels.GetValue(edge);
					if (labels != null)
					{
						for (int j = 0; j < labels.Length; j++)
						{
							LabelCandidate2 label2 = labels[j];
							TransformEdgeLabel(label2, forward);
						}
					}
					edges.Advance();
				}
			}
		}

		/// <summary>
		/// For code 2 the x position is minus the right edge of the mapped box, which equals the
		/// original left edge. A label at X = 4 with Width = 2 has center 5, which maps to -5, so x
		/// = -(-5 + 1) = 4. Only y follows the half turn.
		/// </summary>
		private void TransformNodeLabel(LabelCandidate2 label, bool forward)
		{
			Point2 center = MapPoint(new Point2(label.X + label.Width / 2.0, label.Y + label.Height / 2.0), forward);
			if (HorizontalOrientation)
			{
				label.SetSize(label.Height, label.Width);
			}
			if (orientation == 2)
			{
				label.SetPosition(0.0 - (center.X + label.Width / 2.0), center.Y - label.Height / 2.0);
			}
			else
			{
				label.SetPosition(center.X - label.Width / 2.0, center.Y - label.Height / 2.0);
			}
		}

		private void TransformEdgeLabel(LabelCandidate2 label, bool forward)
		{
			Point2 center = MapPoint(new Point2(label.X + label.Width / 2.0, label.Y + label.Height / 2.0), forward);
			if (HorizontalOrientation)
			{
				label.SetSize(label.Height, label.Width);
			}
			label.SetPosition(center.X - label.Width / 2.0, center.Y - label.Height / 2.0);
			// For the half turn the placement keeps its low three bits and bit 8 and swaps bits
			// 0x10 and 0x20; e.g. 0x11 becomes 0x21. The swap undoes itself, so running it forward
			// and back restores the value.
			if (orientation == 2)
			{
				int placement = (int)label.PreferredPlacement & 7;
				int sides = (int)label.PreferredPlacement & 0x38;
				if ((sides & 8) != 0)
				{
					placement |= 8;
				}
				if ((sides & 0x10) != 0)
				{
					placement |= 0x20;
				}
				if ((sides & 0x20) != 0)
				{
					placement |= 0x10;
				}
				label.PreferredPlacement = (LabelPlacement2)placement;
			}
		}

		/// <summary>
		/// Permutes the four inset values for the orientation. Codes other than 1 to 3 return an
		/// unchanged copy, and code 2 exchanges only the first and third values.
		/// </summary>
		public virtual Insets RotateRectangle(Insets insets)
		{
			switch (orientation)
			{
			default:
				return new Insets(insets.top, insets.left, insets.bottom, insets.right);
			case 1:
				return new Insets(insets.left, insets.bottom, insets.right, insets.top);
			case 2:
				return new Insets(insets.bottom, insets.left, insets.top, insets.right);
			case 3:
				return new Insets(insets.right, insets.top, insets.left, insets.bottom);
			}
		}

		/// <summary>
		/// Swaps width and height for the quarter turns 1 and 3; every other code returns the same
		/// size.
		/// </summary>
		public virtual Extent RotateSize(Extent size)
		{
			switch (orientation)
			{
			case 1:
			case 3:
				return new Extent(size.Height, size.Width);
			case 2:
				break;
			}
			return new Extent(size.Width, size.Height);
		}

		static PartitionOrientationStage()
		{
			PartitionOrientationKey = "PARTITION_ORIENTATION_DPKEY";
		}

		/// <summary>
		/// Read-through wrapper: each call fetches the value from the original and rotates it as
		/// Insets, and null passes through unrotated.
		/// </summary>
		internal class RectangleOrientationMapper : DataProviderBase2
		{
			internal ITypedAccessor original;

			private readonly PartitionOrientationStage stage;

			internal RectangleOrientationMapper(PartitionOrientationStage stage, ITypedAccessor original)
			{
				this.stage = stage;
				this.original = original;
			}

			public override object GetValue(object item)
			{
				object obj = UtilityHelpers.AsSyncToken(original.GetValue(item));
				if (obj != null)
				{
					return stage.RotateRectangle((Insets)obj);
				}
				return obj;
			}
		}

		/// <summary>
		/// Only Extent values are rotated; anything else, null included, is returned untouched.
		/// </summary>
		internal class SizeOrientationMapper : DataProviderBase2
		{
			internal ITypedAccessor original;

			private readonly PartitionOrientationStage stage;

			internal SizeOrientationMapper(PartitionOrientationStage stage, ITypedAccessor original)
			{
				this.stage = stage;
				this.original = original;
			}

			public override object GetValue(object item)
			{
				object obj = original.GetValue(item);
				if (obj is Extent)
				{
					obj = stage.RotateSize((Extent)obj);
				}
				return obj;
			}
		}

		/// <summary>
		/// Translates port sides as they are read and keeps the strong flag. Null and AtAnySide
		/// pass through. RightToLeft and FlowLeftToRight turn each side a quarter in opposite
		/// senses, FlowBottomUp swaps only north and south, and every other direction returns the
		/// side unchanged.
		/// </summary>
		private class PortSideOrientationMapper : DataProviderBase2
		{
			internal ITypedAccessor original;

			private readonly PartitionOrientationStage stage;

			internal PortSideOrientationMapper(PartitionOrientationStage stage, ITypedAccessor original)
			{
				this.stage = stage;
				this.original = original;
			}

			public override object GetValue(object item)
			{
				PortSide side = (PortSide)original.GetValue(item);
				if (side != null && !side.AtAnySide)
				{
					bool strong = side.Strong;
					switch (stage.Orientation)
					{
					case Direction.RightToLeft:
						switch (side.Side)
						{
						case SideKind.West:
							return PortSide.ForSideStrength(SideKind.North, strong);
						case SideKind.North:
							return PortSide.ForSideStrength(SideKind.East, strong);
						case SideKind.South:
							return PortSide.ForSideStrength(SideKind.West, strong);
						case SideKind.East:
							return PortSide.ForSideStrength(SideKind.South, strong);
						}
						break;
					case Direction.FlowLeftToRight:
						switch (side.Side)
						{
						case SideKind.West:
							return PortSide.ForSideStrength(SideKind.South, strong);
						case SideKind.North:
							return PortSide.ForSideStrength(SideKind.West, strong);
						case SideKind.South:
							return PortSide.ForSideStrength(SideKind.East, strong);
						case SideKind.East:
							return PortSide.ForSideStrength(SideKind.North, strong);
						}
						break;
					case Direction.FlowBottomUp:
						switch (side.Side)
						{
						case SideKind.North:
							return PortSide.ForSideStrength(SideKind.South, strong);
						case SideKind.South:
							return PortSide.ForSideStrength(SideKind.North, strong);
						}
						break;
					}
				}
				return side;
			}
		}

		/// <summary>
		/// Converts a point from the core layout frame to the final drawing: inverse rotation
		/// first, then the mirror flip when the orientation's mask bit is set, using the graph
		/// bounds current at the call.
		/// </summary>
		public sealed class OrientationPointMapper
		{
			private LayoutGraph graph;

			private readonly PartitionOrientationStage stage;

			internal OrientationPointMapper(PartitionOrientationStage stage, LayoutGraph graph)
			{
				this.stage = stage;
				this.graph = graph;
			}

			public Point2 MapPointBack(Point2 point)
			{
				GraphBounds bounds = graph.GetBounds();
				Point2 mapped = stage.InverseRotatePoint(point);
				if (stage.HasMirrorFlag(stage.orientation))
				{
					if (stage.HorizontalOrientation)
					{
						return FlipY(mapped, bounds);
					}
					return FlipX(mapped, bounds);
				}
				return mapped;
			}
		}
	}
}
