/*
 * A cancellable unit of work run by Execute that returns nothing.
 */
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
    public interface IExecutable : ICancellable
    {
        void Execute();
    }
}
