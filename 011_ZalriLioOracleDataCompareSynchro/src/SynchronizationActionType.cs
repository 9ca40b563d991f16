/*
 * Kinds of synchronization steps. File saving acts only on the three row kinds.
 */
namespace ZalriLio.Oracle.DataCompare.Synchronization
{
    public enum SynchronizationActionType
    {
        InsertRows,
        UpdateRows,
        DeleteRows,
        ExtendLobs,
        ExtendXmlLobs,
        DisableTriggers,
        EnableTriggers,
        DisableConstraints,
        EnableConstraints,
    }
}
