/*
 * A memory initialize statement whose offset, value and length are each given as expressions, all
 * settable.
 */
namespace Reflector.CodeModel
{
    public interface IMemoryInitializeStatement : IStatement, IHasIlOffset
    {
        IExpression Offset
        {
            get;
            set;
        }
        IExpression Value
        {
            get;
            set;
        }
        IExpression Length
        {
            get;
            set;
        }
    }
}
