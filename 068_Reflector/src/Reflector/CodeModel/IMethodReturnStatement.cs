/*
 * A return statement node holding the settable returned expression, with an IL offset.
 */
namespace Reflector.CodeModel
{
    public interface IMethodReturnStatement : IStatement, IHasIlOffset
    {
        IExpression Expression
        {
            get;
            set;
        }
    }
}
