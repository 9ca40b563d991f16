/*
 * Flags that combine, for example Insert | Update = 6. DdlEvent is the int sign bit, apart from
 * the DML bits.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region TriggerEvents
	[Flags]
	public enum	TriggerEvents
	{
		Nothing			= 0,
		Delete			= 1,
		Insert			= 2,
		Update			= 4,
		DdlEvent		= unchecked((int) 0x80000000)
	}
	#endregion
}
