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
        ISrcCLocation ScriptFolderProjectRoot { get; }

        DevelopmentModel DevModel { get; }
    }
}
