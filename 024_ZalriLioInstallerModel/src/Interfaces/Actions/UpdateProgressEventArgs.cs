using System;

namespace ZalriLio.Installer.Model.Interfaces.Actions
{
	/// <summary>
	/// Class representing the Event Payload for progress updates during an action invocation.
	/// </summary>
	public class UpdateProgressEventArgs : EventArgs
	{
        public string Description;
		public double ProgressPercent;
    }
}
