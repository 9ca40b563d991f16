/*
 * The out modifier makes it covariant, so IExecutable<string> converts to IExecutable<object>.
 */
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
    public interface IExecutable<out TResult> : ICancellable
    {
        TResult Execute();
    }
}
