/*
 * Option flags for procedures.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region ProcedureOptions
	[Flags]
	public enum ProcedureOptions
	{
		None							= 0,
		ForReplication					= 1,
		Encryption						= 2,
		Recompile						= 4,
		ExecuteAsCaller					= 8,
		ExecuteAsSelf					= 16,
		ExecuteAsOwner					= 32,
		ExecuteAsSpecificUser			= 64,
		ExecuteAsBadIdentifier			= 128,
		NativeCompilation				= 256,
		/// <summary>
		/// ORs the five EXECUTE AS bits, 8|16|32|64|128 = 248, so (options &amp; ExecuteAs) != 0
		/// means some EXECUTE AS form was seen.
		/// </summary>
		ExecuteAs						= ExecuteAsCaller | ExecuteAsSelf | ExecuteAsOwner | ExecuteAsSpecificUser | ExecuteAsBadIdentifier,
		BadOption						= unchecked((int) 0x80000000),
		// The names the script-folder reader uses.
		WithRecompile					= Recompile,
		/// <summary>
		/// These aliases share their values, so each compares equal to the member it names.
		/// </summary>
		WithEncryption					= Encryption,
		EncryptionSpecified				= Encryption,
		WithExecuteAs					= ExecuteAs,
		ExecuteAsSpecified				= ExecuteAs
	}
	#endregion
}
