using System;

namespace ZalriLio.SQLBackup.Engine
{
	// In the UI the job edits are not validated until the user press the 
	// update button. However the engine has to notify the user of changes 
	// of hierarcy incl. job list therefore this class store the pending job 
	// edits in order to predict what job list it would otherwise create 
	// and notify the user upon change in event listeners
	internal class PendingJobAction
	{
		internal JobActions Action;
		internal Object Data;
		/// <summary>
		/// Data is an untyped payload whose meaning depends on Action; readers have to cast it
		/// according to the action kind.
		/// </summary>
		internal PendingJobAction(JobActions action, Object data)
		{
			this.Action = action;
			this.Data = data;
		}
	}
}
