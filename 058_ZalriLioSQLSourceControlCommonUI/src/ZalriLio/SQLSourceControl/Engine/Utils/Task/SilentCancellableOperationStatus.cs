using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// A status whose progress goes nowhere, for work started without a progress display (written
    /// from the callers).
    /// </summary>
    internal class SilentCancellableOperationStatus : CancellableOperationStatus
    {
        public SilentCancellableOperationStatus() : base(new Progress<ProgressStatus>())
        {
        }
    }
}
