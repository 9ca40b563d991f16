/*
 * An expression naming a property on a target expression, with an IL offset.
 */
namespace Reflector.CodeModel
{
    public interface IPropertyReferenceExpression : IExpression, IHasIlOffset
    {
        IExpression Target
        {
            get;
            set;
        }
        IPropertyReference Property
        {
            get;
            set;
        }
    }
}
