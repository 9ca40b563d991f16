namespace Reflector.CodeModel
{
    /// <summary>
    /// A member declared in a type: method, field, property or event.
    /// </summary>
    public interface IMemberDeclaration : IMemberReference
    {
    }
}
