/*
 * Decides whether two assembly references are equal.
 */
namespace Reflector.CodeModel
{

	public interface IAssemblyComparer
	{
		bool Equals(IAssemblyReference assemblyReference1, IAssemblyReference assemblyReference2);
	}
}
