/*
 * Versioning settings of a data source: a VersionType with SpecificVersion, plus folder locations;
 * Clone returns an IDataSource.
 */
using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
    public interface IVersionedDatasource
    {
        VersionType VersionType { get; set; }
        string SpecificVersion { get; set; }
        ScriptsFolderLocation ScriptFolderLocation { get; set; }
        MigrationsV1FolderLocation MigrationsFolderLocation { get; set; }

        IDataSource Clone();
    }
}
