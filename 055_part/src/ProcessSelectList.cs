using System;
using ZalriLio.Memory.Engine;

public partial class ProcessSelectForm {
	/// <summary>
	/// Lists the running processes the engine host's engine reports, in the order it gives them.
	/// </summary>
	private void LoadProcessList() {
		IEngineHost host = childHost.GetService(typeof(IEngineHost)) as IEngineHost;
		processListBox.Items.Clear();
		foreach (IIdentifiedItem process in host.Engine.RunningProcesses) {
			processListBox.Items.Add(new ProcessItem(process));
		}
	}

	private partial class ProcessItem {
		private IIdentifiedItem process;

		public ProcessItem(IIdentifiedItem process) {
			this.process = process;
		}
	}
}
