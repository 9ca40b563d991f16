namespace App.Grid.Layout
{
	/// <summary>
	/// Append is 0.
	/// </summary>
	internal enum Level : sbyte
	{
		Append         = 0,
		NodeLabel      = 1,
		NodePort       = 2,
		NodePortLabel  = 3,
		// The layering's names for the layers of a group's source and target group nodes
		// (SwimLaneLayouter.ApplyGroupBounds leaves out types 2 and 3 as HierarchyLayout does).
		SourceGroupNodes = 2,
		TargetGroupNodes = 3,
	}
}
