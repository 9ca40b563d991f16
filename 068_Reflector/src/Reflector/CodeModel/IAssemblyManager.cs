/*
 * Manages assemblies: loads from a file or by reference with a local path, saves, unloads, and
 * exposes loaded and unloaded events; comparer, resolver and symbols are settable.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IAssemblyManager
	{
		event EventHandler AssemblyLoaded;
		event EventHandler AssemblyUnloaded;

        IAssembly LoadFile(string location);
        void SaveFile(IAssembly value, string location);
        IAssembly Load(IAssemblyReference value, string localPath);
        void Unload(IAssembly value);

		IAssemblyCollection Assemblies { get; }

        IAssemblyComparer Comparer { get; set; }
        IAssemblyResolver Resolver { get; set; }
	    bool Symbols { get; set; }
    }
}
