namespace GraphLayout
{
	using System;
	using App.Geometry;
	using App.Maps;
	using Geometry;
	using GraphAlgorithms;
	using Ranking;

	/// <summary>
	/// The group layouters' default group bounds: the box around the group's children, grown by the
	/// group's insets (GroupNodeInsetsDpKey) and widened to its minimum size (MinimumNodeSizeDpKey),
	/// growing to the right and down. A group without children keeps its place and gets the size of
	/// its insets or its minimum size, whichever is larger. Written from its callers (the organic and
	/// tree layouters, the hierarchic sequencer and CompositeLayouter); the class was in no file.
	/// </summary>
	internal class DefaultGroupBoundsCalculator : IRanker
	{
		public virtual RectangleBase Rank(LayoutGraph graph, Vertex group, NodeList children)
		{
			double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
			for (INodeCursor cursor = children.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				IRectangle child = graph.GetNodeLayout(cursor.Node);
				minX = Math.Min(minX, child.X);
				minY = Math.Min(minY, child.Y);
				maxX = Math.Max(maxX, child.X + child.Width);
				maxY = Math.Max(maxY, child.Y + child.Height);
			}
			if (children.Empty)
			{
				minX = maxX = graph.GetX(group);
				minY = maxY = graph.GetY(group);
			}
			ITypedAccessor insetsProvider = graph.GetDataProvider(DataKeys.GroupNodeInsetsDpKey);
			Insets insets = insetsProvider == null ? null : UtilityHelpers.AsSyncToken(insetsProvider.GetValue(group));
			if (insets != null)
			{
				if (children.Empty)
				{
					maxX += insets.left + insets.right;
					maxY += insets.top + insets.bottom;
				}
				else
				{
					minX -= insets.left;
					minY -= insets.top;
					maxX += insets.right;
					maxY += insets.bottom;
				}
			}
			ITypedAccessor sizeProvider = graph.GetDataProvider(DataKeys.MinimumNodeSizeDpKey);
			Extent minimumSize = sizeProvider == null ? null : sizeProvider.GetValue(group) as Extent;
			if (minimumSize != null)
			{
				maxX = Math.Max(maxX, minX + minimumSize.widthValue);
				maxY = Math.Max(maxY, minY + minimumSize.heightValue);
			}
			return new RectangleBase.FrameRectangle(minX, minY, maxX - minX, maxY - minY);
		}
	}
}
