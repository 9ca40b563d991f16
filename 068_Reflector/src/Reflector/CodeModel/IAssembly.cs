/*
 * Loaded assembly: inherits location and attributes, and adds its manager, hash algorithm, kind,
 * entry point, modules, resources and a status string.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IAssembly : IAssemblyLocation, ICustomAttributeProvider
	{
        IAssemblyManager AssemblyManager { get; set; }
        HashAlgorithm HashAlgorithm { get; set; }
		AssemblyType Type { get; set; }

        IMethodDeclaration EntryPoint { get; set; }

		IModuleCollection Modules { get; }
		IResourceCollection Resources { get; }
		string Status { get; }
	}
}
