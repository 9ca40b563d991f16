namespace Reflector.CodeModel
{
    /// <summary>
    /// Any statement node of a method body.
    /// </summary>
    public interface IStatement : IHasIlOffset
    {
    }
}
