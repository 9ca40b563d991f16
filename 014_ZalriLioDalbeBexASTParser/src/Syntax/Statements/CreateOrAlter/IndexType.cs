/*
 * Flags that combine, for example Unique | Clustered = 6. NoneSpecified is 0, and Unknown takes
 * bit 0.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region IndexType
	[Flags]
	public enum IndexType
	{
		NoneSpecified	= 0,
		Unknown = 1,
		Unique			= 2,
		Clustered		= 4,
		Nonclustered	= 8,
		Columnstore		= 16,
		Hash			= 32,  // probably only valid from 2014 upwards
	}
	#endregion
}
