/*
 * Checks for updates; the flag defaults to false, so calls that omit it are not marked as
 * user-initiated.
 */
namespace ZalriLio.SQLSourceControl.CommonUI;

internal interface IUpdatesChecker
{
    void CheckForUpdates(bool userInitiatedCheck = false);
}
