using System.Collections.Generic;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// The given operations as steps, in the order given.
    /// </summary>
    public class MultiStepCancellableOperation : IMultiStepCancellableOperation
    {
        public MultiStepCancellableOperation(params ICancellableOperation[] operations)
        {
            Operations = operations;
        }

        public IEnumerable<ICancellableOperation> Operations { get; }
    }
}
