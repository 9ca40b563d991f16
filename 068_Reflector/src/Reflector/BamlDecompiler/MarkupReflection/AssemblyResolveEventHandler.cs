/*
 * Delegate type for handlers of an assembly-resolve event.
 */
namespace Reflector.BamlDecompiler.MarkupReflection
{
    delegate void AssemblyResolveEventHandler(object s, AssemblyResolveEventArgs e);
}
