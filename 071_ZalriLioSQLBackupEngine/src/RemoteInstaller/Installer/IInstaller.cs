using System.Collections.Generic;
using ZalriLio.SQLBackup.Engine.RemoteInstaller.ConnectionPolicy;

namespace ZalriLio.SQLBackup.Engine.RemoteInstaller.Installer
{
    /// <summary>
    /// Specifies the overall operatoins that can be held by an installer.
    /// </summary>
    public interface IInstaller
    {
        IServer Server { get; }
        /// <summary>
        /// Returns an int, the result of running the installer on the remote side.
        /// </summary>
        int DoInstall(string localInstallerExePath, Dictionary<string, string> installerArguments);
    }
    public interface IInstallerConnection
    {
        /// <summary>
        /// The policy decides how the connection is made.
        /// </summary>
        IInstaller Connect(IConnectionPolicy connectionPolicy);
    }
}
