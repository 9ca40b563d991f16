/*
 * A named namespace holding a get-only list of type declarations.
 */
namespace Reflector.CodeModel
{
    public interface INamespace
    {
        string Name
        {
            get;
            set;
        }
        ITypeDeclarationCollection Types
        {
            get;
        }
    }
}
