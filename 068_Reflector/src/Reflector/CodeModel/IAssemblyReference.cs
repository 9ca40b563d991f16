/*
 * Assembly identity with name, version, culture, key bytes, hash and retargetable flag, plus a
 * module context and Resolve to the assembly.
 */
using System;

namespace Reflector.CodeModel
{
	public interface IAssemblyReference : IComparable
	{
		IModule Context { get; set; }

		IAssembly Resolve();

        string Name { get; set; }
        Version Version { get; set; }
        string Culture { get; set; }

        byte[] PublicKey { get; set; }
        byte[] PublicKeyToken { get; set; }
        byte[] HashValue { get; set; }
        bool Retargetable { get; set; }
    }
}
