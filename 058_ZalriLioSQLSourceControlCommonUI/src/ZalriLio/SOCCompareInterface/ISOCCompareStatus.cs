using System;

namespace ZalriLio.SOCCompareInterface
{
    /// <summary>
    /// The comparison tool's progress display for a long source-control operation, which the user
    /// can cancel.
    /// </summary>
    public interface ISOCCompareStatus
    {
        void Update(string message, int percentage);

        bool CheckForCancel();

        void CancelOperation();

        event EventHandler Cancelled;
    }
}
