/*
 * A reference to a module by name, with a settable context module and Resolve returning the
 * module.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IModuleReference : IComparable
    {
        IModule Context
        {
            get;
            set;
        }
        IModule Resolve();
        string Name
        {
            get;
            set;
        }
    }
}
