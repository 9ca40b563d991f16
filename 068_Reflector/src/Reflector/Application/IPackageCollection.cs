/*
 * Read-only, index-based collection of packages over the non-generic collection interfaces.
 */
using System.Collections;

namespace Reflector.Application
{
    interface IPackageCollection : ICollection, IEnumerable
    {
        IPackage this[int index] { get; }
    }
}
