using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// A step's view of its operation's status: the step reports 0-100 and the mapping places that
    /// in the step's share of the whole. Cancelling goes to the operation's status.
    /// </summary>
    public class StatusProgressMapper : ICancellableOperationStatus
    {
        private readonly Func<int, int> m_Mapping;
        private readonly ICancellableOperationStatus m_Status;

        public StatusProgressMapper(Func<int, int> mapping, ICancellableOperationStatus status)
        {
            m_Mapping = mapping;
            m_Status = status;
        }

        public event EventHandler Cancelled
        {
            add => m_Status.Cancelled += value;
            remove => m_Status.Cancelled -= value;
        }

        public bool CheckForCancel()
        {
            return m_Status.CheckForCancel();
        }

        public void CancelOperation()
        {
            m_Status.CancelOperation();
        }

        public void Report(ProgressStatus value)
        {
            m_Status.Report(new ProgressStatus(value.Message, m_Mapping(value.Percentage)));
        }

        public void Report(int percentage)
        {
            Report(new ProgressStatus(null, percentage));
        }
    }
}
