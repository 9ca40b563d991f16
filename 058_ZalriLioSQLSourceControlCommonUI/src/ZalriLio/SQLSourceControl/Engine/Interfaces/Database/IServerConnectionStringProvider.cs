namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Database
{
    /// <summary>
    /// Gives the connection string of the server of the current context. The object locking
    /// queries read it each time they run, so they follow the current context.
    /// </summary>
    public interface IServerConnectionStringProvider
    {
        string GetServerConnectionString();
    }
}
