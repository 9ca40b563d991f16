namespace ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes
{
	/// <summary>
	/// Left is zero; members follow left-to-right order.
	/// </summary>
	public enum DifferenceGroupPart
	{
		Left,
		Middle,
		Right
	}
}
