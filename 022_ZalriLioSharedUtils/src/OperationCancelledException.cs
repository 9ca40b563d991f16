using System;

namespace ZalriLio.Shared.Utils
{
    /// <summary>
    /// Thrown by a cancellable operation that stops because it was asked to cancel.
    /// </summary>
    [Serializable]
    public class OperationCancelledException : ApplicationException
    {
        public OperationCancelledException()
            : base("The operation was cancelled")
        {
        }

        public OperationCancelledException(string message)
            : base(message)
        {
        }
    }
}
