/*
 * Runs one layouter chosen per graph: the first node in node-cursor order that has a non-null
 * entry under LayouterKey decides, and CoreLayouter is used when no node has one.
 */
using GraphAlgorithms;
using zaldaNia.yFiles.Util;

namespace App.Maps
{
	internal class LayouterSelector : LayoutStageBase
	{
		public static readonly object LayouterKey;

		public LayouterSelector()
		{
		}

		public override bool TryApply(LayoutGraph g)
		{
			if (g == null)
			{
				return false;
			}
			ILayoutStep layouter = SelectCoreLayouter(g);
			// A null graph cannot be laid out; with no layouter at all, the stage reports success.
			return layouter == null || layouter.TryApply(g);
		}

		public override void Apply(LayoutGraph g)
		{
			ILayoutStep layouter = SelectCoreLayouter(g);
			if (layouter != null)
			{
				layouter.Apply(g);
			}
		}

		protected virtual ILayoutStep SelectCoreLayouter(LayoutGraph graph)
		{
			ITypedAccessor layouterData = graph.GetDataProvider(LayouterKey);
			if (layouterData != null)
			{
				for (INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
				{
					// Entries must be ILayoutStep instances, or the cast fails.
					ILayoutStep nodeLayouter = (ILayoutStep)layouterData.GetValue(nodeCursor.Node);
					if (nodeLayouter != null)
					{
						return nodeLayouter;
					}
				}
			}
			return CoreLayouter;
		}

		static LayouterSelector()
		{
			LayouterKey = "y.layout.LayoutMultiplexer.LAYOUTER_DPKEY";
		}
	}
}
