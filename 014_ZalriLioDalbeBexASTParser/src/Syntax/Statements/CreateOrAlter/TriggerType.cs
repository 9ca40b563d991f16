/*
 * BadTriggerType comes last (3), so an unset value reads as For.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region TriggerType
	public enum TriggerType
	{
		For,
		After,
		InsteadOf,
		BadTriggerType
	}
	#endregion
}
