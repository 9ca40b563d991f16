/*
 * Synchronization action bound to one table comparison result, with the row result type it targets
 * and per-row include states.
 */
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
    public interface IRowSynchronizationAction : ISynchronizationAction
    {
        TableComparisonResult TableComparisonResult { get; }
        RowComparisonResultType ResultTypeFilter { get; }
        ActionRowIncludeStates RowIncludeStatesFilter { get; }
    }
}
