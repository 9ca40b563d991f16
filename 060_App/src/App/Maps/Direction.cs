namespace App.Maps
{
	/// <summary>
	/// FlowBottomUp is 2 and FlowTopDown is 3, so the declared order is not the numeric order.
	/// </summary>
	internal enum Direction : sbyte
	{
		None             = 0,
		FlowLeftToRight  = 1,
		FlowTopDown      = 3,
		FlowBottomUp     = 2,
		// The layout orientations as PartitionOrientationStage turns them: 0 keeps the top-to-bottom
		// layout, 3 is the quarter turn opposite to FlowLeftToRight's.
		TopToBottom      = 0,
		RightToLeft      = 3,
	}
}
