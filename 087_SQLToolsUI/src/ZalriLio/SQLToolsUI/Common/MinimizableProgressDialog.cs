using System;
using System.Windows.Forms;
using System.ComponentModel;

using ZalriLio.Shared.Controls;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLToolsUI.Common
{
	/// <summary>
	/// Progress dialog whose minimize and restore are mirrored onto the main form. It also shows a
	/// link to report a worker exception once one occurs.
	/// </summary>
	public class MinimizableProgressDialog : ProgressDialogEx
	{
		readonly LinkLabel _showExceptionLinkLabel = new LinkLabel();
		readonly bool _canMinimiseMainForm;

		readonly FormWindowState _mainStartingWindowState;
		Exception _workerException;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public MinimizableProgressDialog()
		{
			// Read before any resize so that OnResize can restore the main form to the state it
			// had when the dialog opened.
			_mainStartingWindowState = ApplicationConfiguration.MainForm.WindowState;
			InitializeComponent();

			WorkerThreadExceptionEvent += HandleWorkerThreadException;
			ShowInTaskbar = false;
			_showExceptionLinkLabel.Text = Strings.ProgressSendReport;
			_showExceptionLinkLabel.AutoSize = true;
			_showExceptionLinkLabel.Click += OnShowExceptionButtonClicked;
			_showExceptionLinkLabel.Top = 13;
			_showExceptionLinkLabel.Left = 190;
			_showExceptionLinkLabel.Visible = false;
			ButtonPanel.SuspendLayout();
			ButtonPanel.Controls.Add(_showExceptionLinkLabel);
			ButtonPanel.ResumeLayout(true);
			// Runs after InitializeComponent so the link added to ButtonPanel is included in the
			// layout pass.
			ResumeLayout(false);
			PerformLayout();
			// Set last, after the layout calls, so that OnResize cannot change the main form while
			// the dialog is still being built.
			_canMinimiseMainForm = true;
		}

        private void OnShowExceptionButtonClicked(object sender, EventArgs e)
		{
            SendErrorReport(_workerException);
		}


        protected virtual void SendErrorReport(Exception e) {
            SmartExceptionsUI.ExceptionReporting.Report(e);
        }

		private void HandleWorkerThreadException(object sender, WorkerThreadExceptionEventArgs e)
		{
			// The link is shown even when the exception was already handled, so a report can
			// always be sent.
			_showExceptionLinkLabel.Visible = true;
			_workerException = e.WorkerException;
			// we have nothing more to do if the exception has already been handled at a deeper level
			if (e.HasBeenHandled)
			{
				return;
			}
			// if we have an inner exception that is not one of our own, and the message differs from the outer,
			// we consider the inner exception to be more informative, so log it
			if (e.WorkerException.InnerException != null && 
				!e.WorkerException.InnerException.Message.Contains("SmartExceptions"))
			{
				// get to innermost exception that is not one of our own
				Exception exception = e.WorkerException.InnerException;
				// Stops before any inner exception whose message contains "SmartExceptions",
				// keeping the deepest exception above it.
				while (exception.InnerException != null && 
					!exception.InnerException.Message.Contains("SmartExceptions"))
				{
					exception = exception.InnerException;
				}
				// Only replaces the abort details when the inner message adds something; an
				// identical message leaves the event unhandled and not logged.
				if (exception.Message != e.WorkerException.Message)
				{
					e.HasBeenHandled = true;
					SetAbortDetails(e.WorkerException.Message, exception.Message, false, false);
				}
			}

			if (e.HasBeenHandled)
			{
				e.LogEvent();
			}
		}

		/// <summary>
		/// Hides the check box that lets the user choose whether the dialog closes by itself.
		/// </summary>
		public bool HideAutoQuitOptions
		{
			set { m_ChkAutoFinish.Visible = !value; }
		}

		protected override void OnResize(EventArgs e)
		{
			if (_canMinimiseMainForm)
			{
				// Any state other than minimized restores the main form to its starting state
				// rather than copying this dialog's state.
				ApplicationConfiguration.MainForm.WindowState = WindowState == FormWindowState.Minimized ? FormWindowState.Minimized : _mainStartingWindowState;
			}
			base.OnResize(e);
		}

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
