/*
 * ENABLE/DISABLE TRIGGER node whose parts are read from the siblings that follow it, not from its
 * children. The sibling two steps on is the trigger name or ALL, and the one four steps on is the
 * target. The trigger counts as DML only when that fourth sibling is an ObjectName node; anything
 * else reads as DDL.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
	public sealed class EnableDisableStatement : Element
	{
		public bool IsDisable { get { return Type == ZalriLioTSqlParser.K_DISABLE; } }
		public bool AppliesToAll { get { return NextSibling.NextSibling.Type == ZalriLioTSqlParser.K_ALL; } }
		public Name TriggerName { get { return NextSibling.NextSibling as Name; } }
		public Name ObjectName { get { return NextSibling.NextSibling.NextSibling.NextSibling as Name; } }
		public EnableDisableTriggerType TriggerType
		{
			get
			{
				if (NextSibling.NextSibling.NextSibling.NextSibling.Type != StructureParserTokenTypes.ObjectName)
				{
					return EnableDisableTriggerType.DDL;
				}
				return EnableDisableTriggerType.DML;
			}
		}
	}
}
