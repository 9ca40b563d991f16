/*
 * A do-nothing ICancellable: Status is stored but never raised, and cancelling has no effect.
 */
using System.ComponentModel;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.Shared.Utils
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class NullCancellable : ICancellable
    {
        StatusEventHandler ICancellable.Status { get; set; }

        public void CancelOperation()
        {

        }
    }
}
