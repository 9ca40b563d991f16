/*
 * Expression that refers to a method parameter, with an IL offset.
 */
namespace Reflector.CodeModel
{
	public interface IArgumentReferenceExpression : IExpression, IHasIlOffset
	{
		IParameterReference Parameter { get; set; }
	}
}
