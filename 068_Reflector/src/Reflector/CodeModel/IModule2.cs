/*
 * Extends IModule with a get-only collection of namespaces, each holding type declarations.
 */
namespace Reflector.CodeModel
{
    public interface IModule2 : IModule
    {
        INamespaceCollection Namespaces { get; }
    }
}
