/*
 * Resolves a reference by asking the assembly cache for its file location and loading that file
 * through the manager. A null location makes LoadFile return null.
 */
namespace Reflector.CodeModel.Assembly {
	internal class AssemblyResolver : IAssemblyResolver {
		private IAssemblyManager assemblyManager;
		private IAssemblyCache assemblyCache;
		public AssemblyResolver(IAssemblyManager assemblyManager, IAssemblyCache assemblyCache) {
			this.assemblyManager = assemblyManager;
			this.assemblyCache = assemblyCache;
		}
		public IAssembly Resolve(IAssemblyReference assemblyReference, string localPath) {
			string location = this.assemblyCache.QueryLocation(assemblyReference, localPath);
			IAssembly assembly = this.assemblyManager.LoadFile(location);
			return assembly;
		}
	}
}
