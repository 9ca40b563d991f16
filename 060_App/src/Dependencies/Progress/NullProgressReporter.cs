/*
 * Stands in for a progress reporter where no UI is wanted. Every status, progress and lifecycle
 * call does nothing, RunWithProgress runs the handler at once on the calling thread, Cancel stays
 * false and ShowModal shows the dialog without an owner. Instances come from Create, since the
 * constructor is private.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Dependencies.Progress
{
	internal class NullProgressReporter : IProgressReporter
	{
		private NullProgressReporter()
		{
		}

		public void SetStatus(string progressTitle, string successTitle)
		{
		}

		public void SetDetails(string progressTitle, string runningTitle, string successTitle, string cancellingTitle, string cancelledTitle,
			string abortedTitle)
		{
		}

		public void SetHeading(string progressText)
		{
		}

		public void Begin()
		{
		}

		public void RunWithProgress(IWin32Window owner, ProgressHandler handler)
		{
			// The handler receives this reporter, so its own progress calls land in the empty
			// methods here.
			handler(this);
		}

		public void Finish()
		{
		}

		public void Close()
		{
		}

		public void SetTitle(string message)
		{
		}

		public void Pulse()
		{
		}

		public void SetProgress(string description, int percentComplete)
		{
		}

		public void Log(string description)
		{
		}

		public void SetStep(int percentComplete)
		{
		}

		public bool Cancel
		{
			get { return false; }
		}

		public Icon Icon
		{
			get { return null; }
			set { }
		}

		public DialogResult ShowModal(Form dialog)
		{
			return dialog.ShowDialog();
		}

		public static IProgressReporter Create()
		{
			return new NullProgressReporter();
		}
	}
}
