/*
 * Anonymous method expression: delegate type, parameters, return type, body block and a captured
 * method declaration, all settable except the parameters.
 */
namespace Reflector.CodeModel
{
	public interface IAnonymousMethodExpression : IExpression, IHasIlOffset
	{
		IType DelegateType { get; set; }
		
		IParameterDeclarationCollection Parameters { get; }
		
		IMethodReturnType ReturnType { get; set; }
		
		IBlockStatement Body { get; set; }

		IMethodDeclaration CapturedMethodDeclaration { get; set; }
	}
}
