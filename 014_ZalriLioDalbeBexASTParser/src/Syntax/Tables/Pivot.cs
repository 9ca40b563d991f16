/*
 * Marks a pivot table source; all behaviour comes from TableSource.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	[Serializable]
	public class Pivot : TableSource
	{
	}
}
