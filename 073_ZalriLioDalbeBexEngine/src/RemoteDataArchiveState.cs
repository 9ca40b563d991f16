/*
 * Three explicit archive states from 0 to 2; default(RemoteDataArchiveState) is Disabled.
 */
namespace ZalriLio.DalbeBex.Engine
{
    public enum RemoteDataArchiveState
    {
        Disabled = 0,
        Enabled = 1,
        EnabledWithMigration = 2
    }
}
