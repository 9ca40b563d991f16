/*
 * Gives a declared variable's kind, name and data type.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Variables
{
	#region IVariableDeclaration
	internal interface IVariableDeclaration
	{
		VariableType VariableType { get; }
		string VariableName { get; }
		DataType.DataType DataType { get; }
	}
	#endregion
}
