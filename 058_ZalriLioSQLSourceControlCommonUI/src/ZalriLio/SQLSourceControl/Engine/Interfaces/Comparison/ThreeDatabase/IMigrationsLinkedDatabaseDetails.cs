using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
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

        /// <summary>The workspace the latest source-control scripts are fetched into.</summary>
        IWorkspaceId TransientId { get; }

        /// <summary>The workspace holding the scripts the database was last in step with.</summary>
        IWorkspaceId WorkingBaseId { get; }
    }
}
