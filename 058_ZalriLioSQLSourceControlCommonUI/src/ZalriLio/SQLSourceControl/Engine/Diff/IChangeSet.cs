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
    }
}
