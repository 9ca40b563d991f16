/*
 * Sealed, data-free message type that listeners receive purely as a signal.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Events
{
    internal sealed class MigrationScriptsAddedOrRemoved
    {
    }
}
