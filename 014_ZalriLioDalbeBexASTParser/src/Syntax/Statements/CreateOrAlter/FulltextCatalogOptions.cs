/*
 * Flags that combine, so AccentSensitivityOn | AsDefault = 5. Having neither accent bit set means
 * the option was not given.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region FulltextCatalogOptions
	[Flags]
	public enum FulltextCatalogOptions
	{
		None						= 0,
		AccentSensitivityOn			= 1,
		AccentSensitivityOff		= 2,
		AsDefault					= 4,
		UnknownOption				= unchecked((int) 0x80000000)
	}
	#endregion
}
