// Stands in for the management studio's Microsoft.SqlServer.Management.UI.VSIntegration.ISqlToolsWindowWithConnectionState:
// a studio document window (a query window) and the connection it uses.
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;

namespace Microsoft.SqlServer.Management.UI.VSIntegration
{
    public interface ISqlToolsWindowWithConnectionState
    {
        UIConnectionInfo Connection { get; }
    }
}
