/*
 * Declares connections to a remote machine's WMI scope, either with an authentication triplet or
 * by machine name alone.
 */
namespace ZalriLio.SQLBackup.Engine.RemoteInstaller.WMI
{
	public interface IManagementScopeConnector
	{
		IManagementScope Connect(string remoteMachine, AuthenticationTriplet auth);
		IManagementScope Connect(string remoteMachineName);
	}
}
