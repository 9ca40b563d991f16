/*
 * Kinds of property in markup: key, value, content, list, dictionary or complex.
 */
namespace Reflector.BamlDecompiler.MarkupReflection
{
    enum PropertyType
    {
        Key,
        Value,
        Content,
        List,
        Dictionary,
        Complex
    }
}
