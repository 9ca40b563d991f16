/*
 * DENY statement node; Cascade is true when any child of the inherited Options node is a CASCADE
 * option token.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
	public sealed class DenyStatement : GrantOrRevoke
	{
		public bool Cascade
		{
			get
			{
				foreach (Element child in Options.GetChildren())
				{
					if (child.Type == ZalriLioTSqlParser.K_CASCADE_OPT) return true;
				}
				return false;
			}
		}
	}
}
