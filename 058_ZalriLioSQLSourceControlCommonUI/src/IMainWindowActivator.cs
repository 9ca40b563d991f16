/*
 * Activates one Tab of the main window.
 */
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI;

public interface IMainWindowActivator
{
    void ActivateTab(Tab tab);
}
