/*
 * Shows a modal progress window while an ITaskRunner runs on a background thread. OnLoad
 * subscribes to each task's Updated event and starts the thread, and each update is folded into
 * one overall bar value on the UI thread. When Run returns or throws, the worker Invokes
 * OnTasksFinished, whose handler from ShowProgress sets _closing and closes the form. ShowProgress
 * then rethrows any captured exception or returns the result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Metadata.Engine.Progress;

namespace ZalriLio.SQLPrompt.CommonUI.Forms
{
    public class ProgressDialog : BaseForm
    {
        public event EventHandler TasksFinished;
        private Label ProductLabel;
        private Label MessageLabel;
        private ProgressBar ProgressBar;
        private readonly List<ITaskProgress> _tasks = new List<ITaskProgress>();
        private readonly ITaskRunner _taskRunner;
        private Thread _taskRunnerThread;
        private RunResults _result;
        private Exception _exception;
        /// <summary>
        /// Starts at -1 so that the first update of a listed task always differs by at least 0.02
        /// and gets drawn.
        /// </summary>
        private float _previousPercentage = -1;
        /// <summary>
        /// Only DialogTasksFinished sets this, and until then OnClosing vetoes every close.
        /// </summary>
        private bool _closing;
        private Button _cancelButton;

        public ProgressDialog()
        {
            InitializeComponent();
        }

        public ProgressDialog(ITaskRunner runner)
        {
            if (runner == null)
            {
                throw new ArgumentNullException(nameof(runner));
            }
            InitializeComponent();
            _taskRunner = runner;
            _tasks = _taskRunner.GetTasks();
            // Fills the labels from the first task before the form is shown; with no tasks,
            // FirstOrDefault yields null and TaskUpdated returns at once.
            TaskUpdated(_tasks.FirstOrDefault(), EventArgs.Empty);
        }

        public static RunResults ShowProgress(ITaskRunner task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }
            using (var dialog = new ProgressDialog(task) {StartPosition = FormStartPosition.CenterParent})
            {
                dialog.TasksFinished += DialogTasksFinished;
                dialog.ShowDialog();
                // The worker thread writes _exception and _result, and they are read only after
                // ShowDialog returns, which needs the worker's Invoke to have closed the form.
                if (dialog._exception != null)
                {
                    throw new ApplicationException("Exception within progress task", dialog._exception);
                }
                return dialog._result;
            }
        }

        private void TaskRunnerThreadMethod()
        {
            try
            {
                _result = _taskRunner.Run();
            }
            catch (Exception ex)
            {
                _exception = ex;
            }
            // Invoke blocks the worker until OnTasksFinished has run on the UI thread.
            Invoke(new ThreadStart(OnTasksFinished));
        }

        protected override void OnLoad(EventArgs e)
        {
            foreach (var task in _tasks)
            {
                task.Updated += TaskUpdated;
            }
            _taskRunnerThread = new Thread(TaskRunnerThreadMethod);
            _taskRunnerThread.Start();
            base.OnLoad(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Vetoes closes from the Cancel button's DialogResult, Escape or the user, so the form
            // stays open after cancelling until Run returns.
            if (!_closing)
            {
                e.Cancel = true;
            }
        }

        private void TaskUpdated(object sender, EventArgs e)
        {
            var task = sender as ITaskProgress;
            if (task == null) return;
            var i = _tasks.IndexOf(task);
            // Each task owns an equal slice of the bar: with 4 tasks, index 1 at PercentProgress
            // 0.5 gives start 0.25, end 0.5 and percentage 0.375, which the bar shows as 37.
            var start = (float)i / _tasks.Count;
            var end = (float)(i + 1) / _tasks.Count;
            var percentage = start + task.PercentProgress * (end - start);
            // Changes under 0.02, or two bar points, are dropped before marshalling, which keeps
            // cross-thread posts down.
            if (Math.Abs(percentage - _previousPercentage) < 0.02f)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(TaskUpdated), new[] { sender, e });
                return;
            }
            ProductLabel.Text = task.Title + "...";
            MessageLabel.Text = task.Message;
            ProgressBar.Value = Math.Max(0, Math.Min(100, (int)(100 * percentage)));
            _previousPercentage = percentage;
        }


        private void OnTasksFinished()
        {
            var handler = TasksFinished;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private static void DialogTasksFinished(object sender, EventArgs e)
        {
            var dialog = (ProgressDialog)sender;
            // This runs from OnTasksFinished, already on the UI thread, so Reinvoke returns false
            // and the close happens here.
            if (dialog.Reinvoke(new EventHandler(DialogTasksFinished), new[] { sender, e })) return;
            dialog._closing = true;
            dialog.Close();
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            _taskRunner.Cancel();
        }

        private System.ComponentModel.IContainer components;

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
            ProductLabel = new System.Windows.Forms.Label();
            MessageLabel = new System.Windows.Forms.Label();
            ProgressBar = new System.Windows.Forms.ProgressBar();
            _cancelButton = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // ProductLabel
            // 
            ProductLabel.AutoEllipsis = true;
            ProductLabel.Location = new System.Drawing.Point(12, 9);
            ProductLabel.Name = "ProductLabel";
            ProductLabel.Size = new System.Drawing.Size(170, 17);
            ProductLabel.TabIndex = 0;
            ProductLabel.Text = "label1";
            // 
            // MessageLabel
            // 
            MessageLabel.AutoEllipsis = true;
            MessageLabel.Location = new System.Drawing.Point(12, 31);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.Size = new System.Drawing.Size(170, 17);
            MessageLabel.TabIndex = 1;
            MessageLabel.Text = "label2";
            // 
            // ProgressBar
            // 
            ProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
            ProgressBar.Location = new System.Drawing.Point(12, 54);
            ProgressBar.Name = "ProgressBar";
            ProgressBar.Size = new System.Drawing.Size(251, 18);
            ProgressBar.TabIndex = 2;
            // 
            // _cancelButton
            // 
            _cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            _cancelButton.Location = new System.Drawing.Point(188, 6);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.Size = new System.Drawing.Size(75, 23);
            _cancelButton.TabIndex = 3;
            _cancelButton.Text = "Cancel";
            _cancelButton.UseVisualStyleBackColor = true;
            _cancelButton.Click += new System.EventHandler(_cancelButton_Click);
            // 
            // ProgressDialog
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            CancelButton = _cancelButton;
            ClientSize = new System.Drawing.Size(275, 84);
            ControlBox = false;
            Controls.Add(_cancelButton);
            Controls.Add(ProgressBar);
            Controls.Add(MessageLabel);
            Controls.Add(ProductLabel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Name = "ProgressDialog";
            ScaleControls = true;
            Text = "";
            ResumeLayout(false);
        }
    }
}
