/*
 * Looks up types by assembly-qualified name, and dependency property descriptors by name, owner
 * and target type.
 */
namespace Reflector.BamlDecompiler.MarkupReflection
{
    interface ITypeResolver
    {
        IType GetTypeByAssemblyQualifiedName(string name);

        IDependencyPropertyDescriptor GetDependencyPropertyDescriptor(string name, IType ownerType, IType targetType);
    }
}
