/*
 * An assignment expression node that pairs a settable target with the assigned value expression
 * and carries an IL offset.
 */
namespace Reflector.CodeModel
{
    public interface IAssignExpression : IExpression, IHasIlOffset
    {
        IExpression Target
        {
            get;
            set;
        }
        IExpression Expression
        {
            get;
            set;
        }
    }
}
