using System;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task
{
    /// <summary>
    /// What a running operation asks to find out whether the user cancelled it, and how the user's
    /// cancel reaches it. Progress is reported to it as well.
    /// </summary>
    public interface ICancellableOperationStatus : IProgress<ProgressStatus>
    {
        bool CheckForCancel();

        void CancelOperation();

        event EventHandler Cancelled;
    }
}
