using System.Collections.Generic;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// The history of a scripts folder (or of some of its objects), newest entry first, as the
    /// history grid lists it.
    /// </summary>
    public interface IHistoryEntries : IEnumerable<IHistoryEntry>
    {
    }
}
