/*
 * A conditional expression node with a condition and two branch expressions, Then and Else, each
 * settable, plus an IL offset.
 */
namespace Reflector.CodeModel
{
    public interface IConditionExpression : IExpression, IHasIlOffset
    {
        IExpression Condition
        {
            get;
            set;
        }
        IExpression Then
        {
            get;
            set;
        }
        IExpression Else
        {
            get;
            set;
        }
    }
}
