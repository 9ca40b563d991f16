using System;

namespace Reflector.CodeModel
{
    /// <summary>
    /// A type list that reports each change, so a module can drop the namespace view it built
    /// from it.
    /// </summary>
    public interface ITypeDeclarationCollection2 : ITypeDeclarationCollection
    {
        event EventHandler CollectionChanged;
    }
}
