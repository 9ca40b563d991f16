/*
 * A literal constant expression whose value is an untyped object.
 */
namespace Reflector.CodeModel
{
    public interface ILiteralExpression : IExpression, IHasIlOffset
    {
        object Value
        {
            get;
            set;
        }
    }
}
