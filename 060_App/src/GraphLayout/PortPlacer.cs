/*
 * Records node label boxes in the per-node side lines that outline the space each node occupies.
 * PlaceLayoutPorts picks nodes by label mode, PlaceNodePorts reads each node's labels from the
 * graph's data provider, and PlaceSideLines widens the four side lines to cover each label box.
 */
using System;
using App.Geometry;
using App.Grid.Layout;
using App.Maps;
using GraphAlgorithms;

namespace GraphLayout
{
	internal class PortPlacer
	{
		public PortPlacer()
		{
		}

		public virtual void PlaceLayoutPorts(LayoutGraph graph, App.Grid.Layout.INodeLookup lookup, sbyte labelMode, bool includeUndescribed)
		{
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				LayeringSettings nodeLayoutDescriptor = lookup.GetNodeInfo(nodeCursor.Node).NodeLayoutDescriptor;
				// A node qualifies when its descriptor's label mode equals labelMode, or when it
				// has no descriptor and includeUndescribed is set.
				if ((nodeLayoutDescriptor != null && (sbyte)nodeLayoutDescriptor.NodeLabelMode == labelMode) || (nodeLayoutDescriptor == null && includeUndescribed))
				{
					this.PlaceNodePorts(graph, nodeCursor.Node, lookup);
				}
				nodeCursor.Advance();
			}
		}

		public virtual void PlaceNodePorts(LayoutGraph graph, Vertex node, App.Grid.Layout.INodeLookup lookup)
		{
			INodeDescriptor descriptor = lookup.GetNodeInfo(node);
			// Only Normal nodes take labels into their side lines.
			if (descriptor.Type == NodeKind.Normal)
			{
				LabelCandidate2[] labels = this.GetNodePorts(graph, node);
				if (labels != null && labels.Length > 0)
				{
					IRectangle bounds = graph.GetNodeLayout(node);
					double x = bounds.X;
					double y = bounds.Y;
					// The layout box is moved to the origin so that side lines are built in
					// node-local coordinates, and its location is restored once the labels are
					// done.
					bounds.SetLocation(0.0, 0.0);
					for (int i = 0; i < labels.Length; i++)
					{
						LabelCandidate2 label = labels[i];
						double halfWidth = bounds.Width * 0.5;
						double halfHeight = bounds.Height * 0.5;
						// Label coordinates are offset by half the node size; for a 40 by 20 node,
						// a label at (-5, -3) lands at (15, 7) in local space.
						this.PlaceSideLines(descriptor, bounds, label.X + halfWidth, label.Y + halfHeight, label.Width, label.Height, true);
					}
					bounds.SetLocation(x, y);
				}
			}
		}

		/// <summary>
		/// Returns null when the graph has no provider for the node label key.
		/// </summary>
		protected virtual LabelCandidate2[] GetNodePorts(LayoutGraph graph, Vertex node)
		{
			ITypedAccessor accessor = graph.GetDataProvider(LabelLayoutKeys.NodeLabelLayoutKey);
			if (accessor != null)
			{
				return (LabelCandidate2[])accessor.GetValue(node);
			}
			return null;
		}

		/// <summary>
		/// The top and left lines take ApplyMinRange with the label's near edge, and the right and
		/// bottom lines take ApplyMaxRange with its far edge; with create false, only lines that
		/// already exist are updated.
		/// </summary>
		public virtual void PlaceSideLines(INodeDescriptor descriptor, IRectangle bounds, double x, double y, double width, double height, bool create)
		{
			PiecewiseFunction top = create ? descriptor.CreateSideLine(0, bounds) : descriptor.GetSideLine(0);
			if (top != null)
			{
				top.ApplyMinRange(x, x + width, y);
			}
			PiecewiseFunction right = create ? descriptor.CreateSideLine(1, bounds) : descriptor.GetSideLine(1);
			if (right != null)
			{
				right.ApplyMaxRange(y, y + height, x + width);
			}
			PiecewiseFunction bottom = create ? descriptor.CreateSideLine(2, bounds) : descriptor.GetSideLine(2);
			if (bottom != null)
			{
				bottom.ApplyMaxRange(x, x + width, y + height);
			}
			PiecewiseFunction left = create ? descriptor.CreateSideLine(3, bounds) : descriptor.GetSideLine(3);
			if (left != null)
			{
				left.ApplyMinRange(y, y + height, x);
			}
		}
	}
}
