/*
 * String keys for the per-edge and per-node label candidate arrays that the layout stages share.
 */
namespace App.Maps
{
	internal static class LabelLayoutKeys
	{
		public static readonly object EdgeLabelLayoutKey;

		public static readonly object NodeLabelLayoutKey;

		static LabelLayoutKeys()
		{
			EdgeLabelLayoutKey = "LabelLayoutKeys.EDGE_LABEL_LAYOUT_KEY";
			NodeLabelLayoutKey = "LabelLayoutKeys.NODE_LABEL_LAYOUT_KEY";
		}
	}
}
