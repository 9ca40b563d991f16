/*
 * A handler whose return value picks skip, retry or cancel; for a multicast delegate, only the
 * last handler's result comes back.
 */
namespace ZalriLio.DalbeBex.Engine
{
    public delegate SkipRetryCancelResult SkipRetryCancelEventHandler(object sender, SkipRetryCancelEventArgs e);

    public enum SkipRetryCancelResult
    {
        Skip,
        Retry,
        Cancel
    }
}
