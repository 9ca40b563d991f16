/*
 * Assembly kinds numbered zero to three, with None as zero.
 */
namespace Reflector.CodeModel
{
	public enum AssemblyType
	{
		None = 0,
		Console = 1,
		Application = 2,
		Library = 3,
	}
}
