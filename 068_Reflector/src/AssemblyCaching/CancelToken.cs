/*
 * Holds a one-way cancellation flag: Cancel sets it, and IsCancelled only reads it.
 */
namespace AssemblyCaching
{
    internal class CancelToken
    {
        private bool cancelled;

        public void Cancel()
        {
            cancelled = true;
        }

        public bool IsCancelled()
        {
            return cancelled;
        }
    }
}
