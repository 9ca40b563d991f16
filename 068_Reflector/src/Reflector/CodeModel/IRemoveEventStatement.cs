/*
 * A statement node that removes a listener expression from an event reference, with an IL offset.
 */
namespace Reflector.CodeModel
{
    public interface IRemoveEventStatement : IStatement, IHasIlOffset
    {
        IEventReferenceExpression Event
        {
            get;
            set;
        }
        IExpression Listener
        {
            get;
            set;
        }
    }
}
