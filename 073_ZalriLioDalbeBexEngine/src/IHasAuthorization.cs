namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An object whose owner is changed with ALTER AUTHORIZATION; the class type names its kind in
    /// that statement ("SCHEMA", "ASYMMETRIC KEY"…), and is empty for objects named without one.
    /// </summary>
    public interface IHasAuthorization
    {
        string AlterAuthorizationClassType { get; }
    }
}
