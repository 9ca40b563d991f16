/*
 * A lambda expression node with a get-only parameter list, a settable body expression, and a
 * settable CapturedMethodDeclaration.
 */
namespace Reflector.CodeModel
{
    public interface ILambdaExpression : IExpression, IHasIlOffset
    {
        IVariableDeclarationCollection Parameters
        {
            get;
        }
        IExpression Body
        {
            get;
            set;
        }

        IMethodDeclaration CapturedMethodDeclaration { get; set; }
    }
}
