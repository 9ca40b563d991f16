using ZalriLio.SQLBackup.Engine.RemoteInstaller.ConnectionPolicy;

namespace ZalriLio.SQLBackup.Engine.RemoteInstaller.Installer
{
    /// <summary>
    /// IConnectionPolicyConnector implements the class that are used by an IConnectionPolicy. This interface is used by the connection policies to connect to the machine with no user credentials,
    /// or with a user credential. 
    /// </summary>
    public interface IConnectionPolicyConnector
    {
        /// <summary>
        /// Connect without arguments tries without credentials; the other overload uses the given
        /// triplet.
        /// </summary>
        string TargetMachineName { get; }
        IInstaller Connect(AuthenticationTriplet auth);
        IInstaller Connect();
    }
}
