/*
 * A memory copy statement whose destination, source and length are each given as expressions, all
 * settable.
 */
namespace Reflector.CodeModel
{
    public interface IMemoryCopyStatement : IStatement, IHasIlOffset
    {
        IExpression Destination
        {
            get;
            set;
        }
        IExpression Source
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
