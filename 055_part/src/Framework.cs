/*
 * Starts a Windows Forms program. Main builds one AppHost in a using block, and the AppHost
 * constructor registers a ProcessSelector and a MemoryMapper as children of its ChildHost. Run
 * then blocks in the main form's message loop until that form closes, and disposal runs after
 * that. ProcessSelector also registers itself as the IProcessSelector service and shows a modal
 * process picker when asked.
 */
using System;

[Provider]
public class AppHost : System.IDisposable {
	private ProcessSelector processSelector = new ProcessSelector();
	private MemoryMapper memoryMapper = new MemoryMapper();
	private bool disposed = false;
	[RouterName]
	private ChildHost childHost = new ChildHost(StringDecoder.Decode("ᒾᒲ"));

	public AppHost() {
		childHost.AddChild(processSelector);
		childHost.AddChild(memoryMapper);
	}

	private void Run(string[] args) {
		processSelector.Run();
	}

	public void Dispose() {
		DisposeResources(true);
		System.GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The disposed flag makes repeat calls no-ops.
	/// </summary>
	protected void DisposeResources(bool disposing) {
		if (!disposed) {
			if (disposing) {
				processSelector.Dispose();

				if (memoryMapper != null) {
					memoryMapper.Dispose();
					memoryMapper = null;
				}
			}

			disposed = true;
		}
	}

	[System.STAThreadAttribute]
	private static void Main(string[] args) {
		using (instance = new AppHost()) {
			instance.Run(args);
		}

		instance = null;
	}

	private static AppHost instance = null;
}

[Provider]
public class ProcessSelector : System.IDisposable, IProcessSelector {
	public void Run() {
		System.Windows.Forms.Application.Run(mainForm);
	}

	[RouterName]
	private ChildHost childHost = new ChildHost(StringDecoder.Decode("ᓀᓒᓗᓍᓘᓠᓜᒯᓘᓛᓖᓜᒾᒲ"));
	private MainForm mainForm = new MainForm();
	private bool disposed = false;

	public ProcessSelector() {
		// Replaces the form built by the field initializer, which is disposed first.
		mainForm.Dispose();
		mainForm = new MainForm();
		childHost.AddChild(mainForm);
		childHost.AddService(typeof(IProcessSelector), this);
	}

	public void Dispose() {
		if (!disposed) {
			mainForm.Dispose();
			mainForm = null;
			disposed = true;
		}
	}

	/// <summary>
	/// Yields 0 if the dialog closes without OK, since the form's selectedId starts at 0 and only
	/// its OK handler sets it.
	/// </summary>
	public int SelectProcess() {
		ProcessSelectForm form = new ProcessSelectForm();
		int selectedId;

		using (childHost.AddChildScope(form)) {
			form.ShowDialog(mainForm);
			selectedId = form.GetSelectedId();
		}

		form.Dispose();

		return selectedId;
	}
}

internal static class StringDecoder {
	internal static string Decode(string encoded) {
		char[] chars = encoded.ToCharArray();
		int remaining = chars.Length;

		while (remaining > 0) {
			int index = remaining - 1;
			// Subtracts 0x1469 from each char code, working from the last char to the first; an
			// empty input yields an empty string.
			chars[index] = (char)(chars[index] - 0x1469);
			remaining = index;
		}

		return string.Intern(new string(chars));
	}
}
