namespace ZalriLio.Shared
{
	/// <summary>
	/// The grid's message texts. The part ships no resource file for them, so the one message its
	/// code uses is given here: a format of the index and the inclusive bounds (0, 1, 2).
	/// </summary>
	internal static class GridResources
	{
		internal static string ERR_INDEXOUTOFRANGE
		{
			get { return "Index {0} is out of range {1} to {2}."; }
		}
	}
}
