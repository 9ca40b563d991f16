/*
 * Flags that combine, for example Encryption | SchemaBinding = 3. UnknownOption is the int sign
 * bit, so it never overlaps the other options.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region FunctionOptions
	[Flags]
	public enum FunctionOptions
	{
		Nothing							= 0,
		Encryption						= 1,
		SchemaBinding					= 2,
		ReturnsNullOnNullInput			= 4,
		CalledOnNullInput				= 8,
		ExecuteAs						= 16,
		NativeCompilation				= 32,
		UnknownOption					= unchecked((int) 0x80000000)
	}
	#endregion
}
