/*
 * Ddl and Dml are aliases; DDL (0) is the default.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
	#region EnableDisableTriggerType
	public enum EnableDisableTriggerType
	{
		DDL,
		DML,
		Ddl = DDL,
		Dml = DML
	}
	#endregion
}
