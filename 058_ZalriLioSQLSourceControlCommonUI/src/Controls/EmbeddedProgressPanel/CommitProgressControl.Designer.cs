using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.CrossCutting.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel
{
    partial class CommitProgressControl : UserControl
    {
        IEnumerable<OperationView> m_OperationViews;

        ICommitTask m_OperationWithPostTask;

        bool m_Cancelled;
        bool m_CommitSuccess = true;
        readonly IEventAggregator m_EventAggregator;

        public CommitProgressControl()
            : this(Engine.Utils.NinjectExtensions.ServiceLocator.Get<IEventAggregator>()) { }

        CommitProgressControl(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            m_EventAggregator = eventAggregator;
            m_ProgressGrid.CellContentClick += CellClicked;
        }

        void CellClicked(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            if (m_ProgressGrid.Rows[e.RowIndex].Cells[e.ColumnIndex] is DataGridViewLinkCell)
            {
                var viewModel = (OperationView)m_ProgressGrid.Rows[e.RowIndex].DataBoundItem;
                Engine.Utils.NinjectExtensions.ServiceLocator.Get<ExceptionReportingStrategyFactory>().Create(viewModel.Exception).Report();
            }
        }

        string DatabaseName
        {
            set { m_CommitHeaderControl.DatabaseName = value; }
        }

        void UpdateDisplay(object sender, ListChangedEventArgs e)
        {
            Invoke(new Action(() =>
            {
                UpdateRowDisplay(e.NewIndex);
                if (e.OldIndex >= 0)
                    UpdateRowDisplay(e.OldIndex);
            }));
        }

        void UpdateRowDisplay(int rowIndex)
        {
            var opHasErrored = false;
            foreach (DataGridViewCell cell in m_ProgressGrid.Rows[rowIndex].Cells)
            {
                var taskVal = cell.Value as ProgressState;
                if (taskVal == null) continue;

                opHasErrored = (taskVal.CurrentStatus == TaskStatus.Error);
                cell.ToolTipText = GetToolTipText(taskVal);
                break;
            }

            if (opHasErrored)
            {
                UpdateErroredTask(rowIndex);
                m_ProgressGrid.ScrollTo(rowIndex);
            }
        }

        void UpdateErroredTask(int rowIndex)
        {
            m_ProgressGrid.Rows[rowIndex].Cells[2] = new DataGridViewLinkCell();
        }

        public void Commit(ICommitTask operation, IDatabaseConnection database)
        {
            if (m_OperationWithPostTask != null)
                throw new InvalidOperationException("You can't call this method again until the current task has completed");

            m_OperationWithPostTask = operation;
            DatabaseName = database.DatabaseName;

            m_OperationViews = operation.Progress.SubTasks.Select(x => new OperationView(x));

            var binding = new BindingList<OperationView>(m_OperationViews.ToList());
            m_ProgressGrid.DataSource = binding;

            SubscribeToProgressUpdates(binding);
            CommitInBackground(operation, database);
        }

        void SubscribeToProgressUpdates(BindingList<OperationView> operationViews)
        {
            foreach (var view in operationViews) view.SubscribeToProgressUpdates();
            operationViews.ListChanged += UpdateDisplay;
        }

        void CommitInBackground(IWrappedTask<IChangeSetDetails> operation, IDatabaseConnection database)
        {
            m_CommitFooterControl.SetButtonToCancel();
            m_CommitHeaderControl.TaskStarted();

            operation.ContinueWith(t => ShowCompletedCommitInUi(t, database));
        }

        void ShowCompletedCommitInUi(System.Threading.Tasks.Task<IChangeSetDetails> completedCommit, IDatabaseConnection database)
        {
            BeginInvoke(new Action(()
                => Forms.ErrorDialog.Reporter.Do(() => CommitFinished(completedCommit, database))));
        }

        void CommitFinished(System.Threading.Tasks.Task<IChangeSetDetails> completedCommit, IDatabaseConnection database)
        {
            string result = null;
            var gotException = completedCommit.Exception != null;

            try
            {
                if (gotException)
                    result = CommitFailed(completedCommit.Exception.GetSingleImportantException(), database);
                else
                    result = CommitSucceeded(completedCommit.Result);
            }
            finally
            {
                m_CommitHeaderControl.TaskFinished(result, gotException);
                m_OperationWithPostTask = null;
                m_Cancelled = false;
            }
        }

        string CommitSucceeded(IChangeSetDetails changeSet)
        {
            var summary = "";
            var revision = changeSet.ToRevision;
            if (revision != null)
                summary = string.Format(Resources.CommonUI.UiStrings.UiStrings.RevisionNumber, revision);

            OnTaskSuccessfullyComplete(changeSet.LiveDatabaseConnection);
            return summary;
        }

        string CommitFailed(Exception exception, IDatabaseConnection database)
        {
            OnTaskErrored(database);

            if (m_Cancelled || exception is OperationCanceledException)
                OnProgressTabClosed(false);

            LongExceptionExplanation details;
            if (LongExceptionExplainer.TryGetExceptionExplanation(exception, null, out details))
                return details.Explanation;
            return exception.Message;
        }

        string GetToolTipText(ProgressState progressVal)
        {
            if (progressVal.CurrentStatus == TaskStatus.Running)
            {
                var time = progressVal.Start;
                var timePassed = DateTime.Now - time;
                return string.Format("Started at {0}{1}{2}m : {3}s so far", FormatDate(time), Environment.NewLine,
                    (int)timePassed.TotalMinutes, timePassed.Seconds);
            }

            if (progressVal.CurrentStatus == TaskStatus.Completed)
                return "Started at " + FormatDate(progressVal.Start) + Environment.NewLine + "Finished at " + FormatDate(progressVal.Finish);
            return "";
        }

        string FormatDate(DateTime time) => $"{time.Hour:00}:{time.Minute:00}:{time.Second:00}";

        void OnTaskSuccessfullyComplete(IDatabaseConnection connection)
        {
            if (m_CommitFooterControl.CloseAutomatically)
            {
                OnProgressTabClosed(true);
            }
            else
            {
                m_CommitFooterControl.SetButtonToOk();
            }
            m_CommitSuccess = true;
            m_EventAggregator.SendMessage(new CommitTaskCompleteEvent(connection, true));
        }

        void OnTaskErrored(IDatabaseConnection connection)
        {
            m_CommitFooterControl.SetButtonToOk();
            m_CommitSuccess = false;
            m_EventAggregator.SendMessage(new CommitTaskCompleteEvent(connection, false));
        }

        void OkClicked(object sender, EventArgs e)
        {
            OnProgressTabClosed(m_CommitSuccess);
        }

        void OnProgressTabClosed(bool success)
        {
            m_EventAggregator.SendMessage(new CommitProgressTabClosedEvent(success));
        }

        void CancelClicked(object sender, EventArgs e)
        {
            if (m_OperationWithPostTask == null)
            {
                OnProgressTabClosed(false);
                return;
            }
            CancelRunningTask();
        }

        public void CancelRunningTask()
        {
            m_OperationWithPostTask.Cancel();
            m_Cancelled = true;
        }
    }
}
