/*
 * Assembly that also reports whether it is available.
 */
namespace Reflector.CodeModel
{
    public interface IAssembly2 : IAssembly
    {
        bool IsAvailable { get; }
    }
}
