/*
 * Four flag bits, from Node as 1 to Edge as 8, combinable with bitwise OR; None is 0.
 */
namespace App.Maps
{
	using System;
	
	[Flags]
	internal enum GroupFlags : int
	{
		None    = 0,
		Node    = 1,
		Port    = 2,
		Label   = 4,
		Edge    = 8,
	}
}
