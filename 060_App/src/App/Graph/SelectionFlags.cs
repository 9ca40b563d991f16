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
		// The state-change flags NodeStateEventArgs reads: Selected marks a change of selection;
		// Changed, which its public constructor reports, marks every state as changed.
		Selected = 4,
		Changed = ~0,
	}
}
