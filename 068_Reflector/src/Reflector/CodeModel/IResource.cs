/*
 * The base for module resources: the owning module, a ResourceVisibility and a name, all settable
 * and comparable.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IResource : IComparable
    {
        IModule Module
        {
            get;
            set;
        }
        ResourceVisibility Visibility
        {
            get;
            set;
        }
        string Name
        {
            get;
            set;
        }
    }
}
