using System.Collections.Generic;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// The differences a comparison of two databases found.
    /// </summary>
    public interface ICompareDifferences : IEnumerable<ICompareDifference>
    {
    }
}
