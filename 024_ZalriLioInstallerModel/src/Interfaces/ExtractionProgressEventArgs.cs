using System;

namespace ZalriLio.Installer.Model.Interfaces
{
	/// <summary>
	/// Class representing the Event Payload for progress related updates during of extraction of cab file.
	/// </summary>
	public class ExtractionProgressEventArgs : EventArgs
	{
		public double ProgressPercent { get; set; }
	}
}
