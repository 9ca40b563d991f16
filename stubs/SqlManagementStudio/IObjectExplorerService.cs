// Stands in for the management studio's Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.IObjectExplorerService:
// the studio's Object Explorer window.
namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    public interface IObjectExplorerService
    {
        /// <summary>Opens the studio's connect dialog and adds the server connected to.</summary>
        void NewConnection();

        void GetSelectedNodes(out int arraySize, out INodeInformation[] nodes);
    }
}
