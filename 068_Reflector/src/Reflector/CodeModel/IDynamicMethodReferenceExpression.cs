/*
 * A method reference given by a name string instead of an IMethodReference, with a target
 * expression and CompileTimeTypePositions.
 */
namespace Reflector.CodeModel
{
    public interface IDynamicMethodReferenceExpression : IExpression, IHasIlOffset
    {
        IExpression Target
        {
            get;
            set;
        }
        string MethodName
        {
            get;
            set;
        }
        int[] CompileTimeTypePositions
        {
            get;
            set;
        }
    }
}
