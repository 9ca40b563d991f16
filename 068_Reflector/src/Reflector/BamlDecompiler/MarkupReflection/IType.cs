/*
 * Type abstraction for markup reflection: qualified name, subclass test and equality against
 * another type.
 */
namespace Reflector.BamlDecompiler.MarkupReflection
{
    interface IType
    {
        string AssemblyQualifiedName { get; }

        bool IsSubclassOf(IType type);

        bool Equals(IType type);
    }
}
