using System;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// Operations on the source-control server a database's scripts folder is linked to; disposed
    /// once the caller is done with the server.
    /// </summary>
    public interface IRemoteVcsOperations : IDisposable
    {
    }
}
