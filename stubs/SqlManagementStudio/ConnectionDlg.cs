// Stands in for the management studio's Microsoft.SqlServer.Management.UI.ConnectionDlg assembly:
// its connection dialogs and the server types they offer. No studio runs here: the dialog asks
// nothing and connects to nothing.
using System;
using System.Data;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;

namespace Microsoft.SqlServer.Management.UI.ConnectionDlg
{
    /// <summary>The studio's own connection dialog; it raises DialogIsShown each time one shows.</summary>
    public class ShellConnectionDialog : Form
    {
        public static event EventHandler DialogIsShown;

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            DialogIsShown?.Invoke(this, e);
        }
    }

    public class ConnectionDialog : Form
    {
        public void AddServer(SqlServerType serverType)
        {
        }

        /// <summary>Cancelled at once, with no connection: there is no server list to pick from.</summary>
        public DialogResult ShowDialogValidateConnection(IWin32Window owner, ref UIConnectionInfo connectionInfo, out IDbConnection connection)
        {
            connection = null;
            return DialogResult.Cancel;
        }
    }

    // The server-type ids below are this stand-in's own, not the studio's.
    public class SqlServerType
    {
        public static readonly Guid ServerType = new Guid("00000000-0000-0000-0000-000000000001");
    }

    public class SqlServerCeType
    {
        public static readonly Guid ServerType = new Guid("00000000-0000-0000-0000-000000000002");
    }

    public class OlapServerType
    {
        public static readonly Guid ServerType = new Guid("00000000-0000-0000-0000-000000000003");
    }

    public class RSType
    {
        public static readonly Guid ServerType = new Guid("00000000-0000-0000-0000-000000000004");
    }
}
