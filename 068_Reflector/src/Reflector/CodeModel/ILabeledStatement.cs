/*
 * A statement that carries a string label name around an inner statement.
 */
namespace Reflector.CodeModel
{
    public interface ILabeledStatement : IStatement, IHasIlOffset
    {
        string Name
        {
            get;
            set;
        }
        IStatement Statement
        {
            get;
            set;
        }
    }
}
