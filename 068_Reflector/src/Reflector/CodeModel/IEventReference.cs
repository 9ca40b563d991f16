/*
 * An event reference carrying the event type, a Resolve call that returns the declaration, and a
 * settable GenericEvent link.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IEventReference : IMemberReference, IComparable
    {
        ITypeReference EventType
        {
            get;
            set;
        }
        IEventDeclaration Resolve();
        IEventReference GenericEvent
        {
            get;
            set;
        }
    }
}
