/*
 * Two-value choice of synchronization direction: forwards or reverse.
 */
namespace ZalriLio.Oracle.DataCompare.Synchronization
{
    public enum SynchronizationDirection
    {
        Forwards,
        Reverse
    }
}
