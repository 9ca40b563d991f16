using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The changes between a live database and source control, as the add-in's lists show them.
    /// </summary>
    public interface IChangeSet
    {
        IDatabaseConnection LiveDatabaseConnection { get; }

        bool DoCaseSensitiveComparison { get; }

        ICompareDifferences SchemaDifferences { get; }

        /// <summary>The changes the list shows; Filtered holds those the filter lets through.</summary>
        DifferenceList Changes { get; }

        /// <summary>Every change, before the list sorts them.</summary>
        IEnumerable<IDifference> RawChanges { get; }

        /// <summary>How many objects the filter hides.</summary>
        int NumberOfFilteredObjects { get; }
    }
}
