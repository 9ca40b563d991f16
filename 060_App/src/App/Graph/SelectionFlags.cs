namespace App.Graph
{
	using System;
	
	/// <summary>
	/// Extend and Toggle may be combined.
	/// </summary>
	[Flags]
	internal enum SelectionFlags : int
	{
		None = 0,
		Extend = 1,
		Toggle = 2,
	}
}
