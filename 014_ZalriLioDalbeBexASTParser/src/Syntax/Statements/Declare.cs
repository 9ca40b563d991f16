/*
 * DECLARE statement node in which every child is one declared variable.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
	public sealed class Declare : Element
	{
		public ICollection<Element> NewVariables
		{
			get { return GetChildren(); }
		}
	}
}
