namespace ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes
{
	/// <summary>
	/// Left is zero; members follow left-to-right order.
	/// </summary>
	public enum DifferenceGroupPart
	{
		Left,
		Middle,
		Right,
		// The two halves of a region's heading band; DrawGroupBackground gives them the plain fill.
		LeftHeaded,
		RightHeaded
	}
}
