/*
 * An expression naming a method on a target expression, with an IL offset.
 */
namespace Reflector.CodeModel
{
    public interface IMethodReferenceExpression : IExpression, IHasIlOffset
    {
        IExpression Target
        {
            get;
            set;
        }
        IMethodReference Method
        {
            get;
            set;
        }
    }
}
