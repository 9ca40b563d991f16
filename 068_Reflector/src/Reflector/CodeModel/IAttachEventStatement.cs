/*
 * A statement node that attaches a listener expression to an event reference expression and
 * carries an IL offset.
 */
namespace Reflector.CodeModel
{
    public interface IAttachEventStatement : IStatement, IHasIlOffset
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
