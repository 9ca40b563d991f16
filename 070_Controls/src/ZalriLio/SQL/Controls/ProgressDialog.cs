using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ZalriLio.SQL.Shared;

namespace ZalriLio.SQL.Controls
{
	/// <summary>
	/// Runs a ProgressDialogStart on a worker thread, written from its callers (ProgressDialogWrapper
	/// and the log recovery forms). The dialog shows only when the work outlasts
	/// MaximumTimeWithoutDialog, and then stays at least MinimumTimeDialogIsShown. Cancel asks the
	/// ICancellable to stop; the work ends a cancelled run by throwing OperationCancelledException,
	/// which Run rethrows on the caller's thread, as it does any other exception of the work.
	/// </summary>
	public class ProgressDialog : Form
	{
		private readonly PictureBox m_Picture = new PictureBox { Location = new Point(12, 12), Size = new Size(48, 48) };
		private readonly Label m_Status = new Label { Location = new Point(72, 12), Size = new Size(300, 40) };
		private readonly ProgressBar m_Bar = new ProgressBar { Location = new Point(72, 56), Size = new Size(300, 18) };
		private readonly Button m_Cancel = new Button { Location = new Point(297, 84), Size = new Size(75, 23), Text = "Cancel" };
		private ICancellable m_Cancellable;
		private Thread m_Worker;
		private Exception m_Error;

		public event KeyEventHandler KeyF1;

		public ProgressDialog(bool cancelAllowed)
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(384, 119);
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			KeyPreview = true;
			Controls.AddRange(new Control[] { m_Picture, m_Status, m_Bar, m_Cancel });
			m_Cancel.Click += delegate { CancelRun(); };
			CancelAllowed = cancelAllowed;
			MaximumTimeWithoutDialog = 1000;
			MinimumTimeDialogIsShown = 1500;
		}

		public string StartedText { get; set; }
		public string CancellingText { get; set; }
		public string CanceledText { get; set; }
		public string AbortedText { get; set; }
		public int MaximumTimeWithoutDialog { get; set; }
		public int MinimumTimeDialogIsShown { get; set; }

		public string ProgressText
		{
			get { return Text; }
			set { Text = value; }
		}

		public Image Image
		{
			get { return m_Picture.Image; }
			set { m_Picture.Image = value; }
		}

		public Icon ProgressDialogIcon
		{
			get { return Icon; }
			set { Icon = value; }
		}

		public bool CancelAllowed
		{
			get { return m_Cancel.Enabled; }
			set { m_Cancel.Enabled = value; }
		}

		public bool IsIndeterminate
		{
			get { return m_Bar.Style == ProgressBarStyle.Marquee; }
			set { m_Bar.Style = value ? ProgressBarStyle.Marquee : ProgressBarStyle.Blocks; }
		}

		public void Run(ICancellable cancellable, ProgressDialogStart start)
		{
			m_Cancellable = cancellable;
			m_Error = null;
			if (cancellable != null)
				cancellable.Status = OnStatus;
			m_Status.Text = StartedText;
			m_Worker = new Thread(delegate()
			{
				try { start(); }
				catch (Exception ex) { m_Error = ex; }
			});
			m_Worker.IsBackground = true;
			m_Worker.Start();

			if (!m_Worker.Join(MaximumTimeWithoutDialog))
			{
				Stopwatch shown = Stopwatch.StartNew();
				using (var poll = new System.Windows.Forms.Timer { Interval = 100 })
				{
					poll.Tick += delegate
					{
						if (m_Worker.IsAlive || shown.ElapsedMilliseconds < MinimumTimeDialogIsShown)
							return;
						poll.Stop();
						if (m_Error != null)
							m_Status.Text = m_Error is OperationCancelledException ? CanceledText : AbortedText;
						Close();
					};
					poll.Start();
					ShowDialog();
				}
			}
			m_Worker.Join();
			if (m_Error != null)
				throw m_Error;
		}

		private void CancelRun()
		{
			if (!CancelAllowed || m_Cancellable == null)
				return;
			m_Status.Text = CancellingText;
			m_Cancel.Enabled = false;
			m_Cancellable.CancelOperation();
		}

		private void OnStatus(object sender, StatusEventArgs e)
		{
			if (!IsHandleCreated)
				return;
			BeginInvoke((MethodInvoker)delegate
			{
				if (e.Message != null)
					m_Status.Text = e.Message;
				if (e.Percentage >= 0 && e.Percentage <= 100)
					m_Bar.Value = e.Percentage;
			});
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1 && KeyF1 != null)
				KeyF1(this, e);
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Closing the window asks to cancel, as the Cancel button does; it closes when the work ends.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (m_Worker != null && m_Worker.IsAlive)
			{
				e.Cancel = true;
				CancelRun();
			}
			base.OnFormClosing(e);
		}
	}
}
