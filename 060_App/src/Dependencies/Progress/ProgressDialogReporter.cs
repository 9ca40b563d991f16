/*
 * Shows a progress dialog whose steps advance in lockstep with a worker. Each SetHeading adds a
 * step built around DoCheck, which blocks until _taskContinue is set; Finish, Close, SetTitle and
 * Pulse set it and then wait on _finished until DoCheck has passed. RunWithProgress runs the
 * handler on a thread-pool thread while the dialog is shown modally on the calling thread; Begin
 * shows it on a new thread instead. SetTitle marks the step aborted so DoCheck throws its message,
 * and Close keeps the event set so later steps pass at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;

using System.Threading;

using System.Windows.Forms;
using App.Core;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Shared.Controls;

namespace Dependencies.Progress
{
	internal class ProgressDialogReporter : IProgressReporter, ICancellable
	{
		private delegate DialogResult ShowDialogDelegate(Form dialog);

		/// <summary>
		/// Milliseconds DoCheck waits between polls of _taskContinue.
		/// </summary>
		private const int UpdateFrequency = 500;
		private static readonly ResourceManager ResourceManager;

		private string _title;
		private string _successTitle;
		private string _runningTitle;
		private string _cancellingTitle;		
		private string _cancelledTitle;
		private string _abortedTitle;

		private bool _cancel;

		private ProgressDialogEx _dialog;

		private Thread _thread;

		private IWin32Window _owner;

		private Icon _icon;

		private StatusEventHandler _statusFunction;

		/// <summary>
		/// Auto-reset, so each DoCheck signal releases one waiting Finish, Close, SetTitle or Pulse
		/// call.
		/// </summary>
		private readonly AutoResetEvent _finished = new AutoResetEvent(false);
		private string _taskAbortMessage = string.Empty;
		private bool _taskAborted;
		private bool _closing;

		private int _currentTask = -1;
		private int _taskPercentComplete;
		private string _taskStatus = string.Empty;
		/// <summary>
		/// Manual-reset: it stays set until DoCheck resets it, which DoCheck skips once _closing is
		/// true.
		/// </summary>
		private readonly ManualResetEvent _taskContinue = new ManualResetEvent(false);
		private readonly IList<ProgressTask> _tasks = new List<ProgressTask>();

		public static IProgressReporter Create()
		{
			return (new ProgressDialogReporter());
		}

		private ProgressDialogReporter()
		{
			SetDefaultTitles();
		}

		#region IProgressReporter Members

		public void SetStatus(string progressTitle, string successTitle)
		{
			_title = progressTitle;
			_successTitle = successTitle;
            // Only the two titles come from the arguments; the other four come from this type's
            // resources.
            _runningTitle = ResourceManager.GetString("Running");
            _cancellingTitle = ResourceManager.GetString("Cancelling");
            _cancelledTitle = ResourceManager.GetString("Cancelled");
            _abortedTitle = ResourceManager.GetString("Aborted");
		}

		public void SetDetails(string progressTitle, string runningTitle, string successTitle, string cancellingTitle, string cancelledTitle,
			string abortedTitle)
		{
			_title = progressTitle;
			_runningTitle = runningTitle;
			_successTitle = successTitle;
			_cancellingTitle = cancellingTitle;
			_cancelledTitle = cancelledTitle;
			_abortedTitle = abortedTitle;
		}

		public void SetHeading(string progressText)
		{
			// Each heading becomes one step of the dialog, in the order added; e.g. the PDF
			// exporter adds two, released by its Finish and then its Close calls.
			var task = new ProgressTask(DoCheck, this) {ProgressText = progressText, TaskName = progressText};
			_tasks.Add(task);
		}

		public void Begin()
		{
			_thread = new Thread(ShowDialog);
			_thread.Start();
		}

		public void RunWithProgress(IWin32Window owner, ProgressHandler handler)
		{
			_owner = owner;
			ThreadPool.QueueUserWorkItem(RunTask, handler);

			// Blocks until the dialog closes while the handler runs concurrently on the pool
			// thread.
			ShowDialog();
		}

		private void RunTask(object state)
		{
			((ProgressHandler) state)(this);
		}

		public void Finish()
		{
			// Once a step has been aborted, these calls return at once unless Close has run.
			if (!_taskAborted || _closing)
			{
				_taskContinue.Set();
				_finished.WaitOne();
			}
		}

		public void Close()
		{
			if (!_taskAborted || _closing)
			{
				_closing = true;
				_taskContinue.Set();
				_finished.WaitOne();
			}
		}

		public void SetTitle(string message)
		{
			if (!_taskAborted || _closing)
			{
				// The message is stored before the event is set, so DoCheck sees the abort on
				// waking and throws it.
				_taskAbortMessage = message;
				_taskAborted = true;
				_taskContinue.Set();
				_finished.WaitOne();
			}
		}

		public void Pulse()
		{
			if (!_taskAborted || _closing)
			{
				_taskContinue.Set();
				_finished.WaitOne();
				// Set only after the wait, so the current step completes normally and later calls
				// are skipped by the guard.
				_taskAborted = true;
			}
		}

		public void SetProgress(string description, int percentComplete)
		{
			if (_statusFunction != null)
				_statusFunction(this, new StatusEventArgs(description, percentComplete));

			_taskStatus = description;
			_taskPercentComplete = percentComplete;
		}

		public void Log(string description)
		{
			SetProgress(description, _taskPercentComplete);
		}

		public void SetStep(int percentComplete)
		{
			SetProgress(_taskStatus, percentComplete);
		}

		public bool Cancel
		{
			get { return _cancel; }
			private set { _cancel = value; }
		}

		public Icon Icon
		{
			get { return _icon; }
			set { _icon = value; }
		}

		public DialogResult ShowModal(Form dialog)
		{
			// Requires the progress dialog to be showing, since _dialog is null otherwise; calls
			// from another thread are marshalled to the dialog's thread.
			if (_dialog.InvokeRequired)
			{
				return
					(DialogResult)
						_dialog.Invoke(new ShowDialogDelegate(ShowAndAllowFormToCloseInternal), new object[] {dialog});
			}
			return ShowAndAllowFormToCloseInternal(dialog);
		}

		private DialogResult ShowAndAllowFormToCloseInternal(Form dialog)
		{
			return Cancel ? DialogResult.Cancel : dialog.ShowDialog(_dialog);
		}

		#endregion

		private void SetDefaultTitles()
		{
			SetStatus(ResourceManager.GetString("Title"), ResourceManager.GetString("Success"));
		}

		private void DoCheck()
		{
			_currentTask++;
			// Polls in 500 ms slices until one of the worker-side calls sets the event.
			while (!_taskContinue.WaitOne(TimeSpan.FromMilliseconds(UpdateFrequency), false))
			{
			}

			// Read before _finished is signalled, after which the worker may change the flag.
			bool aborted = _taskAborted;
			if (!_closing)
				_taskContinue.Reset();
			_finished.Set();

			if (aborted)
				throw new Exception(_taskAbortMessage);
		}

		private void ShowDialog()
		{
			_dialog = new ProgressDialogEx
			          	{
			          		ProgressTitle = _title,
			          		TitleRunning = _runningTitle,
			          		TitleSuccess = _successTitle,
			          		TitleCancelling = _cancellingTitle,
			          		TitleCancelled = _cancelledTitle,
			          		TitleAborted = _abortedTitle,
			          		AutoQuitDialogBox = AppHost.Project != null && AppHost.Project.Options.HideProgressDialogs
			          	};
			_dialog.SetTasks(_tasks);
			_dialog.Icon = _icon;
			// Blocks until the dialog closes; the auto-quit choice is then copied back to the
			// project options when a project is open.
			_dialog.ShowDialog(_owner);
			if(AppHost.Project != null)
				AppHost.Project.Options.HideProgressDialogs = _dialog.AutoQuitDialogBox;
			_dialog.Dispose();
			_dialog = null;
		}

		#region ICancellable Members

		void ICancellable.CancelOperation()
		{
			Cancel = true;
		}

		StatusEventHandler ICancellable.Status
		{
			get { return _statusFunction; }
			set { _statusFunction = value; }
		}

		#endregion

        static ProgressDialogReporter()
        {
            // A static constructor runs before the first instance constructor, so SetDefaultTitles
            // can already read resources named after this type.
            ResourceManager = new ResourceManager(typeof(ProgressDialogReporter));
        }
	}
}
