/*
 * Bit flags for context menu groups. Each value is a power of two, so the groups can be combined.
 */
using System;

namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid.Data
{
	[Flags]
	internal enum MenuTypes
	{
		None = 0,
		Actions = 1,
		MultiSelectActions = 2,
		Remap = 4,
		ComparisonKey = 8
	}
}
