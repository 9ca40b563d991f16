namespace Reflector.CodeModel
{
    /// <summary>
    /// Any type a signature can name: a reference, an array, a pointer, a generic argument.
    /// </summary>
    public interface IType
    {
    }
}
