using ZalriLio.Compare.CommonUI.Shared.Model;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	// This is useful to store a "switch" data source request, so we can come back and finish it later, after changing
	// the project over to Scripts Folder (as part of the flow to connect to source control)
	public struct SwitchSynchronizationDirectionInfo
	{
		public readonly SynchronizationDirection CurrentSynchronizationDirection;
		public readonly bool IsDifferentProject;

		/// <summary>
		/// The fields are readonly and set only here, so a stored request cannot change before it
		/// is finished.
		/// </summary>
		public SwitchSynchronizationDirectionInfo(SynchronizationDirection currDirection, bool isDifferentProject)
		{
			CurrentSynchronizationDirection = currDirection;
			IsDifferentProject = isDifferentProject;
		}
	}
}
