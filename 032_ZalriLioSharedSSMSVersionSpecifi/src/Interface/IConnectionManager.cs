using System;
using System.Windows.Forms;
using EnvDTE80;

namespace ZalriLio.SharedSSMS.Interface
{
    /// <summary>
    /// The studio's connections: the focused one, the connection dialog and its events.
    /// </summary>
    public interface IConnectionManager
    {
        IConnectionProperties FocusedObjectConnectionProperties(DTE2 application);

        Guid DefaultServerTypeGuid { get; }

        bool GetConnectionFromUser(IWin32Window parent, out IConnectionProperties connProperties, string server, string database);

        void ShowConnectionDialog(DTE2 application);

        event EventHandler<SsmsConnectionDialogClosedEventArgs> ConnectionDialogClosed;

        event EventHandler<SsmsConnectionDialogOpenedEventArgs> ConnectionDialogOpened;
    }
}
