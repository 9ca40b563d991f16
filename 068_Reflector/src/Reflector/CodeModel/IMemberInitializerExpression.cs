/*
 * A member initializer that pairs a member reference with the expression assigned to it.
 */
namespace Reflector.CodeModel
{
    public interface IMemberInitializerExpression : IExpression, IHasIlOffset
    {
        IMemberReference Member
        {
            get;
            set;
        }
        IExpression Value
        {
            get;
            set;
        }
    }
}
