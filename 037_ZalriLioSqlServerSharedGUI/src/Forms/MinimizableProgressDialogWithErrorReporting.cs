using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.SqlServer.SharedGUI.Forms.MainForm;
using ZalriLio.Shared.Controls;

namespace ZalriLio.SqlServer.SharedGUI.Forms
{
	/// <summary>
	/// Progress dialog that minimises the main window along with itself and shows a report link
	/// once the worker thread throws.
	/// </summary>
	public class MinimizableProgressDialogWithErrorReporting : ProgressDialogEx
	{
		private readonly IMainForm m_MainForm;
		private readonly FormWindowState m_MainFormState;
		private Exception m_Exception;
		private IContainer components;
		private readonly LinkLabel m_SendReportLink = new LinkLabel();

		public MinimizableProgressDialogWithErrorReporting(IMainForm mainForm)
		{
			m_MainForm = mainForm;
			// Captured once, so restoring this dialog puts the main window back to its state at
			// construction rather than to Normal.
			m_MainFormState = mainForm.DialogParent.WindowState;

			InitializeComponent();

			WorkerThreadExceptionEvent += WorkerThreadExceptionEventHandler;
			ShowInTaskbar = false; // added to stop taskbar button showing before owner dialog is closed

			m_SendReportLink.Text = "Serious error? Send a report...";
			m_SendReportLink.AutoSize = true;
			m_SendReportLink.Click += OnSendErrorReport;
			m_SendReportLink.Top = 13;
			m_SendReportLink.Left = 190;
			m_SendReportLink.Visible = false;
			ButtonPanel.SuspendLayout();
			ButtonPanel.Controls.Add(m_SendReportLink);
			ButtonPanel.ResumeLayout(true);
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Send the exception to the Exception Event Tracker
		/// </summary>
		protected virtual void SendErrorReport(Exception e)
		{
			SmartExceptionsUI.ExceptionReporting.Report(e);
		}

		protected override void OnResize(EventArgs e)
		{
			if (m_MainForm != null)
			{
				// Minimising this dialog minimises the main window; any other state restores the
				// captured one.
				m_MainForm.DialogParent.WindowState = WindowState == FormWindowState.Minimized
					? FormWindowState.Minimized
					: m_MainFormState;
			}
			base.OnResize(e);
		}

		private void OnSendErrorReport(object sender, EventArgs e)
		{
			// m_Exception stays null until a worker exception arrives, which is also when the link
			// becomes visible.
			SendErrorReport(m_Exception);
		}

		private void WorkerThreadExceptionEventHandler(object sender, WorkerThreadExceptionEventArgs eventArgs)
		{
			// Set before the HasBeenHandled check, so a report can be sent even when another
			// handler already took the error.
			m_SendReportLink.Visible = true;
			m_Exception = eventArgs.WorkerException;

			if (eventArgs.HasBeenHandled) return;

			if (eventArgs.WorkerException.InnerException != null
				 && !eventArgs.WorkerException.InnerException.Message.Contains("SmartExceptions"))
			{
				// this would be the case where the exception being thrown is surrounded by something
				// ('Exceptions occurred while trying to execute the build for this branch' for example)
				// but we really want to show the inner most exception to the user

				Exception innerMostException = eventArgs.WorkerException.InnerException;
				// Stops above the first inner exception whose message contains "SmartExceptions",
				// so that layer and everything below it is never shown.
				while (innerMostException.InnerException != null
					   && !innerMostException.InnerException.Message.Contains("SmartExceptions"))
				{
					innerMostException = innerMostException.InnerException;
				}

				// When unwrapping finds no different message, the event is left unhandled for the
				// default handling.
				if (innerMostException.Message != eventArgs.WorkerException.Message)
				{
					eventArgs.HasBeenHandled = true;
					SetAbortDetails(eventArgs.WorkerException.Message, innerMostException.Message, false, false);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}
	}
}
