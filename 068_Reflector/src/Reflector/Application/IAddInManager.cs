/*
 * Loads add-ins from one or many locations, unloads them, and exposes them.
 */
namespace Reflector.Application
{
    interface IAddInManager
    {
        void Load(string location);
        void Load(string[] locations);

        void Unload(IAddIn addIn);

        IAddInCollection AddIns { get; }
    }
}
