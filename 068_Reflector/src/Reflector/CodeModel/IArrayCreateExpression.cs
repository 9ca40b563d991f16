/*
 * Array creation expression: element type, dimension expressions and an initializer block.
 */
namespace Reflector.CodeModel
{
	public interface IArrayCreateExpression : IExpression, IHasIlOffset
	{
		IType Type { get; set; }

		IExpressionCollection Dimensions { get; }

		IBlockExpression Initializer { get; set; }
	}
}
