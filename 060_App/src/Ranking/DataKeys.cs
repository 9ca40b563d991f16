namespace Ranking
{
	/// <summary>
	/// The data-provider keys of grouping: the node ids, each node's parent id, the per-node flag that
	/// marks group nodes, the group nodes' insets and minimum sizes. Written from its callers (the
	/// class was in no file); GroupTree reads the first three.
	/// </summary>
	internal static class DataKeys
	{
		public static readonly object NodeIdDpKey = "Grouping.NodeIdDpKey";

		public static readonly object ParentNodeIdDpKey = "Grouping.ParentNodeIdDpKey";

		public static readonly object GroupDpKey = "Grouping.GroupDpKey";

		public static readonly object GroupNodeInsetsDpKey = "Grouping.GroupNodeInsetsDpKey";

		public static readonly object MinimumNodeSizeDpKey = "Grouping.MinimumNodeSizeDpKey";

		public static readonly object NodeExtentKey = "Grouping.NodeExtentKey";
	}
}
