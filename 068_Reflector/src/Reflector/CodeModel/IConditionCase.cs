/*
 * A switch case whose match is given by a settable condition expression.
 */
namespace Reflector.CodeModel
{
    public interface IConditionCase : ISwitchCase
    {
        IExpression Condition
        {
            get;
            set;
        }
    }
}
