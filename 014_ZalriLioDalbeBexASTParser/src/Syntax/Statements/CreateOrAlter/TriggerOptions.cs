/*
 * Trigger option flags.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region TriggerOptions
	[Flags]
	public enum TriggerOptions
	{
		None							= 0,
		Append							= 1,
		NotForReplication				= 2,
		Encryption						= 4,
		/// <summary>
		/// ExecuteAs (8) is its own bit, separate from the specific forms at 16 to 256, so both may
		/// be set together.
		/// </summary>
		ExecuteAs						= 8,
		ExecuteAsCaller					= 16,
		ExecuteAsSelf					= 32,
		ExecuteAsOwner					= 64,
		ExecuteAsIdentifier				= 128,
		ExecuteAsUser					= 256,
		Unknown							= unchecked((int) 0x80000000)
	}
	#endregion
}
