/*
 * Creates the commit-complete and commit-failed toasts for a database connection. Callers then
 * call Show on the IToastNotification that comes back.
 */
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI;

internal interface IToastControlFactory
{
    IToastNotification CreateCommitCompleteControl(IDatabaseConnection connection);
    IToastNotification CreateCommitFailedControl(IDatabaseConnection connection);
}
