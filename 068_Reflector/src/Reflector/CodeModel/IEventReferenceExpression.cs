/*
 * An expression naming an event on a target expression, with both parts settable and an IL offset
 * attached.
 */
namespace Reflector.CodeModel
{
    public interface IEventReferenceExpression : IExpression, IHasIlOffset
    {
        IExpression Target
        {
            get;
            set;
        }
        IEventReference Event
        {
            get;
            set;
        }
    }
}
