using System;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using App.Grid.Layout;

namespace GraphLayout
{
	internal class NodeSpacingCalculator : IRouteCostModel
	{
		public virtual double GetMinimumDistance(LayoutGraph graph, ILayerList layer, App.Grid.Layout.INodeLookup nodeLookup, Vertex leftNode, Vertex rightNode)
		{
			if (leftNode != null && rightNode != null)
			{
				INodeDescriptor rightInfo = nodeLookup.GetNodeInfo(rightNode);
				IRectangle rightBounds = graph.GetNodeLayout(rightNode);
				INodeDescriptor leftInfo = nodeLookup.GetNodeInfo(leftNode);
				IRectangle leftBounds = graph.GetNodeLayout(leftNode);
				PiecewiseFunction rightSide = rightInfo.GetSideLine(3);
				PiecewiseFunction leftSide = leftInfo.GetSideLine(1);
				double distance = 0.0;
				if (rightSide != null)
				{
					double rightY = rightBounds.Y;
					double rightX = rightBounds.X;
					// A negative MinValue means the right node's outline reaches past its box
					// edge. For example, a MinValue of -4 requires a distance of at least 4.
					distance = Math.Max(distance, 0.0 - rightSide.MinValue);
					if (leftSide != null)
					{
						// Both outlines are shifted into absolute coordinates, the domain by Y and
						// the values by X, so MinimumDifference compares them at the same heights.
						// The shifts are reversed below, which returns the descriptors' outlines
						// to their own offsets for later calls.
						rightSide.OffsetDomain(rightY);
						rightSide.OffsetValues(rightX);
						double leftX = leftBounds.X;
						double leftY = leftBounds.Y;
						// The amount by which MaxValue exceeds Width is how far the left node's
						// outline reaches beyond its box.
						distance = Math.Max(distance, leftSide.MaxValue - leftBounds.Width);
						leftSide.OffsetDomain(leftY);
						leftSide.OffsetValues(leftX);
						double difference = leftSide.MinimumDifference(rightSide);
						// A result of double.MaxValue is treated as no result, so the gap term is
						// skipped.
						if (difference != double.MaxValue)
						{
							// This is the gap between the boxes minus the outline difference. For
							// example, a box gap of 10 and a difference of 6 require at least 4.
							double gap = rightBounds.X - (leftBounds.X + leftBounds.Width);
							distance = Math.Max(distance, gap - difference);
						}
						leftSide.OffsetValues(0.0 - leftX);
						leftSide.OffsetDomain(0.0 - leftY);
						rightSide.OffsetValues(0.0 - rightX);
						rightSide.OffsetDomain(0.0 - rightY);
					}
				}
				else if (leftSide != null)
				{
					distance = Math.Max(distance, leftSide.MaxValue - leftBounds.Width);
				}
				return distance;
			}
			// For the one-sided case, the largest of 0, the descriptor's MinimumDistance and the
			// outline overhang is kept.
			double result = 0.0;
			if (rightNode != null)
			{
				INodeDescriptor rightOnlyInfo = nodeLookup.GetNodeInfo(rightNode);
				IRectangle rightOnlyBounds = graph.GetNodeLayout(rightNode);
				PiecewiseFunction rightOnlySide = rightOnlyInfo.GetSideLine(3);
				if (rightOnlyInfo.NodeLayoutDescriptor != null)
				{
					result = Math.Max(result, rightOnlyInfo.NodeLayoutDescriptor.MinimumDistance);
				}
				if (rightOnlySide != null)
				{
					result = Math.Max(result, 0.0 - rightOnlySide.MinValue);
				}
			}
			if (leftNode != null)
			{
				INodeDescriptor leftOnlyInfo = nodeLookup.GetNodeInfo(leftNode);
				IRectangle leftOnlyBounds = graph.GetNodeLayout(leftNode);
				PiecewiseFunction leftOnlySide = leftOnlyInfo.GetSideLine(1);
				if (leftOnlyInfo.NodeLayoutDescriptor != null)
				{
					result = Math.Max(result, leftOnlyInfo.NodeLayoutDescriptor.MinimumDistance);
				}
				if (leftOnlySide != null)
				{
					result = Math.Max(result, leftOnlySide.MaxValue - leftOnlyBounds.Width);
				}
			}
			return result;
		}

		public virtual void Dispose(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup nodeLookup)
		{
		}

		public virtual void Initialize(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup nodeLookup)
		{
		}
	}
}
