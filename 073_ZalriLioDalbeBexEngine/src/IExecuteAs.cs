namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A module that runs as a named user (EXECUTE AS 'user'); null when it runs as caller, self or
    /// owner.
    /// </summary>
    public interface IExecuteAs
    {
        User ExecuteAs { get; }
    }
}
