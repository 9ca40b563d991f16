using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase
{
    /// <summary>
    /// The changes the changes page shows after a refresh or a selection (written from the callers).
    /// </summary>
    public sealed class SimpleChanges
    {
        public SimpleChanges(IEnumerable<SimpleChange> changes)
        {
            Changes = changes.ToList();
        }

        public IList<SimpleChange> Changes { get; }
    }
}
