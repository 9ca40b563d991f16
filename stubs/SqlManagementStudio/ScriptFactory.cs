// Stands in for the management studio's Microsoft.SqlServer.Management.UI.VSIntegration.Editors.ScriptFactory:
// the studio's factory of query windows. No studio runs here, so no window is made.
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using Microsoft.VisualStudio.Shell.Interop;

namespace Microsoft.SqlServer.Management.UI.VSIntegration.Editors
{
    public sealed class ScriptFactory
    {
        public static ScriptFactory Instance { get; } = new ScriptFactory();

        /// <summary>Returns null: there is no studio to open a query window in.</summary>
        public object CreateNewScript(string templatePath, IVsProject project, UIConnectionInfo connection, object liveConnection, string scriptName)
        {
            return null;
        }
    }
}
