/*
 * Exposes a data type's built-in kind together with its parameters, such as size, scale and name.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;

namespace ZalriLio.DalbeBex.ASTParser.Interfaces
{
	public interface IDataType
	{
		IDataTypeParameters Parameters { get; }
		BuiltInDataType BuiltInType { get; }
	}
}
