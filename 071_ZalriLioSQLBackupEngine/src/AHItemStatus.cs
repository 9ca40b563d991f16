/*
 * Outcome values for an activity history item, from successes to errors.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public enum AHItemStatus
    {
        Success,
        SuccessNetworkRetries,
        SuccessPendingCopy,
        SuccessWarnings,
        Error,
        unknown
    }
}
