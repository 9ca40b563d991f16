using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Database
{
    /// <summary>
    /// Gives the link details of a database, when it is linked to source control.
    /// </summary>
    public interface ILinkedDatabaseDetailsGetter
    {
        bool TryGetLinkedDatabase(DatabaseId databaseId, out IMigrationsLinkedDatabaseDetails linkedDatabase);
    }
}
