/*
 * A user control shows a progress bar, a percentage label and a cancel button, and runs a task
 * list through a nested subclass of SimpleProgressTaskExecutor. That bridge sends progress and
 * reset calls back to the control, which moves UI changes onto the UI thread. The executor's
 * exception and finished events are passed on to the control's own subscribers. When there are
 * none, the control shows a message box or hides itself.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Data.SqlClient;
using ZalriLio.SQL.Shared;

namespace ZalriLio.SQL.Controls
{
	public class InLineProgressBar : System.Windows.Forms.UserControl, IProgressTaskExecutor
	{

		/// <summary>
		/// Overrides the executor's UI hooks so that each one calls into the owning control.
		/// </summary>
		class ExecutorBridge : ZalriLio.SQL.UI.SimpleProgressTaskExecutor
		{
			InLineProgressBar m_Parent;

			public ExecutorBridge(InLineProgressBar parent)
			{
				m_Parent = parent;
			}

			protected override void ResetInterface(int nStyle)
			{
				m_Parent.ResetInterface(nStyle);
			}

			protected override void TaskUpdateProgressBarPrivate(object sender, StatusEventArgs e)
			{
				TaskUpdateTaskName(sender, e);
				// The message goes to tooltips and the percentage to the bar; SetUIInformation
				// handles the thread switch.
				m_Parent.SetUIInformation(e.Message, e.Percentage);
			}
		}

		ExecutorBridge m_TaskExecutor;

		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label m_Percentage;
	
		private System.ComponentModel.IContainer components;
		private WorkerThreadExceptionEvent intEventProgress = null;
		private WorkerThreadFinishedEvent intEventFinished = null;

		public InLineProgressBar()
		{
			// The bridge exists before InitializeComponent, and the handlers are attached after
			// it, so the executor can call back into built controls.
			m_TaskExecutor = new ExecutorBridge(this);
			InitializeComponent();

			WorkerThreadExceptionEvent WorkerThreadExceptionDelegate = new WorkerThreadExceptionEvent(WorkerThreadExceptionEventProcessor);
			WorkerThreadFinishedEvent WorkerThreadEventFinished = new WorkerThreadFinishedEvent(WorkerThreadEventFinishedProcessor);

			m_TaskExecutor.WorkerThreadExceptionEvent += WorkerThreadExceptionDelegate;
			m_TaskExecutor.WorkerThreadFinishedEvent += WorkerThreadEventFinished;
		}

		public Button CancelButton
		{
			get { return button1 ;}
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

		public Label PercentageLabel
		{
			get { return m_Percentage; }
			set
			{
				SuspendLayout();
				Controls.Remove(m_Percentage);
				m_Percentage = value;
				Controls.Add(m_Percentage);
				ResumeLayout();
			}
		}

		protected delegate void SetUIInformationDelegate(string text, int percentage);
		protected void SetUIInformation(string text, int percentage) 
		{ 

			// When called off the UI thread, the method re-enters itself with the same arguments
			// through Invoke and waits for it.
			if (this.InvokeRequired)
			{
				SetUIInformationDelegate meth = new SetUIInformationDelegate(SetUIInformation);
				this.Invoke(meth,text, percentage);
			}
			else
			{
				// A null text leaves the existing tooltips unchanged.
				if (text != null)
				{
					toolTip1.SetToolTip(this, text);
					toolTip1.SetToolTip(progressBar1, text);
					toolTip1.SetToolTip(m_Percentage, text);
				}
				// Values outside 0–100, such as -1 or 150, are ignored, so the bar and label keep
				// their last values; assigning one to Value would throw with the default range.
				if (percentage >= 0 && percentage <= 100)
				{
					progressBar1.Value = percentage;
					m_Percentage.Text = String.Format("{0}%", percentage);
				}
			}

		}


		public ProgressBar ProgressBar
		{
			get { return progressBar1 ;}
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
			get { return m_TaskExecutor.StateOfTasks ;}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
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
			this.progressBar1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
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
		/// Same as ExecuteTasks: it stores the tasks and starts them at once.
		/// </summary>
		public void SetTasks(ProgressTasks tasks)
		{
			ExecuteTasks(tasks);
		}

		public void ExecuteTasks(ProgressTasks tasks)
		{
			m_TaskExecutor.SetTasks(tasks);
			// BlockOnRun is set to false on every start, before Run is called.
			m_TaskExecutor.BlockOnRun = false;
			m_TaskExecutor.Run();
		}
		
		/// <summary>
		/// Does no work and returns Failure; tasks start only through ExecuteTasks or SetTasks.
		/// </summary>
		public ProgressExecResult Run()
		{
			return ProgressExecResult.Failure;
		}

		public bool CancelOperation()
		{
			return m_TaskExecutor.CancelOperation();
		}

		protected void ResetInterface(int nStyle)
		{
			// Only style 0 with no finished subscribers makes the control visible and re-enables
			// Cancel; otherwise subscribers decide visibility.
			if(nStyle == 0 && intEventFinished == null)
			{
				Visible = true;
				button1.Enabled = true;
			}
		}

		public event WorkerThreadExceptionEvent WorkerThreadExceptionEvent
		{
			// Synchronized locks on the instance, so concurrent add and remove calls cannot lose a
			// combined delegate.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { intEventProgress = (WorkerThreadExceptionEvent)System.Delegate.Combine(intEventProgress, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { intEventProgress = (WorkerThreadExceptionEvent)System.Delegate.Remove(intEventProgress, value);}
		}

		public event WorkerThreadFinishedEvent WorkerThreadFinishedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { intEventFinished = (WorkerThreadFinishedEvent)System.Delegate.Combine(intEventFinished, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { intEventFinished = (WorkerThreadFinishedEvent)System.Delegate.Remove(intEventFinished, value);}
		}

		private void WorkerThreadExceptionEventProcessor(object sender, WorkerThreadExceptionEventArgs e)
		{
			if (intEventProgress != null)
				intEventProgress(sender, e);
			// Subscribers can set HasBeenHandled to suppress the message box.
			if (!e.HasBeenHandled)
			{
				// When not handled, only the message box is shown, on the UI thread; the
				// subscribers are not called a second time.
				if (this.InvokeRequired)
				{
					this.Invoke((MethodInvoker)delegate { MessageBox.Show(e.WorkerException.Message); });
				}
				else
				{
					MessageBox.Show(e.WorkerException.Message);
				}
			}
		}

		private void WorkerThreadEventFinishedProcessor(object sender, WorkerThreadFinishedEventArgs e)
		{
			if (intEventFinished != null)
			{
				// Each finished subscriber is started asynchronously through the delegate's
				// BeginInvoke, with EndInvoke as the completion callback, so this method does not
				// wait.
				foreach (WorkerThreadFinishedEvent d in intEventFinished.GetInvocationList())
					d.BeginInvoke(sender, e, d.EndInvoke, null);
			}
			else
			{
				// Without subscribers, the control hides only on success or cancel, so it stays
				// visible for any other final state.
				if (e.TasksState == ProgressExecState.SUCCESSFULLY_COMPLETED || e.TasksState == ProgressExecState.CANCELLED)
				{
					if (this.InvokeRequired)
					{
						// Re-enters on the UI thread with the same arguments, where the subscriber
						// check runs again before Visible is set.
						WorkerThreadFinishedEvent meth = new WorkerThreadFinishedEvent(WorkerThreadEventFinishedProcessor);
						this.Invoke(meth,new object[] { sender, e });
					}
					else
					{
						Visible = false;
					}
				}
			}
		}
	}
}
