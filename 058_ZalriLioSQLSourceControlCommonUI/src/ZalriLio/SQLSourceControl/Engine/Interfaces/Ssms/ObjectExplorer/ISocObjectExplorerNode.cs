using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer
{
    /// <summary>
    /// The object explorer node selected in the studio (a server, a database, or none), with the
    /// connection it stands for; told when the user interacts with it or disconnects it.
    /// </summary>
    public interface ISocObjectExplorerNode
    {
        bool IsDatabaseNode { get; }

        IDatabaseConnection DatabaseConnection { get; }

        void NotifyInteractedWith();

        void NotifyDisconnected();
    }
}
