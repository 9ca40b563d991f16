/*
 * Table is an alias of TableFunction (1); InlineFunction (0) is the default.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region FunctionType
	public enum FunctionType
	{
		InlineFunction,
		TableFunction,
		ScalarFunction,
		Table = TableFunction
	}
	#endregion
}
