/*
 * Maps a bound database to its IRemoteVcsOperations, so remote work is reached through this
 * provider.
 */
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;

namespace ZalriLio.SQLSourceControl.CommonUI;

internal interface IRemoteVcsOperationsProvider
{
    IRemoteVcsOperations GetRemoteVcsOperations(IBoundDatabase boundDatabase);
}
