/*
 * Read-only, index-based collection of add-ins over the non-generic collection interfaces.
 */
using System.Collections;

namespace Reflector.Application
{
    interface IAddInCollection : ICollection, IEnumerable
    {
        IAddIn this[int index] { get; }
    }
}
