namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An object that carries the object id SQL Server gives it in sys.objects.
    /// </summary>
    public interface ISysobjectIdentifiable
    {
        int SysobjectID { get; }
    }

    /// <summary>
    /// An object that has an owner it can be transferred to with ALTER AUTHORIZATION.
    /// </summary>
    public interface IHasAuthorization
    {
        string AlterAuthorizationClassType { get; }
    }
}
