/*
 * String keys naming graph data providers for node ids, edge ids and the selected nodes and edges,
 * assigned once in the static constructor.
 */
namespace App.Maps
{
	internal static class LayouterKeys
	{
		public static readonly object NodeIdKey;

		public static readonly object EdgeIdKey;

		public static readonly object SelectedNodesKey;

		public static readonly object SelectedEdgesKey;

		static LayouterKeys()
		{
			NodeIdKey = "y.layout.Layouter.NODE_ID_DPKEY";
			EdgeIdKey = "y.layout.Layouter.EDGE_ID_DPKEY";
			SelectedNodesKey = "y.layout.Layouter.SELECTED_NODES";
			SelectedEdgesKey = "y.layout.Layouter.SELECTED_EDGES";
		}
	}
}
