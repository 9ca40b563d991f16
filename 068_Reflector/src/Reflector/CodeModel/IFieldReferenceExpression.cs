/*
 * A field access expression that pairs a target expression with a field reference and carries an
 * IL offset.
 */
namespace Reflector.CodeModel
{
    public interface IFieldReferenceExpression : IExpression, IHasIlOffset
    {
        IExpression Target
        {
            get;
            set;
        }
        IFieldReference Field
        {
            get;
            set;
        }
    }
}
