/*
 * An internal extension of IGroupOperation that adds a settable declaring type.
 */
namespace Reflector.CodeModel
{
    internal interface IGroupOperation2 : IGroupOperation, IQueryOperation
    {
        IType DeclaringType
        {
            get;
            set;
        }
    }
}
