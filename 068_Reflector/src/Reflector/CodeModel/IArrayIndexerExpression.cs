/*
 * Array element access made of a target expression and its index expressions.
 */
namespace Reflector.CodeModel
{
	public interface IArrayIndexerExpression : IExpression, IHasIlOffset
	{
		IExpression Target { get; set; }

		IExpressionCollection Indices { get; }
	}
}
