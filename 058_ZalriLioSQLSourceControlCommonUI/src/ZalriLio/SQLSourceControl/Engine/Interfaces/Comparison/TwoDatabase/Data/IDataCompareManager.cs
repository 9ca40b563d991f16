using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Data;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.Data
{
    /// <summary>
    /// The data comparison tool as the history window starts it: whether it can be used, and a
    /// comparison of a database with a revision or of two revisions.
    /// </summary>
    public interface IDataCompareManager
    {
        DataCompareExportValidity Validity { get; }

        void DoComparison(string serverAndInstanceName, string databaseName, SourceControlRevision revision);

        void DoComparison(string serverAndInstanceName, string databaseName, SourceControlRevision sourceRevision, SourceControlRevision targetRevision);
    }
}
