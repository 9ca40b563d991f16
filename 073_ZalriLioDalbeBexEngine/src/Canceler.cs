/*
 * Lets one party request cancellation with Cancel, after which ThrowIfCancelled throws
 * OperationCanceledException.
 */
using System;


namespace ZalriLio.DalbeBex.Engine
{
    public class Canceler
    {
        private bool m_Canceled;

        public void ThrowIfCancelled()
        {
            if (m_Canceled)
            {
                throw new OperationCanceledException();
            }
        }

        public void Cancel()
        {
            m_Canceled = true;
        }

        public bool IsCanceled { get; set; }
    }
}
