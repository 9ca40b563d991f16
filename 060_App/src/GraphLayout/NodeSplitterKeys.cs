/*
 * Holds one string constant, set in the static constructor, for use as a lookup key.
 */
namespace GraphLayout
{
	internal static class NodeSplitterKeys
	{
		public static readonly string NodeFacesKey;

		static NodeSplitterKeys()
		{
			NodeSplitterKeys.NodeFacesKey = "y.layout.orthogonal.general.NodeSplitter.NODE_FACES";
		}
	}
}
