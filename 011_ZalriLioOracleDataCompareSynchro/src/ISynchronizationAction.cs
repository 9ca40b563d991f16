/*
 * Base contract for synchronization steps: each reports its action kind.
 */
namespace ZalriLio.Oracle.DataCompare.Synchronization
{
    public interface ISynchronizationAction
    {
        SynchronizationActionType ActionType { get; }
    }
}
