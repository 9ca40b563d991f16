/*
 * A delegate creation expression naming the delegate type, the target expression and the bound
 * method, all settable.
 */
namespace Reflector.CodeModel
{
    public interface IDelegateCreateExpression : IExpression, IHasIlOffset
    {
        ITypeReference DelegateType
        {
            get;
            set;
        }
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
