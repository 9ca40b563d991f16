/*
 * Assembly manager adding generic AssemblyEventArgs events for loaded and unloading assemblies.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IAssemblyManager2 : IAssemblyManager
    {
        event EventHandler<AssemblyEventArgs> AssemblyLoaded2;
        event EventHandler<AssemblyEventArgs> AssemblyUnloading;
    }
}
