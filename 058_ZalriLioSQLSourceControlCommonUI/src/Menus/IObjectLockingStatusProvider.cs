/*
 * Two object locking checks in the current context: whether setup is possible, and whether it is
 * installed.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Menus;

internal interface IObjectLockingStatusProvider
{
    bool CanSetupInCurrentContext();
    bool IsInstalledForCurrentContext();
}
