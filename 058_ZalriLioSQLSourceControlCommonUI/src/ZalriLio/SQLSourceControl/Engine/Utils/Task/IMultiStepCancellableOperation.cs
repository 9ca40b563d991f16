using System.Collections.Generic;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// An operation made of steps run one after another, each shown as its own progress task.
    /// </summary>
    public interface IMultiStepCancellableOperation
    {
        IEnumerable<ICancellableOperation> Operations { get; }
    }
}
