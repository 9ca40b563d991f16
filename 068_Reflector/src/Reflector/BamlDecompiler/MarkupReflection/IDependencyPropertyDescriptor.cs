/*
 * Reports whether a dependency property is attached.
 */
namespace Reflector.BamlDecompiler.MarkupReflection
{
    interface IDependencyPropertyDescriptor
    {
        bool IsAttached { get; }
    }
}
