using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// The objects the chosen changes depend on, and the conflicts among them.
    /// </summary>
    public interface IDependencies
    {
        /// <summary>
        /// The objects that satisfy the dependencies (written from the callers: the dependencies grid
        /// and the confirmation texts list them).
        /// </summary>
        IEnumerable<DatabaseObjectId> SatisfyingObjects { get; }
    }
}
