/*
 * Shows task progress inline, as a progress bar, a percentage label and a cancel button, and runs
 * the tasks through a nested SimpleProgressTaskExecutor subclass. That executor routes progress
 * callbacks back into SetUIInformation and ResetInterface, which move to the UI thread with Invoke
 * when needed. The executor's worker exception and finished events are re-raised through this
 * control's own events. When nothing subscribes, the control falls back to its own handling: it
 * shows exceptions in a message box and hides itself when the tasks end.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.Shared.Controls
{
	public class InLineProgressBar : System.Windows.Forms.UserControl, IProgressTaskExecutor
	{
		protected delegate void SetUIInformationDelegate(string text, int percentage);

		#region MySimpleProgressTaskExecutor
		/// <summary>
		/// Bridges the executor's overridable hooks to the owning control, which is passed in at
		/// construction.
		/// </summary>
		private class MySimpleProgressTaskExecutor : SimpleProgressTaskExecutor
		{
			private InLineProgressBar m_Parent;
			public MySimpleProgressTaskExecutor(InLineProgressBar parent)
			{
				m_Parent = parent;
			}
			protected override void ResetInterface(int nStyle)
			{
				m_Parent.ResetInterface(nStyle);
			}
			protected override void TaskUpdateProgressBarPrivate(object sender, StatusEventArgs e)
			{
				// The event is first passed to the base TaskUpdateTaskName handler, then its
				// message and percentage go to the parent's display.
				base.TaskUpdateTaskName(sender, e);
				m_Parent.SetUIInformation(e.Message, e.Percentage);
			}
		}
		#endregion

		#region Controls
		private MySimpleProgressTaskExecutor m_Executor;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label m_Percentage;
		private System.ComponentModel.Container components = null;
		#endregion

		public InLineProgressBar()
		{
			m_Executor = new MySimpleProgressTaskExecutor(this);
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			WorkerThreadExceptionEvent myExceptionEvent = new WorkerThreadExceptionEvent(ExecutorWorkerThreadExceptionEvent);
			WorkerThreadFinishedEvent myFinishedEvent = new WorkerThreadFinishedEvent(ExecutorWorkerThreadFinishedEvent);
			m_Executor.WorkerThreadExceptionEvent += myExceptionEvent;
			m_Executor.WorkerThreadFinishedEvent += myFinishedEvent;
		}
		/// <summary>
		/// Swaps in a caller-supplied button: the old one is removed from Controls, the new one is
		/// wired to cancel the tasks and added, all within a suspended layout.
		/// </summary>
		public Button CancelButton
		{
			get
			{
				return button1;
			}
			set
			{
				SuspendLayout();
				Controls.Remove(button1);
				button1 = value;
				button1.Click += new EventHandler(button1_Click);
				Controls.Add(button1);
				ResumeLayout();
			}
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			CancelOperation();
		}
		public System.Windows.Forms.Label PercentageLabel
		{
			get
			{
				return m_Percentage;
			}
			set
			{
				SuspendLayout();
				Controls.Remove(m_Percentage);
				m_Percentage = value;
				Controls.Add(m_Percentage);
				ResumeLayout();
			}
		}
		/// <summary>
		/// May be called from a worker thread; in that case it re-enters itself on the UI thread
		/// through Invoke.
		/// </summary>
		protected void SetUIInformation(string text, int percentage)
		{
			if (InvokeRequired)
			{
				Invoke(new SetUIInformationDelegate(SetUIInformation), new object[] { text, percentage });
			}
			else
			{
				if (text != null) // null denotes no change
				{
					toolTip1.SetToolTip(this, text);
					toolTip1.SetToolTip(progressBar1, text);
					toolTip1.SetToolTip(m_Percentage, text);
				}
				// Out-of-range values leave the bar and label as they are, so a percentage of -1
				// updates only the tooltips.
				if (percentage >= 0 & percentage <= 100)
				{
					progressBar1.Value = percentage;
					m_Percentage.Text = string.Format("{0}%", percentage);
				}
			}
		}

		public System.Windows.Forms.ProgressBar ProgressBar
		{
			get
			{
				return progressBar1;
			}
			set
			{
				SuspendLayout();
				Controls.Remove(progressBar1);
				progressBar1 = value;
				Controls.Add(progressBar1);
				ResumeLayout();
			}
		}
		public ProgressExecState StateOfTasks
		{
			get
			{
				return m_Executor.StateOfTasks;
			}
		}
		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
				{
					components.Dispose();
				}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.button1 = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.m_Percentage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.progressBar1.Location = new System.Drawing.Point(0, 0);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(264, 24);
			this.progressBar1.TabIndex = 0;
			// 
			// button1
			// 
			this.button1.Dock = System.Windows.Forms.DockStyle.Right;
			this.button1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.button1.Location = new System.Drawing.Point(304, 0);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(64, 24);
			this.button1.TabIndex = 1;
			this.button1.Text = "Cancel";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// m_Percentage
			// 
			this.m_Percentage.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_Percentage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Percentage.Location = new System.Drawing.Point(264, 0);
			this.m_Percentage.Name = "m_Percentage";
			this.m_Percentage.Size = new System.Drawing.Size(40, 24);
			this.m_Percentage.TabIndex = 2;
			this.m_Percentage.Text = "100%";
			this.m_Percentage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// InLineProgressBar
			// 
			this.Controls.Add(this.m_Percentage);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.progressBar1);
			this.Name = "InLineProgressBar";
			this.Size = new System.Drawing.Size(368, 24);
			this.ResumeLayout(false);
		}
		#endregion
		/// <summary>
		/// Starts the tasks at once, exactly as ExecuteTasks does.
		/// </summary>
		public void SetTasks(IList<ProgressTask> tasks)
		{
			ExecuteTasks(tasks);
		}

		public void ExecuteTasks(IList<ProgressTask> tasks)
		{
			m_Executor.SetTasks(tasks);
			// BlockOnRun is cleared before Run on every call.
			m_Executor.BlockOnRun = false;
			m_Executor.Run();
		}
		public ProgressExecResult Run()
		{
			return 0;
		}
		public bool CancelOperation()
		{
			return m_Executor.CancelOperation();
		}

		/// <summary>
		/// Only style 0 re-shows the control and re-enables cancel, and only when no one handles
		/// WorkerThreadFinishedEvent, matching the case in which the finished handler hides it.
		/// </summary>
		protected void ResetInterface(int nStyle)
		{
			if (nStyle == 0 && WorkerThreadFinishedEvent == null)
			{
				this.Visible = true;
				button1.Enabled = true;
			}
		}
		public event WorkerThreadExceptionEvent WorkerThreadExceptionEvent;
		public event WorkerThreadFinishedEvent WorkerThreadFinishedEvent;
		/// <summary>
		/// Subscribers see the exception first; if none marks it handled, its message is shown in a
		/// box on the UI thread.
		/// </summary>
		private void ExecutorWorkerThreadExceptionEvent(object sender, WorkerThreadExceptionEventArgs eventArgs)
		{
			if (this.WorkerThreadExceptionEvent != null)
			{
				WorkerThreadExceptionEvent(sender, eventArgs);
			}
			if (!eventArgs.HasBeenHandled)
			{
				if (InvokeRequired)
				{
					Invoke((MethodInvoker)delegate { MessageBox.Show(eventArgs.WorkerException.Message); });
				}
				else
				{
					MessageBox.Show(eventArgs.WorkerException.Message);
				}
			}
		}

		/// <summary>
		/// Each subscriber is invoked separately with BeginInvoke, because asynchronous invocation
		/// needs a single-target delegate. Without subscribers, a successful or canceled finish
		/// hides the control, re-entering this method on the UI thread when needed; any other end
		/// state leaves it visible.
		/// </summary>
		private void ExecutorWorkerThreadFinishedEvent(object sender, WorkerThreadFinishedEventArgs eventArgs)
		{
			if (this.WorkerThreadFinishedEvent != null)
			{
				foreach (WorkerThreadFinishedEvent d in WorkerThreadFinishedEvent.GetInvocationList())
					d.BeginInvoke(sender, eventArgs, d.EndInvoke, null);
			}
			else
			{
				if (eventArgs.TasksState == ProgressExecState.FinishedSuccessfully
					|| eventArgs.TasksState == ProgressExecState.FinishedCanceled)
				{
					if (InvokeRequired)
					{
						Invoke(new WorkerThreadFinishedEvent(ExecutorWorkerThreadFinishedEvent), new object[] { sender, eventArgs });
					}
					else
					{
						this.Visible = false;
					}
				}
			}
		}

	}
}
