/*
 * Item state bits, each a distinct power of two from 1 to 64, so states combine with bitwise OR;
 * None is 0.
 */
namespace App.Graph
{
	using System;
	
	[Flags]
	public enum ItemFlags : int
	{
		None = 0,
		Selected = 1,
		Highlighted = 2,
		Hovered = 4,
		Dragged = 8,
		Hidden = 16,
		Faded = 32,
		Pinned = 64,
	}
}
