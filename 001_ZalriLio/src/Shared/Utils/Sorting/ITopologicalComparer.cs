using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Sorting
{
    /// <summary>
    /// Orders items for TopologicalSort: Compare gives the order among unrelated items, IsChildOf
    /// says that child must come after parent.
    /// </summary>
    public interface ITopologicalComparer<T> : IComparer<T>
    {
        bool IsChildOf(T child, T parent);
    }
}
