using System.Collections;
using System.Reflection;

namespace ZalriLio.Reflector.Tools
{
	/// <summary>
	/// Interface to be implemented by disassemblers that require access to the .net Global Assembly Cache.
	/// </summary>
	public interface IGacLocationFinder
	{
		/// <summary>
		/// Find the assembly given the identity. Returns the path to the dll or null if not found.
		/// </summary>
		string LocateAssembly(string assemblyIdentity, ProcessorArchitecture architecture);

		/// <summary>
		/// Gets the locations of all the assemblies in the GAC
		/// </summary>
		IEnumerable Assemblies { get; }
	}
}
