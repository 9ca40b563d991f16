/*
 * Returns the cancellable sequence of MigrationScript entries between a from and a to VersionInfo.
 */
using ZalriLio.Legacy.ProgressTasks;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
    public interface IMigrationScriptProvider : ICancellable
    {
        IEnumerable<MigrationScript> GetMigrationScripts(VersionInfo fromVersion, VersionInfo toVersion);
    }
}
