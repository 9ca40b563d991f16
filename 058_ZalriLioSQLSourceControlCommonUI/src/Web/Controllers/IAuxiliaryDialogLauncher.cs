/*
 * Launches auxiliary dialogs: filtering and data configuration over ChangeForAuxiliaryDialog
 * items, linking for a chosen SrcCSystem, and unlinking for linked database details.
 */
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Web.Controllers;

internal interface IAuxiliaryDialogLauncher
{
    /// <summary>
    /// Unlike the WinForms launcher, which takes object types or object ids, both configure dialogs
    /// here take ChangeForAuxiliaryDialog items.
    /// </summary>
    void LaunchConfigureFilteringDialog(IEnumerable<ChangeForAuxiliaryDialog> changes);
    void LaunchConfigureDataDialog(IEnumerable<ChangeForAuxiliaryDialog> changes);
    /// <summary>
    /// This and the next method take the same arguments as the link and unlink methods of
    /// ILinkManager.
    /// </summary>
    void LaunchLinkDialog(SrcCSystem selectedVcsSystem);
    void LaunchUnlinkDialog(IMigrationsLinkedDatabaseDetails linkedDatabaseDetails);
}
