using System;

namespace ZalriLio.SqlServer.SharedGUI
{
	/// <summary>
	/// Flags of UI states whose only named value is None, which is zero.
	/// </summary>
	[Flags]
	public enum UIStatus
	{
		None = 0
	}
}
