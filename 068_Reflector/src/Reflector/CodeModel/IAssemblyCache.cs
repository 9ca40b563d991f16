/*
 * Finds a referenced assembly's location and lists cached assemblies and directories.
 */
namespace Reflector.CodeModel
{
	public interface IAssemblyCache
	{
		string QueryLocation(IAssemblyReference value, string localPath);

		IAssemblyLocationCollection Assemblies { get; }
        IStringCollection Directories { get; }
    }
}
