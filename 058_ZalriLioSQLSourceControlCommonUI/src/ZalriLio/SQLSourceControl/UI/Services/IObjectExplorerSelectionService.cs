namespace ZalriLio.SQLSourceControl.UI.Services
{
    /// <summary>
    /// Follows and moves the object explorer's selection: HookUpEvents starts listening, Select
    /// selects a database's node.
    /// </summary>
    public interface IObjectExplorerSelectionService
    {
        void HookUpEvents();

        void Select(string serverName, string databaseName, string connectionString);
    }
}
