/*
 * Returns the Database for a version string under given Options, and can be cancelled.
 */
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
    public interface IVersionedDatabaseProvider : ICancellable
    {
        Database GetDatabase(string version, Options options);
    }
}
