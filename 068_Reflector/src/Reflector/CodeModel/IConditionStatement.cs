/*
 * An if-statement node: a condition expression, with the Then and Else branches typed as block
 * statements rather than bare statements.
 */
namespace Reflector.CodeModel
{
    public interface IConditionStatement : IStatement, IHasIlOffset
    {
        IExpression Condition
        {
            get;
            set;
        }
        IBlockStatement Then
        {
            get;
            set;
        }
        IBlockStatement Else
        {
            get;
            set;
        }
    }
}
