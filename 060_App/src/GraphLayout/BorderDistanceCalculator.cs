/*
 * Computes a minimum horizontal distance between two neighbouring nodes of a layer from optional
 * per-node values that the graph supplies through up to four data providers, registered under the
 * keys below. Initialize looks the providers up and records whether any exist, GetMinimumDistance
 * reads them for each pair, and Dispose drops them. Initialize must therefore run first; until it
 * does, or after Dispose, every distance is 0.
 */
using System;
using GraphAlgorithms;
using App.Maps;
using App.Grid.Layout;

namespace GraphLayout
{
	internal class BorderDistanceCalculator : IRouteCostModel
	{
		public static readonly object LeftBorderKey = "y.layout.hierarchic.incremental.BorderBasedDDC.LEFT_BORDER_DPKEY";

		public static readonly object RightBorderKey = "y.layout.hierarchic.incremental.BorderBasedDDC.RIGHT_BORDER_DPKEY";

		public static readonly object LeftMinDistanceKey = "y.layout.hierarchic.incremental.BorderBasedDDC.LEFT_MIN_DISTANCE_DPKEY";

		public static readonly object RightMinDistanceKey = "y.layout.hierarchic.incremental.BorderBasedDDC.RIGHT_MIN_DISTANCE_DPKEY";

		private ITypedAccessor leftBorderProvider;

		private ITypedAccessor rightBorderProvider;

		private ITypedAccessor leftMinDistanceProvider;

		private ITypedAccessor rightMinDistanceProvider;

		private bool hasProviders;

		public virtual void Initialize(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup nodeLookup)
		{
			leftBorderProvider = graph.GetDataProvider(LeftBorderKey);
			rightBorderProvider = graph.GetDataProvider(RightBorderKey);
			leftMinDistanceProvider = graph.GetDataProvider(LeftMinDistanceKey);
			rightMinDistanceProvider = graph.GetDataProvider(RightMinDistanceKey);
			// This flag lets GetMinimumDistance return 0 at once when the graph supplies none of
			// the four values.
			hasProviders = ((leftMinDistanceProvider != null) || (rightMinDistanceProvider != null) || (leftBorderProvider != null) || (rightBorderProvider != null));
		}

		public virtual void Dispose(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup nodeLookup)
		{
			leftMinDistanceProvider = null;
			rightMinDistanceProvider = null;
			leftBorderProvider = null;
			rightBorderProvider = null;
			hasProviders = false;
		}

		public virtual double GetMinimumDistance(LayoutGraph graph, ILayerList layer, App.Grid.Layout.INodeLookup nodeLookup, Vertex leftNode, Vertex rightNode)
		{
			if (!hasProviders)
			{
				return 0.0;
			}
			// Each node gives the border on the side that faces the gap, so the left border comes
			// from the right node and the right border from the left node. A missing neighbour at
			// a layer end gives 0.
			double leftBorder = (leftBorderProvider != null && rightNode != null) ? leftBorderProvider.GetDoubleValue(rightNode) : 0.0;
			double rightBorder = (rightBorderProvider != null && leftNode != null) ? rightBorderProvider.GetDoubleValue(leftNode) : 0.0;
			double leftMinDistance = (leftMinDistanceProvider != null && rightNode != null) ? leftMinDistanceProvider.GetDoubleValue(rightNode) : 0.0;
			double rightMinDistance = (rightMinDistanceProvider != null && leftNode != null) ? rightMinDistanceProvider.GetDoubleValue(leftNode) : 0.0;
			double minDistance = Math.Max(leftMinDistance, rightMinDistance);
			// The two borders add up, but only the larger minimum distance counts. For example,
			// borders 3 and 4 with minimum distances 5 and 2 give max(7, 5) = 7.
			return Math.Max(leftBorder + rightBorder, minDistance);
		}
	}
}
