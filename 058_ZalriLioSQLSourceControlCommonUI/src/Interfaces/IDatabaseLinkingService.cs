/*
 * Links a database to source control from IDatabaseLinkingDetails and returns whether linking
 * succeeded.
 */
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;

namespace ZalriLio.SQLSourceControl.CommonUI.Interfaces;

public interface IDatabaseLinkingService
{
    bool LinkDatabaseToSourceControl(IDatabaseLinkingDetails databaseLinkingDetails);
}
