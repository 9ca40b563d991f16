using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.Shared.Controls
{
    /// <summary>
    /// Runs a list of progress tasks on a worker thread while it is shown: one row per task, a bar
    /// for the running one, Cancel while they run and Close after. The title follows the run
    /// (TitleRunning, TitleCancelling, then TitleSuccess, TitleCancelled or TitleAborted), and the
    /// dialog result is OK, Cancel or Abort. With AutoQuitDialogBox (the check box the user sees)
    /// it closes itself after a successful run.
    /// </summary>
    public class ProgressDialogEx : Form, IProgressTaskExecutor
    {
        /// <summary>
        /// Forwards the executor's progress and task changes to the dialog.
        /// </summary>
        private class DialogExecutor : SimpleProgressTaskExecutor
        {
            private readonly ProgressDialogEx m_Parent;

            public DialogExecutor(ProgressDialogEx parent)
            {
                m_Parent = parent;
            }

            protected override void TaskUpdateProgressBarPrivate(object sender, StatusEventArgs e)
            {
                base.TaskUpdateProgressBarPrivate(sender, e);
                m_Parent.OnUI(delegate { m_Parent.ShowProgress(e.Message, e.Percentage); });
            }

            protected override void TaskUpdateTaskName(object sender, global::ZalriLio.Shared.Utils.StatusEventArgs e)
            {
                base.TaskUpdateTaskName(sender, e);
                m_Parent.OnUI(m_Parent.ShowTaskStates);
            }
        }

        private readonly DialogExecutor m_Executor;
        private ProgressTask[] m_Tasks;
        private bool m_Running;
        private string m_TitleRunning, m_TitleSuccess, m_TitleCancelling, m_TitleCancelled, m_TitleAborted;

        public ProgressDialogEx()
        {
            InitializeComponent();
            m_Executor = new DialogExecutor(this);
            m_Executor.WorkerThreadExceptionEvent += ExecutorWorkerThreadException;
            m_Executor.WorkerThreadFinishedEvent += ExecutorWorkerThreadFinished;
        }

        #region Settings

        /// <summary>The heading above the task list.</summary>
        public string ProgressTitle
        {
            get { return m_Heading.Text; }
            set { m_Heading.Text = value; }
        }

        public string TitleRunning
        {
            get { return m_TitleRunning; }
            set { m_TitleRunning = value; }
        }

        public string TitleSuccess
        {
            get { return m_TitleSuccess; }
            set { m_TitleSuccess = value; }
        }

        public string TitleCancelling
        {
            get { return m_TitleCancelling; }
            set { m_TitleCancelling = value; }
        }

        public string TitleCancelled
        {
            get { return m_TitleCancelled; }
            set { m_TitleCancelled = value; }
        }

        public string TitleAborted
        {
            get { return m_TitleAborted; }
            set { m_TitleAborted = value; }
        }

        public bool HideMinimizeButton
        {
            get { return !MinimizeBox; }
            set { MinimizeBox = !value; }
        }

        /// <summary>
        /// Whether the dialog closes itself once the tasks have succeeded; the user can change it
        /// while the tasks run, so callers read it back to keep the choice.
        /// </summary>
        public bool AutoQuitDialogBox
        {
            get { return m_ChkAutoFinish.Checked; }
            set { m_ChkAutoFinish.Checked = value; }
        }

        /// <summary>
        /// Milliseconds the dialog stays invisible after it opens, so that short runs do not flash
        /// it; 0 shows it at once.
        /// </summary>
        public int MinTimeBeforeDialogIsShown { get; set; }

        /// <summary>The panel along the bottom holding the auto-finish box and the button.</summary>
        protected Panel ButtonPanel
        {
            get { return m_ButtonPanel; }
        }

        #endregion

        #region IProgressTaskExecutor

        public void SetTasks(IList<ProgressTask> tasks)
        {
            m_Tasks = new ProgressTask[tasks.Count];
            tasks.CopyTo(m_Tasks, 0);
            m_Executor.SetTasks(tasks);
            m_TaskItems.Initialize(m_Tasks);
            m_TaskItems.Height = Math.Max(m_TaskItems.PreferredHeight, m_TaskItems.InternalItemHeight);
            ClientSize = new Size(ClientSize.Width, m_Heading.Height + m_TaskItems.Height + m_ProgressBar.Height + 60 + m_ButtonPanel.Height);
        }

        /// <summary>
        /// Shows the dialog, which runs the tasks, and gives how the run ended.
        /// </summary>
        public ProgressExecResult Run()
        {
            ShowDialog();
            // The state the run ended in: the executor's own state turns final only after the
            // finished handlers, which close the dialog, have returned.
            switch (m_FinalState)
            {
                case ProgressExecState.FinishedSuccessfully:
                    return ProgressExecResult.OK;
                case ProgressExecState.FinishedCanceled:
                    return ProgressExecResult.Cancel;
                case ProgressExecState.Errored:
                    return ProgressExecResult.Error;
            }
            return ProgressExecResult.Unknown;
        }

        public bool CancelOperation()
        {
            if (m_Running)
            {
                SetTitle(m_TitleCancelling);
                m_Button.Enabled = false;
            }
            return m_Executor.CancelOperation();
        }

        public ProgressExecState StateOfTasks
        {
            get { return m_Executor.StateOfTasks; }
        }

        /// <summary>Raised on the dialog's thread; a handler may mark the exception handled.</summary>
        public event WorkerThreadExceptionEvent WorkerThreadExceptionEvent;

        /// <summary>Raised on the dialog's thread when the run has ended.</summary>
        public event WorkerThreadFinishedEvent WorkerThreadFinishedEvent;

        #endregion

        /// <summary>
        /// Shows the dialog modally, running the tasks, and gives its result: OK, Cancel or Abort.
        /// </summary>
        public DialogResult RunTasks()
        {
            return ShowDialog();
        }

        /// <summary>
        /// Shows why the run stopped under the task list. The flags are false at every caller:
        /// append adds the lines to those shown instead of replacing them, and asWarning shows them
        /// in the normal text colour instead of the error colour.
        /// </summary>
        protected void SetAbortDetails(string message, string details, bool append, bool asWarning)
        {
            string text = string.IsNullOrEmpty(details) ? message : message + Environment.NewLine + details;
            m_Details.Text = append && m_Details.Text.Length > 0 ? m_Details.Text + Environment.NewLine + text : text;
            m_Details.ForeColor = asWarning ? SystemColors.ControlText : Color.Firebrick;
            m_Details.Visible = true;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (MinTimeBeforeDialogIsShown > 0)
            {
                Opacity = 0;
                Timer timer = new Timer();
                timer.Interval = MinTimeBeforeDialogIsShown;
                timer.Tick += delegate { timer.Dispose(); Opacity = 1; };
                timer.Start();
            }
            if (m_Tasks != null)
            {
                m_Running = true;
                SetTitle(m_TitleRunning);
                m_Executor.BlockOnRun = false;
                m_Executor.Run();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // While the tasks run, closing asks them to stop; the dialog closes when they have.
            if (m_Running)
            {
                e.Cancel = true;
                CancelOperation();
            }
            else
            {
                DialogResult = m_Result;
            }
            base.OnFormClosing(e);
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            if (m_Running)
                CancelOperation();
            else
                DialogResult = m_Result;
        }

        /// <summary>
        /// Runs the action on the dialog's thread and waits for it; straight away when the dialog
        /// has no window yet or is already on that thread.
        /// </summary>
        private void OnUI(MethodInvoker action)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
                Invoke(action);
            else
                action();
        }

        private void SetTitle(string title)
        {
            if (title != null)
                Text = title;
        }

        private void ShowProgress(string message, int percentage)
        {
            if (m_Running)
                ShowTaskStates();
            if (percentage >= 0 && percentage <= 100)
                m_ProgressBar.Value = percentage;
            int current = m_Executor.CurrentTaskId;
            if (message != null && m_Tasks != null && current >= 0 && current < m_Tasks.Length)
                m_TaskItems.SetAdditionalTaskInformation(current, message);
        }

        private void ShowTaskStates()
        {
            for (int i = 0; i < m_Tasks.Length; i++)
                m_TaskItems.UpdateTask(i, m_Tasks[i].State);
        }

        private void ExecutorWorkerThreadException(object sender, WorkerThreadExceptionEventArgs eventArgs)
        {
            OnUI(delegate
            {
                if (WorkerThreadExceptionEvent != null)
                    WorkerThreadExceptionEvent(this, eventArgs);
                if (!eventArgs.HasBeenHandled)
                    SetAbortDetails(eventArgs.WorkerException.Message, null, false, false);
            });
        }

        private void ExecutorWorkerThreadFinished(object sender, WorkerThreadFinishedEventArgs eventArgs)
        {
            OnUI(delegate
            {
                m_Running = false;
                m_FinalState = eventArgs.TasksState;
                ShowTaskStates();
                switch (eventArgs.TasksState)
                {
                    case ProgressExecState.FinishedSuccessfully:
                        SetTitle(m_TitleSuccess);
                        m_Result = DialogResult.OK;
                        break;
                    case ProgressExecState.FinishedCanceled:
                        SetTitle(m_TitleCancelled);
                        m_Result = DialogResult.Cancel;
                        break;
                    default:
                        SetTitle(m_TitleAborted);
                        m_Result = DialogResult.Abort;
                        break;
                }
                m_Button.Text = "Close";
                m_Button.Enabled = true;
                if (WorkerThreadFinishedEvent != null)
                    WorkerThreadFinishedEvent(this, eventArgs);
                if (m_Result == DialogResult.OK && AutoQuitDialogBox)
                    DialogResult = m_Result;
            });
        }

        private DialogResult m_Result = DialogResult.Cancel;
        private ProgressExecState m_FinalState = ProgressExecState.Idle;

        #region Controls

        private Label m_Heading;
        private TaskItemsControl m_TaskItems;
        private ProgressBar m_ProgressBar;
        private Label m_Details;
        private Panel m_ButtonPanel;
        protected CheckBox m_ChkAutoFinish;
        private Button m_Button;

        private void InitializeComponent()
        {
            m_Heading = new Label();
            m_TaskItems = new TaskItemsControl();
            m_ProgressBar = new ProgressBar();
            m_Details = new Label();
            m_ButtonPanel = new Panel();
            m_ChkAutoFinish = new CheckBox();
            m_Button = new Button();
            SuspendLayout();

            m_Heading.Dock = DockStyle.Top;
            m_Heading.Font = new Font("Tahoma", 9.75F, FontStyle.Bold);
            m_Heading.Height = 28;
            m_Heading.Padding = new Padding(8, 6, 8, 0);

            m_TaskItems.Dock = DockStyle.Top;

            m_ProgressBar.Dock = DockStyle.Top;
            m_ProgressBar.Height = 18;

            m_Details.Dock = DockStyle.Fill;
            m_Details.Padding = new Padding(8, 6, 8, 0);
            m_Details.Name = "m_Details";
            m_Details.Visible = false;

            m_ChkAutoFinish.Text = "Close when finished";
            m_ChkAutoFinish.AutoSize = true;
            m_ChkAutoFinish.Location = new Point(10, 13);

            m_Button.Name = "m_Button";
            m_Button.Text = "Cancel";
            m_Button.Size = new Size(75, 23);
            m_Button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_Button.Location = new Point(340, 9);
            m_Button.Click += OnButtonClick;

            m_ButtonPanel.Dock = DockStyle.Bottom;
            m_ButtonPanel.Size = new Size(424, 41);
            m_ButtonPanel.Controls.Add(m_ChkAutoFinish);
            m_ButtonPanel.Controls.Add(m_Button);

            Controls.Add(m_Details);
            Controls.Add(m_ProgressBar);
            Controls.Add(m_TaskItems);
            Controls.Add(m_Heading);
            Controls.Add(m_ButtonPanel);

            ClientSize = new Size(424, 300);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Font = new Font("Tahoma", 8.25F);
            Name = "ProgressDialogEx";
            ResumeLayout(false);
        }

        #endregion
    }
}
