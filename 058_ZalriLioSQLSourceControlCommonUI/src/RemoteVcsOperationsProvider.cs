/*
 * Supplies the remote version-control operations for a bound database by going through its linked
 * database to its script folder project root.
 */
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;

namespace ZalriLio.SQLSourceControl.CommonUI
{
	internal sealed class RemoteVcsOperationsProvider : IRemoteVcsOperationsProvider
	{
		public IRemoteVcsOperations GetRemoteVcsOperations(IBoundDatabase boundDatabase)
		{
			return boundDatabase.LinkedDatabase.ScriptFolderProjectRoot.GetRemoteVcsOperations();
		}
	}
}
