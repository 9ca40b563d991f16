/*
 * A default-value expression for a generic argument, with an IL offset.
 */
namespace Reflector.CodeModel
{
    public interface IGenericDefaultExpression : IExpression, IHasIlOffset
    {
        IGenericArgument GenericArgument
        {
            get;
            set;
        }
    }
}
