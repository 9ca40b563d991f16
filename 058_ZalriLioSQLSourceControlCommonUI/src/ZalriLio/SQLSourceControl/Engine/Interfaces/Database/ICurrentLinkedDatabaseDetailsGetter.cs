using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Database
{
    /// <summary>
    /// Gives the link details of the database selected now, when it is linked (written from the
    /// callers).
    /// </summary>
    public interface ICurrentLinkedDatabaseDetailsGetter
    {
        bool TryGetCurrentLinkedDatabase(out IMigrationsLinkedDatabaseDetails linkedDatabase);
    }
}
