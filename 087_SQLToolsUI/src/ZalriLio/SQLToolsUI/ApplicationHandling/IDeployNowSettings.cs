/*
 * Per-project deploy-now queries, plus selecting or clearing every object for sync, and the
 * command-line tool's file name.
 */
using ZalriLio.SQLToolsUI.Projects;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public interface IDeployNowSettings
    {
        string CommandLineToolFileName { get; }
        bool HasDeployNowEnabled(IProject project);

        bool HasObjectsSelectedForSync(IProject project);

        void SelectAllObjectsForSync(IProject project);

        void DeselectAllObjectsForSync(IProject project);
    }
}
