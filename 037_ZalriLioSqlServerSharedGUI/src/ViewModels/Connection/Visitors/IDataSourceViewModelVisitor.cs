/*
 * Visits a data source view model by its concrete kind, with one Visit overload for each kind:
 * live, scripts folder, source control, backup, Sca, snapshot or unspecified. Each overload
 * returns a T. A new kind needs an overload here and in every implementing visitor.
 */
namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Visitors
{
    public interface IDataSourceViewModelVisitor<out T>
    {
        T Visit(LiveDataSourceViewModel liveDataSourceViewModel);
        T Visit(ScriptsFolderDataSourceViewModel scriptsFolderDataSourceViewModel);
        T Visit(SourceControlDataSourceViewModel sourceControlDataSourceViewModel);
        T Visit(BackupDataSourceViewModel backupDataSourceViewModel);
        T Visit(ScaDataSourceViewModel scaDataSourceViewModel);
        T Visit(SnapshotDataSourceViewModel snapshotDataSourceViewModel);
        T Visit(UnspecifiedDataSourceViewModel unspecifiedDataSourceViewModel);
    }
}
