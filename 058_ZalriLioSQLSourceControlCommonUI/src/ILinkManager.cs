/*
 * Opens the link dialog for the current database with a chosen SrcCSystem. It also unlinks the
 * database described by an IMigrationsLinkedDatabaseDetails.
 */
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI;

public interface ILinkManager
{
    void LaunchLinkDialogForCurrentDatabase(SrcCSystem selectedVcsSystem);

    void UnLinkDatabaseFromSourceControl(IMigrationsLinkedDatabaseDetails databaseId);
}
