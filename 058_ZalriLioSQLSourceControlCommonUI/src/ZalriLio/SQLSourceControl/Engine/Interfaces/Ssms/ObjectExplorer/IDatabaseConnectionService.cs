using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer
{
    /// <summary>
    /// Keeps track of the studio's connections: told when the user works with one and when one
    /// is disconnected.
    /// </summary>
    public interface IDatabaseConnectionService
    {
        void NotifyInteractedWith(IDatabaseConnection databaseConnection);

        void NotifyDisconnected(IDatabaseConnection databaseConnection);
    }
}
