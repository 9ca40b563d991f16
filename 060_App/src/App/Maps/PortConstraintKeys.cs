namespace App.Maps
{
	/// <summary>
	/// Utility class that collects constants for data provider keys in layout graphs.
	/// </summary>
	internal static class PortConstraintKeys
	{
		/// <summary>
		/// Key for the source side of an edge.
		/// </summary>
		public static readonly object SourcePortConstraintKey = "y.layout.PortConstraintKeys.PortConstraintKeys.SPC_KEY";

		/// <summary>
		/// Key for the target side of an edge.
		/// </summary>
		public static readonly object TargetPortConstraintKey = "y.layout.PortConstraintKeys.PortConstraintKeys.TPC_KEY";

		/// <summary>
		/// Key for the source group id of an edge.
		/// </summary>
		public static readonly object SourceGroupIdKey = "y.layout.PortConstraintKeys.SOURCE_GROUPID_KEY";

		/// <summary>
		/// Key for the target group id of an edge.
		/// </summary>
		public static readonly object TargetGroupIdKey = "y.layout.PortConstraintKeys.TARGET_GROUPID_KEY";
	}
}
