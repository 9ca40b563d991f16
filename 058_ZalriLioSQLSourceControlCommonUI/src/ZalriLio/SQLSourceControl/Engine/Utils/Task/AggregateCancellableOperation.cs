using System;
using System.Linq;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// Runs the operations one after another and folds their results with the combiner, starting
    /// from the seed, as Enumerable.Aggregate does; a null entry (nothing to run) is skipped.
    /// Cancelling and status messages go through to the operations (written from the callers).
    /// </summary>
    public class AggregateCancellableOperation<TIn, TOut> : ICancellableOperation<TOut>
    {
        private readonly ICancellableOperation<TIn>[] m_Operations;
        private readonly TOut m_Seed;
        private readonly Func<TOut, TIn, TOut> m_Combiner;

        public AggregateCancellableOperation(ICancellableOperation<TIn>[] operations, TOut seed, Func<TOut, TIn, TOut> combiner)
        {
            m_Operations = operations.Where(operation => operation != null).ToArray();
            m_Seed = seed;
            m_Combiner = combiner;
        }

        public event StatusEventHandler Status
        {
            add { foreach (var operation in m_Operations) operation.Status += value; }
            remove { foreach (var operation in m_Operations) operation.Status -= value; }
        }

        public TOut Invoke()
        {
            return m_Operations.Aggregate(m_Seed, (result, operation) => m_Combiner(result, operation.Invoke()));
        }

        public void CancelOperation()
        {
            foreach (var operation in m_Operations)
                operation.CancelOperation();
        }
    }
}
