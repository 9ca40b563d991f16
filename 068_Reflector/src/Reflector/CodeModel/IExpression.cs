namespace Reflector.CodeModel
{
    /// <summary>
    /// Any expression node of a method body.
    /// </summary>
    public interface IExpression : IHasIlOffset
    {
    }
}
