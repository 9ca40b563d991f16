/*
 * Exposes an underlying WMI ManagementScope object through an interface.
 */
using System.Management;

namespace ZalriLio.SQLBackup.Engine.RemoteInstaller.WMI
{
	public interface IManagementScope
	{
		ManagementScope Object { get; }
	}
}
