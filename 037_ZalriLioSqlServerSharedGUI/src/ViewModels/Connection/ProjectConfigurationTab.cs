/*
 * Names the tabs a project configuration window can open on.
 */
namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
    public enum ProjectConfigurationTab
    {
        DataSource,
        Options,
        OwnerMapping,
        TableMapping,
        TablesAndViews
    }
}
