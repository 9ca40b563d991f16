using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    /// <summary>
    /// The link details of the database selected in the studio, as the database view controller
    /// finds them (written from the callers: the setup and migrations task controllers).
    /// </summary>
    internal sealed class CurrentLinkedDatabaseDetailsGetter : ICurrentLinkedDatabaseDetailsGetter
    {
        readonly IDatabaseViewController m_DatabaseViewController;

        public CurrentLinkedDatabaseDetailsGetter(IDatabaseViewController databaseViewController)
        {
            m_DatabaseViewController = databaseViewController;
        }

        public bool TryGetCurrentLinkedDatabase(out IMigrationsLinkedDatabaseDetails linkedDatabase) =>
            m_DatabaseViewController.TryGetCurrentLinkedDatabase(out linkedDatabase);
    }
}
