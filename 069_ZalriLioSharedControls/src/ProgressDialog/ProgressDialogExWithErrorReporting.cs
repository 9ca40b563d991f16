/*
 * Adds error reporting to a progress dialog: when a worker thread reports an exception, a hidden
 * link (and an optional image) in the button panel becomes the way to pass that exception to the
 * subclass's SendErrorReport. The constructor places these controls to the right of the
 * auto-finish checkbox and subscribes to the worker exception event. The event handler records the
 * exception and, unless it was already handled, replaces the abort details with a deeper inner
 * exception's message.
 */
#region using

using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Legacy.ProgressTasks;

#endregion

namespace ZalriLio.Shared.Controls.ProgressDialog
{
    public abstract class ProgressDialogExWithErrorReporting : ProgressDialogEx
    {
        #region Methods

        /// <summary>
        /// Receives the most recently recorded worker exception; the click handlers call it only
        /// once one exists.
        /// </summary>
        protected abstract void SendErrorReport(Exception e);

        protected ProgressDialogExWithErrorReporting()
            : this("Serious error? Send a report...", null)
        {
        }

        protected ProgressDialogExWithErrorReporting(string messageToReportToUser, Image image)
        {
            InitializeComponent();
            WorkerThreadExceptionEvent += WorkerThreadExceptionEventHandler;

            int vTop = m_ChkAutoFinish.Top;
            // Controls sit on the checkbox's row, 5 pixels past its right edge; e.g. Left 10 and
            // Width 100 give 115.
            int vLeft = m_ChkAutoFinish.Left + m_ChkAutoFinish.Width + 5;
            if (image != null)
            {
                m_Image.Image = image;
                m_Image.Top = vTop;
                m_Image.Left = vLeft;
                // With a 16-pixel image at 115, the link starts at 132.
                vLeft += m_Image.Image.Width + 1;
                m_Image.Click += OnSendErrorReport;
            }
            m_SendReportLink.Text = messageToReportToUser;
            m_SendReportLink.AutoSize = true;
            m_SendReportLink.Click += OnSendErrorReport;
            m_SendReportLink.Top = vTop;
            m_SendReportLink.Left = vLeft;
            // Revealed by the worker exception handler.
            m_SendReportLink.Visible = false;

            ButtonPanel.SuspendLayout();
            ButtonPanel.Controls.Add(m_SendReportLink);
            if (image != null)
                ButtonPanel.Controls.Add(m_Image);
            ButtonPanel.ResumeLayout(true);

            ResumeLayout(false);
            PerformLayout();

            m_InitFinished = true;
        }

        private void OnSendErrorReport(object sender, EventArgs e)
        {
            // m_Exception stays null until a worker exception arrives. The image is clickable from
            // construction, so clicks before then do nothing.
            if (m_Exception == null)
                return;
            SendErrorReport(m_Exception);
        }

        protected void WorkerThreadExceptionEventHandler(object sender, WorkerThreadExceptionEventArgs eventArgs)
        {
            //an exception was raised while working in a dialog, show the send link
            m_SendReportLink.Visible = true;
            // Each new worker exception overwrites the previous one, even when the event is
            // already handled.
            m_Exception = eventArgs.WorkerException;

            if (eventArgs.HasBeenHandled)
                return;

            //get inner exception if one exists
            if (eventArgs.WorkerException.InnerException != null &&
                !eventArgs.WorkerException.InnerException.Message.Contains("SmartExceptions"))
            {
                Exception exception = eventArgs.WorkerException.InnerException;
                // Walks down the chain but stops before any inner exception whose message contains
                // "SmartExceptions"; for Outer→A→B where B's message contains it, the result is A.
                while (exception.InnerException != null && !exception.InnerException.Message.Contains("SmartExceptions"))
                    exception = exception.InnerException;
                // When the messages match there is nothing new to show, so the event stays
                // unhandled.
                if (exception.Message != eventArgs.WorkerException.Message)
                {
                    eventArgs.HasBeenHandled = true;
                    // The outer message becomes the summary and the deepest inner message the
                    // detail.
                    SetAbortDetails(eventArgs.WorkerException.Message, exception.Message, false, false);
                }
            }

            // Already-handled events returned earlier, so only events this handler marked are
            // logged here.
            if (eventArgs.HasBeenHandled)
                eventArgs.LogEvent();
        }

        #endregion

        #region Fields

        private readonly bool m_InitFinished;
        private readonly LinkLabel m_SendReportLink = new LinkLabel();
        private readonly PictureBox m_Image = new PictureBox();
        private Exception m_Exception;

        #endregion

        #region Default dispose function

        /// <summary>
        /// Frees the designer container before the base dialog's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Generated Code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        ///<summary>
        ///Required method for Designer support - do not modify
        ///the contents of this method with the code editor.
        ///</summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
