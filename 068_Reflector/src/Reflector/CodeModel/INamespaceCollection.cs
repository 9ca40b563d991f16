/*
 * Enumerable namespaces looked up by a name string. Entries grow by adding type declarations one
 * at a time, with no call that adds a namespace.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface INamespaceCollection : IEnumerable
    {
        int Count { get; }
        void AddTypeDeclaration(ITypeDeclaration typeDeclaration);
        INamespace this[string namespaceName] { get; }
    }
}
