/*
 * All (7) is Node, Edge and Labeling together, and AnySide (56) is OnEdge, LeftOfEdge and
 * RightOfEdge together.
 */
namespace App.Maps
{
	using System;
	
	[Flags]
	internal enum LabelPlacement2 : sbyte
	{
		None        = 0,
		Node        = 1,
		Edge        = 2,
		Labeling    = 4,
		All         = 7,
		OnEdge      = 8,
		LeftOfEdge  = 16,
		RightOfEdge = 32,
		AnySide     = 56,
	}
}
