/*
 * Lets engine code that reports progress and checks for cancellation drive a compare status
 * object. Every member forwards straight to the wrapped status, so this adapter keeps no state of
 * its own.
 */
using System;
using ZalriLio.SOCCompareInterface;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;

namespace ZalriLio.SQLSourceControl.CommonUI.CompareInterface
{
    internal class CompareStatusAdapter : IProgress<ProgressStatus>, ICancellableOperationStatus
    {
        private readonly ISOCCompareStatus m_CompareStatus;

        internal CompareStatusAdapter(ISOCCompareStatus compareStatus)
        {
            m_CompareStatus = compareStatus;
        }

        public void Report(ProgressStatus args)
        {
            // Only the message and the percentage reach the compare status.
            m_CompareStatus.Update(args.Message, args.Percentage);
        }

        public bool CheckForCancel()
        {
            return m_CompareStatus.CheckForCancel();
        }

        public void CancelOperation()
        {
            m_CompareStatus.CancelOperation();
        }

        /// <summary>
        /// Handlers are attached to the wrapped status itself, so that object raises them. Removing
        /// a handler needs the same delegate instance that was added.
        /// </summary>
        public event EventHandler Cancelled
        {
            add => m_CompareStatus.Cancelled += value;
            remove => m_CompareStatus.Cancelled -= value;
        }
    }
}
