using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// How a database is linked: the source-control location of its scripts folder and its
    /// development model.
    /// </summary>
    public interface IMigrationsLinkedDatabaseDetails
    {
        DatabaseId DatabaseId { get; }

        ISrcCLocation ScriptFolderProjectRoot { get; }

        /// <summary>
        /// The separate migrations folder of the first migrations format, where the link has one.
        /// </summary>
        ISrcCLocation MigrationsFolderProjectRoot { get; }

        MigrationSupport MigrationSupport { get; }

        DevelopmentModel DevModel { get; }
    }
}
