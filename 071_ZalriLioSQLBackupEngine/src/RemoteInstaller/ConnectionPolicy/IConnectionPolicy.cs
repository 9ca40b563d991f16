using ZalriLio.SQLBackup.Engine.RemoteInstaller.Installer;

namespace ZalriLio.SQLBackup.Engine.RemoteInstaller.ConnectionPolicy
{
    /// <summary>
    /// The IConnectionPolicy interface is implemented by a series of connection classes. Each connection class attempts to connection to a remote destination,
    /// based on it's underlying policy. This is used by the remote installer to establish the connection. There are currently two types of connection. A connection made with
    /// no credentials (which will either fail or successfully connect), and a connection with user credentials, that is tried multiple times with different users in an attempt
    /// to connect to the remote machine.
    /// </summary>
    public interface IConnectionPolicy
    {
        /// <summary>
        /// Returns the installer for whichever connection attempt the policy accepts.
        /// </summary>
        IInstaller Connect(IConnectionPolicyConnector installer);
    }
}
