/*
 * UNPIVOT table source that uses TableSource's defaults and declares no members.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	[Serializable]
	public class Unpivot : TableSource
	{
	}
}
