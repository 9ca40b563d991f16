// Stands in for the IDE host's add-in extensibility interfaces: the host calls these methods on
// an add-in as it loads, starts, updates and unloads it.
using System;

namespace Extensibility
{
    public enum ext_ConnectMode
    {
    }

    public enum ext_DisconnectMode
    {
    }

    public interface IDTExtensibility2
    {
        void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom);
        void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);
        void OnAddInsUpdate(ref Array custom);
        void OnStartupComplete(ref Array custom);
        void OnBeginShutdown(ref Array custom);
    }
}
