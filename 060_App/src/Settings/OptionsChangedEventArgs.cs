using System;

namespace Settings
{
	/// <summary>
	/// Tells the project's listeners (ConnectionEventHandler) which kind of option changed.
	/// Written for this build from its callers (DependencyOptions raises it; ProjectDiagram reads
	/// Type); the original class is in no file.
	/// </summary>
	internal class OptionsChangedEventArgs : EventArgs
	{
		public OptionsChangedEventArgs(ConnectionStage type)
		{
			Type = type;
		}

		public ConnectionStage Type { get; private set; }
	}
}
