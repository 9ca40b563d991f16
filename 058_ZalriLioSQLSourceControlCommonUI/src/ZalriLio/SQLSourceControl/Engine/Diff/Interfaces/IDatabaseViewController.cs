using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Diff.Interfaces
{
    /// <summary>
    /// The database currently selected in the studio: its connection, active user, link details
    /// and bound database.
    /// </summary>
    public interface IDatabaseViewController : IBoundDatabaseGetter, ILinkedDatabaseDetailsGetter, ICurrentDatabaseIdGetter
    {
        bool DatabaseIsSelected(IDatabaseConnection databaseConnection);

        bool TryGetCurrentDatabaseConnection(out IDatabaseConnection databaseConnection);

        bool TryGetActiveUser(out string activeUser);

        bool TryGetCurrentLinkedDatabase(out IMigrationsLinkedDatabaseDetails linkedDatabase);

        IBoundDatabase GetBoundDatabase();
    }
}
