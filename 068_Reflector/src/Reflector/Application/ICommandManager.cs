/*
 * Command target that also accepts further targets to add and remove.
 */
using Reflector;

namespace Reflector.Application
{
    interface ICommandManager : ICommandTarget
    {
        void AddTarget(ICommandTarget value);
        void RemoveTarget(ICommandTarget value);
    }
}
